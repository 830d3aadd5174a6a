/*
 * Holds one organisation record that can be built from explicit arguments, from the current row of
 * a database reader, or from a binary stream, and written back to a stream with Write. The stream
 * constructor reads the fields in exactly the order Write emits them: id, full name, municipal
 * type, default flag, then the three optional codes. Because of this, both must change together.
 * Outside code sees the values only through getters.
 */
using System.Data.Common;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    ///<summary>Организация, имеющая право на формирование процедуры определения поставщика.</summary>
    [DataContract]
    public class AuthorizedAgencyMessage : Velvotra.Serialization.ISerializable
    {
        #region Реализация полей данных

        /// <summary>
        /// Each private field carries its own data-contract name, so data-contract deserialization
        /// fills the object through these fields. The property setters below discard whatever they
        /// receive.
        /// </summary>
        [DataMember(Name = "_id")]
        private int _id;
        [DataMember(Name = "_fullName")]
        private string _fullName;
        [DataMember(Name = "_inn")]
        private string _inn;
        [DataMember(Name = "_kpp")]
        private string _kpp;
        [DataMember(Name = "_spz")]
        private string _spz;
        [DataMember(Name = "_municipalType")]
        private int _municipalType;
        [DataMember(Name = "_default")]
        private bool _default;

        #endregion Реализация полей данных

        #region Конструкторы и функции доступа

        /// <summary>
        /// INN, KPP and SPZ are optional and stay null when omitted. The default flag is false
        /// here; only the reader and stream constructors can set it to true.
        /// </summary>
        public AuthorizedAgencyMessage(int id, string fullname, int municipaltype, string inn = null, string kpp = null
            , string spz = null)
        {
            _id = id;
            _fullName = fullname;
            _municipalType = municipaltype;
            _inn = inn;
            _kpp = kpp;
            _spz = spz;
            _default= false;
        }

        /// <summary>
        /// Reads by column position, so the query must return id, full name, municipal type and
        /// default flag at ordinals 0 to 3, and the three optional codes at 4 to 6. Only the last
        /// three are checked for database NULL and mapped to null.
        /// </summary>
        public AuthorizedAgencyMessage(DbDataReader reader)
        {
            _id = reader.GetInt32(0);
            _fullName = reader.GetString(1);
            _municipalType = reader.GetInt32(2);
            _default = reader.GetBoolean(3);
            _inn = reader.IsDBNull(4) ? null : reader.GetString(4);
            _kpp = reader.IsDBNull(5) ? null : reader.GetString(5);
            _spz = reader.IsDBNull(6) ? null : reader.GetString(6);
        }
        

        /// <summary>
        /// The reader is not disposed, so the caller's stream stays open and positioned after this
        /// object's fields.
        /// </summary>
        public AuthorizedAgencyMessage(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            _id = reader.ReadInt32();
            _fullName = reader.ReadString();
            _municipalType = reader.ReadInt32();
            _default = reader.ReadBoolean();
            // The three optional codes go through IOUtils so that null round-trips, matching the
            // WriteNullable calls in Write.
            _inn = IOUtils.ReadNullableString(reader);
            _kpp = IOUtils.ReadNullableString(reader);
            _spz = IOUtils.ReadNullableString(reader);
        }

        #endregion Конструкторы и функции доступа

        #region Реализация интерфейса Velvotra.Serialization.ISerializable

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_id);
            writer.Write(_fullName);
            writer.Write(_municipalType);
            writer.Write(_default);
            IOUtils.WriteNullable(writer, _inn);
            IOUtils.WriteNullable(writer, _kpp);
            IOUtils.WriteNullable(writer, _spz);
        }

        #endregion Реализация интерфейса Velvotra.Serialization.ISerializable

        #region Свойства

        [DataMember(Name = "Id")]
        public int Id
        {
            get { return _id; }
            // The empty setter lets the property carry a data-contract member, but any value
            // assigned during deserialization is dropped; the value comes from the _id field
            // instead.
            private set { }
        }

        [DataMember(Name = "FullName")]
        public string FullName
        {
            get { return _fullName; }
            private set { }
        }

        [DataMember(Name = "INN")]
        public string INN
        {
            get { return _inn; }
            private set { }
        }

        [DataMember(Name = "KPP")]
        public string KPP
        {
            get { return _kpp; }
            private set { }
        }

        [DataMember(Name = "SPZ")]
        public string SPZ
        {
            get { return _spz; }
            private set { }
        }

        [DataMember(Name = "MunicipalType")]
        public int MunicipalType
        {
            get { return _municipalType; }
            private set { }
        }

        [DataMember(Name = "IsDefault")]
        public bool IsDefault
        {
            get { return _default; }
            private set { }
        }

        #endregion Свойства
    }
}

using System.Data.Common;
using System.IO;
using System.Text;

namespace Velvotra.Messages
{
    /// <summary>
    /// Представляет тип муниципального образования.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class MunicipalType : Velvotra.Serialization.ISerializable
    {

        /// <summary>
        /// Воссоздает экземпляр класса MunicipalType из переданного потока, 
        /// считав им параметры экземпляра.
        /// </summary>
        /// <param name="stream"></param>
        public MunicipalType(Stream stream)
        {
            // The layout is one flag byte, the id, then the title only if bit 0x1 is set. It must
            // stay in step with Write.
            byte[] flags = new byte[1];
            BinaryReader reader = new BinaryReader(stream);

            flags[0] = reader.ReadByte();
            this._id = reader.ReadInt32();

            if ((flags[0] & (0x1)) != 0)
            {
                this._title = reader.ReadString();
            }
        }

        /// <summary>
        /// Воссоздает экземпляр класса MunicipalType из текущей строки reader, считав его.
        /// </summary>
        /// <param name="reader"></param>
        public MunicipalType(DbDataReader reader)
        {
            // Column 0 is the id and column 1 is the title. A NULL column leaves the default 0 or
            // null.
            if (!reader.IsDBNull(0))
            {
                this._id = reader.GetInt32(0);
            }
            if (!reader.IsDBNull(1))
            {
                this._title = reader.GetString(1);
            }
        }
        /// <summary>
        /// Создает экземпляр класса MunicipalType по идентификатору и названию.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="title"></param>
        public MunicipalType(int id,string title)
        {
            this._id = id;
            this._title = title;
        }

        #region Identifier, Переменные
        [System.Runtime.Serialization.DataMemberAttribute(Name = "_id")]
        private int _id;

        [System.Runtime.Serialization.DataMemberAttribute(Name = "Id")]
        public int Id
        {
            get  
            {
                return this._id;
            }
            set  
            {

                this._id = value;
            }
            
        }

        [System.Runtime.Serialization.DataMemberAttribute(Name = "_title")]
        private string _title;

        [System.Runtime.Serialization.DataMemberAttribute(Name = "Title")]
        public string Title
        {
            get  
            {
                return this._title;
            }
            set  
            {

                this._title = value;
            }
            
        }
        #endregion


        #region Методы
        /// <summary>
        /// Записывает экземпляр класса в заданный поток stream.
        /// </summary>
        /// <param name="stream">Поток, в который надо поместить экземпляр класса.</param>
        public void Write(Stream stream)
        {
            byte[] flags = new byte[1];
            // A null title is marked by a cleared bit, so null survives the round trip, while an
            // empty string is written and read back as empty.
            if (this._title != null)
            {
                flags[0] |= (0x1);
            }
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(flags[0]);
            writer.Write(this._id);
            if (this._title != null)
            {
                writer.Write(this._title);
            }
        }

        /// <summary>
        /// Сравнивает два экземпляра класса MunicipalType.
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public override bool Equals(object o)
        {
            // Both id and title must match. The title is compared as an ordinal string,
            // case-sensitive.
            MunicipalType test = o as MunicipalType;

            if (test == null)
                return false;

  
            if (_id != test._id)
                return false;

            if (_title != test._title)
                return false;


            return true;
        }

        /// <summary>
        /// Возвращает хэш-код, согласованный с Equals.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return _id ^ (_title == null ? 0 : _title.GetHashCode());
        }
        #endregion


        /// <summary>
        /// The placeholders bind by position, in the order Id, Title, the same order FillParameters
        /// adds them.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "ParametersDeclaration")]
        public string ParametersDeclaration = 
                "DECLARE @Id int; SET @Id = ?; \r\n" + 
                "DECLARE @Title varchar(50); SET @Title = ?; ";

        /// <summary>
        /// Заполняет OleDbCommand значениями параметров команды
        /// </summary>
        public void FillParameters(System.Data.OleDb.OleDbCommand command)
        {
            command.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Id", System.Data.OleDb.OleDbType.Integer));
            command.Parameters["@Id"].Value = this._id;

            command.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Title", System.Data.OleDb.OleDbType.VarChar, 50));
            command.Parameters["@Title"].Value = (object)this._title ?? System.DBNull.Value;
        }

    }
}

/*
 * Describes a region with an id, a short code, a name and a center, and converts it between a
 * binary stream, a database row and positional OLE DB parameters. The stream constructor and Write
 * share a layout of a flag byte, the id, then the code, name and center in that order, each
 * present only when its flag bit is set. Both constructors also build a code-with-name label,
 * which is not part of the stream and is rebuilt on each read. Equality compares the four stored
 * values, and the hash uses the id alone.
 */
using System.Data.Common;
using System.IO;
using System.Text;

namespace Velvotra.Messages
{
    [System.Runtime.Serialization.DataContractAttribute()]
    public class Region : Velvotra.Serialization.ISerializable
    {

        /// <summary>
        /// Воссоздает экземпляр класса Region из переданного потока,
        /// считав им параметры экземпляра.
        /// </summary>
        /// <param name="stream"></param>
        public Region(Stream stream)
        {
            // Bit 0x1 marks the code, 0x2 the name and 0x4 the center; this bit order differs from
            // the one Area uses for its strings.
            byte[] flags = new byte[1];
            BinaryReader reader = new BinaryReader(stream);

            // The flag byte must be read before the id because Write emits it first.
            flags[0] = reader.ReadByte();
            this._id = reader.ReadInt32();

            if ((flags[0] & (0x1)) != 0)
            {
                this._code = reader.ReadString();
            }
            if ((flags[0] & (0x2)) != 0)
            {
                this._name = reader.ReadString();
            }
            if ((flags[0] & (0x4)) != 0)
            {
                this._center = reader.ReadString();
            }
            // Built even when parts are missing, since C# concatenation treats null as empty: code
            // "01" with name "North" gives "01, North", and no code with name "North" gives ",
            // North".
            _codewithname = _code + ", " + _name;
        }

        /// <summary>
        /// Воссоздает экземпляр класса Region из текущей строки reader, считав его.
        /// </summary>
        /// <param name="reader"></param>
        public Region(System.Data.Common.DbDataReader reader)
        {
            // Columns are read by position: 0 id, 1 code, 2 name, 3 center; a DBNull leaves the
            // field at 0 or null.
            if (!reader.IsDBNull(0))
            {
                this._id = reader.GetInt32(0);
            }
            if (!reader.IsDBNull(1))
            {
                this._code = reader.GetString(1);
            }
            if (!reader.IsDBNull(2))
            {
                this._name = reader.GetString(2);
            }
            if (!reader.IsDBNull(3))
            {
                this._center = reader.GetString(3);
            }
            // Same label rule as the stream constructor, so a row with null code and name still
            // gets ", ".
            _codewithname = _code + ", " + _name;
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

        [System.Runtime.Serialization.DataMemberAttribute(Name = "_code")]
        private string _code;

        [System.Runtime.Serialization.DataMemberAttribute(Name = "Code")]
        public string Code
        {
            get
            {
                return this._code;
            }
            set
            {

                this._code = value;
            }

        }
        [System.Runtime.Serialization.DataMemberAttribute(Name = "_name")]
        private string _name;

        [System.Runtime.Serialization.DataMemberAttribute(Name = "Name")]
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {

                this._name = value;
            }

        }
        [System.Runtime.Serialization.DataMemberAttribute(Name = "_center")]
        private string _center;

        [System.Runtime.Serialization.DataMemberAttribute(Name = "Center")]
        public string Center
        {
            get
            {
                return this._center;
            }
            set
            {

                this._center = value;
            }

        }

        /// <summary>
        /// Only the constructors derive this label; later changes to Code or Name through their
        /// setters do not update it.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "_codewithname")]
        private string _codewithname;

        [System.Runtime.Serialization.DataMemberAttribute(Name = "CodeWithName")]
        public string CodeWithName
        {
            get
            {
                return this._codewithname;
            }
            set
            {

                this._codewithname = value;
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
            // Flags are worked out first because the flag byte has to precede the data; a region
            // with code and name but no center writes 0x03, the id, then the code and the name.
            byte[] flags = new byte[1];
       

            if (this._code != null)
            {
                flags[0] |= (0x1);

            }
            if (this._name != null)
            {
                flags[0] |= (0x2);

            }
            if (this._center != null)
            {
                flags[0] |= (0x4);

            }
       
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(flags[0]);
            writer.Write(this._id);

            // Strings follow in code, name, center order to match the reads in the stream
            // constructor.
            if (this._code != null)
            {
                writer.Write(this._code);
            }
            if (this._name != null)
            {
                writer.Write(this._name);
            }
            if (this._center != null)
            {
                writer.Write(this._center);
            }
       
        }

        /// <summary>
        /// Сравнивает два экземпляра класса Region.
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public override bool Equals(object o)
        {
            // Compares id, code, name and center, with strings compared by value; the derived
            // label is left out.
            Region test = o as Region;

            if (test == null)
                return false;

            if (_id != test._id)
                return false;

            if (_code != test._code)
                return false;

            if (_name != test._name)
                return false;

            if (_center != test._center)
                return false;

            return true;

        }

        /// <summary>
        /// Hashing on the id alone is consistent with Equals, since equal regions share an id.
        /// </summary>
        public override int GetHashCode()
        {
            return _id;
        }
        #endregion

        /// <summary>
        /// The four ? markers are bound by position, so the order id, code, name, center here must
        /// match the Add calls in FillParameters; the code is declared with room for two
        /// characters.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "ParametersDeclaration")]
        public string ParametersDeclaration = 
                "DECLARE @Id int; SET @Id = ?; \r\n" + 
                "DECLARE @Code varchar(2); SET @Code = ?; DECLARE @Name varchar(50); SET @Name = ?; \r\n" + 
                "DECLARE @Center varchar(50); SET @Center = ?; ";

        /// <summary>
        /// Заполняет OleDbCommand значениями параметров команды.
        /// </summary>
        public void FillParameters(System.Data.OleDb.OleDbCommand command)
        {
            // Parameters are added in declaration order because OLE DB does not use the names when
            // binding ? markers.
            command.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Id", System.Data.OleDb.OleDbType.Integer));
            command.Parameters["@Id"].Value = this._id;

            // The code parameter has size 2, matching the varchar(2) declaration.
            command.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Code", System.Data.OleDb.OleDbType.VarChar, 2));
            // Null strings go to the database as DBNull rather than as empty text.
            command.Parameters["@Code"].Value = (object)this._code ?? System.DBNull.Value;

            command.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Name", System.Data.OleDb.OleDbType.VarChar, 50));
            command.Parameters["@Name"].Value = (object)this._name ?? System.DBNull.Value;

            command.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Center", System.Data.OleDb.OleDbType.VarChar, 50));
            command.Parameters["@Center"].Value = (object)this._center ?? System.DBNull.Value;

        }

    }
}

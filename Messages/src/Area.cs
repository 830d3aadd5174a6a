/*
 * Holds one area of a region, identified by its own id and the id of its region, with an optional
 * name and code. It moves the area between three forms: a compact binary stream, a database result
 * row and positional OLE DB command parameters. The stream constructor and Write share one layout:
 * a flag byte, the two integers, then only the strings whose flag bit is set. A combined label of
 * code and name is built by both constructors but is not written by Write, so it is rebuilt on
 * every read rather than carried in the stream.
 */
using System.Data.Common;
using System.Text;
using System.IO;

namespace Velvotra.Messages
{
    /// <summary>
    /// Представляет территорию в составе региона.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class Area : Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// Reads the layout produced by Write; the stream must be positioned at the flag byte, and
        /// the strings follow in the order name then code, matching bits 0x1 and 0x2.
        /// </summary>
        public Area(Stream stream)
        {
            byte[] flags = new byte[1];
            BinaryReader reader = new BinaryReader(stream);

            // The flag byte comes first so the later reads know which optional strings are
            // present; a string whose bit is clear stays null.
            flags[0] = reader.ReadByte();

            this._id = reader.ReadInt32();
            this._region = reader.ReadInt32();

            if ((flags[0] & (0x1)) != 0)
            {
                this._name = reader.ReadString();
            }
            if ((flags[0] & (0x2)) != 0)
            {
                this._code = reader.ReadString();
            }
    
            // The label is set only when both strings were read; for code "05" and name "Central"
            // it becomes "[05] Central", otherwise it stays null.
            if ((flags[0] & (0x1)) != 0 && (flags[0] & (0x2)) != 0)
                _namewhithcode = "[" + _code + "] " + _name;

        }

        /// <summary>
        /// Воссоздает экземпляр класса из текущей строки reader, считав его.
        /// </summary>
        /// <param name="reader"></param>
        public Area(System.Data.Common.DbDataReader reader)
        {
            // Columns are taken by position: 0 id, 1 region, 2 name, 3 code; a DBNull column
            // leaves the field at its default of 0 or null.
            if (!reader.IsDBNull(0))
            {
                this._id = reader.GetInt32(0);
            }
            if (!reader.IsDBNull(1))
            {
                this._region = reader.GetInt32(1);
            }
            if (!reader.IsDBNull(2))
            {
                this._name = reader.GetString(2);
            }
            if (!reader.IsDBNull(3))
            {
               this._code = reader.GetString(3);
            }

            // Same rule as the stream constructor: the label needs both the name and the code
            // columns to be non-null in the row.
            if (!reader.IsDBNull(2)  && !reader.IsDBNull(3))
                _namewhithcode = "[" + _code + "] " + _name;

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

        [System.Runtime.Serialization.DataMemberAttribute(Name = "_region")]
        private int _region;

        [System.Runtime.Serialization.DataMemberAttribute(Name = "Region")]
        public int Region
        {
            get
            {
                return this._region;
            }
            set
            {
                this._region = value;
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
        /// <summary>
        /// Derived from code and name only in the constructors; setting Code or Name later does not
        /// refresh it.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "_namewhithcode")]
        private string _namewhithcode;

        [System.Runtime.Serialization.DataMemberAttribute(Name = "NameWhithCode")]
        public string NameWhithCode
        {
            get
            {
                return this._namewhithcode;
            }
            set
            {
                this._namewhithcode = value;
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
            // Bits are computed before anything is written, because the reader must see the flag
            // byte first; name is 0x1 and code 0x2, so an area with only a code writes flag 0x02
            // followed by the id, the region and the code.
            byte[] flags = new byte[1];
   

            if (this._name != null)
            {
                flags[0] |= (0x1);
    
            }
            if (this._code != null)
            {
                flags[0] |= (0x2);
    
            }
 
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(flags[0]);
            writer.Write(this._id);
            writer.Write(this._region);

            // The strings are written in the same order the stream constructor reads them;
            // swapping these blocks would misread any area that has both.
            if (this._name != null)
            {
                writer.Write(this._name);
            }
            if (this._code != null)
            {
                writer.Write(this._code);
            }
        }

        /// <summary>
        /// Сравнивает два экземпляра класса Area.
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public override bool Equals(object o)
        {
            // Compares id, region, name and code, with strings compared by value; the derived
            // label is left out of the comparison.
            Area test = o as Area;

            if (test == null)
                return false;
            
            if(_id != test._id)
                return false;

            if(_region != test._region)
                return false;

            if(_name != test._name)
                return false;

            if(_code != test._code)
                return false;

            return true;

        }

        /// <summary>
        /// Only the id feeds the hash; since equal areas have equal ids, this stays consistent with
        /// Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return _id;
        }
        #endregion

        /// <summary>
        /// The four ? placeholders are positional, so their order here (id, region, name, code)
        /// must match the order in which FillParameters adds parameters.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "ParametersDeclaration")]
        public string ParametersDeclaration = 
                "DECLARE @Id int; SET @Id = ?; \r\n" + 
                "DECLARE @Region int; SET @Region = ?; DECLARE @Name varchar(50); SET @Name = ?; \r\n" + 
                "DECLARE @Code varchar(50); SET @Code = ?; ";

        /// <summary>
        /// Заполняет OleDbCommand значениями параметров команды
        /// </summary>
        public void FillParameters(System.Data.OleDb.OleDbCommand command)
        {
            // OLE DB binds ? markers by position, not by name, so these Add calls must stay in the
            // declaration's order.
            command.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Id", System.Data.OleDb.OleDbType.Integer));
            command.Parameters["@Id"].Value = this._id;


            command.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Region", System.Data.OleDb.OleDbType.Integer));
            command.Parameters["@Region"].Value = this._region;


            command.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Name", System.Data.OleDb.OleDbType.VarChar, 50));
            // A null name or code is sent as DBNull rather than as an empty string.
            command.Parameters["@Name"].Value = (object)this._name ?? System.DBNull.Value;


            command.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Code", System.Data.OleDb.OleDbType.VarChar, 50));
            command.Parameters["@Code"].Value = (object)this._code ?? System.DBNull.Value;

        }
    }
}

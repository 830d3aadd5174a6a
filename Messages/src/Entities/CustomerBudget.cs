/*
 * Holds one customer budget record (customer id, budget code and name, two flags and an OKTMO
 * code) and moves it between SQL Server, ADO.NET readers, data-contract serialization and a custom
 * binary stream format. Each source fills a different subset of fields: the DbDataReader
 * constructor sets code, name and both flags; the DataRow constructor sets customer id, code, name
 * and OKTMO code; the stream path carries all six. Writing to SQL is a two-step protocol:
 * AddParametersSql declares the parameters once on a command, then FillParameters sets their
 * values per record.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class CustomerBudget : ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// Static, so one value is shared by every instance rather than stored per record.
        /// </summary>
        public static bool IsNew { get; set; }
        [DataMember(Name = "CustId")]
        public int CustId { get; set; }

        [DataMember(Name = "BudgetCode")]
        public String BudgetCode { get; set; }

        [DataMember(Name = "BudgetName")]
        public String BudgetName { get; set; }

        /// <summary>
        /// Both this field and the Actual property carry DataMember, so data-contract output holds
        /// the value under both names.
        /// </summary>
        [DataMember(Name = "_isActual")]
        private Boolean _isActual = default(Boolean);

        [DataMember(Name = "Actual")]
        public Boolean Actual
        {
            get { return _isActual; }
            set
            {
                if (_isActual != value) // Если значение поменялось
                    _isActual = value;
            }
        }

        [DataMember(Name = "_formOOS")]
        private Boolean _formOOS = default(Boolean);

        [DataMember(Name = "FromOOS")]
        public Boolean FromOOS
        {
            get { return _formOOS; }
            set
            {
                if (_formOOS != value) // Если значение поменялось
                    _formOOS = value;
            }
        }

        [DataMember(Name = "OKTMOCode")]
        public String OKTMOCode { get; set; }

        public CustomerBudget() { }

        public CustomerBudget(String budgetCode, String budgetName, Boolean actual, Boolean fromOOS)
        {
            BudgetCode = budgetCode;
            BudgetName = budgetName;
            Actual = actual;
            FromOOS = fromOOS;
        }

        /// <summary>
        /// CustId and OKTMOCode are not read here and keep their defaults of 0 and null.
        /// </summary>
        public CustomerBudget(DbDataReader reader)
        {
            int iOrd = 0;
            // Text columns are checked for DBNull and left null when empty, while the two bit
            // columns below are read without a DBNull check.
            iOrd = reader.GetOrdinal("BudgetCode");
            if (!reader.IsDBNull(iOrd)) BudgetCode = reader.GetString(iOrd);

            iOrd = reader.GetOrdinal("BudgetName");
            if (!reader.IsDBNull(iOrd)) BudgetName = reader.GetString(iOrd);

            Actual = reader.GetBoolean(reader.GetOrdinal("Actual"));
            FromOOS = reader.GetBoolean(reader.GetOrdinal("FromOOS"));

        }

        /// <summary>
        /// Must run on a command before FillParameters, which looks the parameters up by these
        /// exact names. Size -1 on VarChar is the SqlClient way to declare varchar(max). BudgetName
        /// and OKTMOCode have no parameter and are not sent.
        /// </summary>
        public static void AddParametersSql(SqlCommand command)
        {
            command.Parameters.Add(new SqlParameter("@BudgetCode", SqlDbType.VarChar, -1));
            command.Parameters.Add(new SqlParameter("@Cust_Id", SqlDbType.Int, 4));
            command.Parameters.Add(new SqlParameter("@Actual", SqlDbType.Bit));
            command.Parameters.Add(new SqlParameter("@FromOOS", SqlDbType.Bit));
        }

        public void FillParameters(SqlCommand command)
        {
            command.Parameters["@BudgetCode"].Value = BudgetCode;
            command.Parameters["@Cust_Id"].Value = CustId;
            command.Parameters["@Actual"].Value = Actual;
            command.Parameters["@FromOOS"].Value = FromOOS;
        }

        /// <summary>
        /// Here the budget name comes from a column called "Name". Actual and FromOOS are not read
        /// and stay false. A DBNull text column becomes an empty string through ToString, but a
        /// DBNull Cust_Id makes Convert.ToInt32 throw.
        /// </summary>
        public CustomerBudget (DataRow row)
        {
            CustId = Convert.ToInt32(row["Cust_Id"]);
            BudgetCode = row["BudgetCode"].ToString();
            BudgetName = row["Name"].ToString();
            OKTMOCode = row["OKTMOCode"].ToString();
        }

        #region [ Constructors ]
        public CustomerBudget(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// Factory used through ISerializableListItem. It ignores this instance's state and builds
        /// a new record from the stream.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new CustomerBudget(stream);
        }



        /// <summary>
        /// Field order and types must match Write exactly: Int32, three length-prefixed strings
        /// interleaved with two Booleans as written below. The BinaryReader is not disposed, so the
        /// caller's stream stays open for the next item.
        /// </summary>
        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            CustId = reader.ReadInt32();
            BudgetCode = reader.ReadString();
            BudgetName = reader.ReadString();
            Actual = reader.ReadBoolean();
            FromOOS = reader.ReadBoolean();
            OKTMOCode = reader.ReadString();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(CustId);
            // Null strings are written as empty strings, so after a round trip a null BudgetCode
            // comes back as "".
            writer.Write(BudgetCode ?? string.Empty);
            writer.Write(BudgetName ?? string.Empty);
            writer.Write(Actual);
            writer.Write(FromOOS);
            writer.Write(OKTMOCode ?? String.Empty);
        }

        #endregion
    }
}

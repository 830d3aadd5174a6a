/*
 * Describes one budget type with its level, visibility, source code, agency and municipal
 * settings, and an edit status in State. It can be filled by the constructors, from a database
 * row, or from a binary stream through Read. Write emits the layout Read expects, using an empty
 * string for each null text and a presence flag before each nullable integer. OutRead lets list
 * code build a fresh item from a stream, Copy and Clone give shallow copies, and equality and
 * hashing depend on Id alone.
 */
using System;
using System.Runtime.Serialization;
using System.IO;
using System.Data;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class TypeBudget : ISerializableListItem, ICloneable, IEquatable<TypeBudget>
    {
        [DataMember(Name = "Id")]
        public int Id { get; set; }

        [DataMember(Name = "Text")]
        public string Text { get; set; }

        [DataMember(Name = "Type")]
        public int Type { get; set; }

        [DataMember(Name = "TypeText")]
        public string TypeText { get; set; }

        [DataMember(Name = "Visible")]
        public bool Visible { get; set; }

        /// <summary>
        /// Идентификатор источника ввода из системы мониторинга.
        /// </summary>
        [DataMember(Name = "Code")]
        public string Code { get; set; }

        /// <summary>
        /// Идентификатор полномочия
        /// </summary>
        [DataMember(Name = "AuthorizedAgencyId")]
        public int? AuthorizedAgencyId { get; set; }

        [DataMember(Name = "AuthorizedAgency")]
        public string AuthorizedAgency { get; set; }

        /// <summary>
        /// Модель.
        /// 1 - Республиканский бюджет;
        /// 2 - Муниципальный бюджет.
        /// </summary>
        [DataMember(Name = "MunicipalType")]
        public int? MunicipalType { get; set; }

        [DataMember(Name = "MunicipalTypeText")]
        public string MunicipalTypeText { get; set; }

        [DataMember(Name = "OosTypeBudgetId")]
        public string OosTypeBudgetId { get; set; }

        [DataMember(Name = "ExecutionVisible")]
        public bool ExecutionVisible { get; set; }

        /// <summary>
        /// Only the code-based constructor, Read and the three methods below assign State; the
        /// other constructors leave the enum's default.
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        public void Delete()
        {
            State = UnitState.Deleted;
        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        public void SetChanged()
        {
            State = UnitState.Changed;
        }


        public TypeBudget()
        {
            // Visible defaults to true here and in the code-based and row-based constructors,
            // while the four-argument constructor takes it from the caller.
            Visible = true;
        }

        public TypeBudget(int id, string text, int type, bool visible)
        {
            Id = id;
            Text = text;
            Type = type;
            Visible = visible;
        }

        /// <summary>
        /// Создаёт бюджет для вставки в базу
        /// </summary>
        /// <param name="code">Идентификатор источника ввода из системы мониторинга</param>
        public TypeBudget(string code, string text, int type, int? authorizedAgencyId, string authorizedAgency, int? municipalTypeId, string municipalTypeText, string oosTypeBudget = null)
        {
            // Id is not set here, so it stays 0 until a caller assigns it.
            Code = code;
            Text = text;
            Type = type;
            AuthorizedAgencyId = authorizedAgencyId;
            AuthorizedAgency = authorizedAgency;
            MunicipalType = municipalTypeId;
            MunicipalTypeText = municipalTypeText;
            OosTypeBudgetId = oosTypeBudget;
            Visible = true;
            State = UnitState.Added;
        }

        public TypeBudget(DataRow typeBudget)
        {
            Id = Convert.ToInt32(typeBudget["TypeBudget_Id"]);
            Text = Convert.ToString(typeBudget["TypeBudget_Text"]);
            // Only TypeBudget_Id and TypeBudget_Text are required. Each later column is read only
            // when the table has it and the row value is not DBNull; otherwise the property keeps
            // its default, such as 0 for Type or null for Code.
            if (typeBudget.Table.Columns.Contains("BudgetLevel_Id") && !typeBudget.IsNull("BudgetLevel_Id"))
            {
                Type = Convert.ToInt32(typeBudget["BudgetLevel_Id"]);
            }
            if (typeBudget.Table.Columns.Contains("Code") && !typeBudget.IsNull("Code"))
            {
                Code = Convert.ToString(typeBudget["Code"]);
            }
            if (typeBudget.Table.Columns.Contains("AuthorizedAgencyId") && !typeBudget.IsNull("AuthorizedAgencyId"))
            {
                AuthorizedAgencyId = Convert.ToInt32(typeBudget["AuthorizedAgencyId"]);
            }
            if (typeBudget.Table.Columns.Contains("Municipal_Type") && !typeBudget.IsNull("Municipal_Type"))
            {
                MunicipalType = Convert.ToInt32(typeBudget["Municipal_Type"]);
            }
            if (typeBudget.Table.Columns.Contains("OosTypeBudget_Id") && !typeBudget.IsNull("OosTypeBudget_Id"))
            {
                OosTypeBudgetId = Convert.ToString(typeBudget["OosTypeBudget_id"]);
            }
            // TypeText, AuthorizedAgency, MunicipalTypeText, ExecutionVisible and State are never
            // filled from the row.
            Visible = true;
        }

        public TypeBudget(Stream stream)
        {
            Read(stream);
        }

        public void Read(Stream stream)
        {
            BinaryReader br = new BinaryReader(stream);

            Id = br.ReadInt32();
            Text = br.ReadString();
            Type = br.ReadInt32();
            TypeText = br.ReadString();
            Visible = br.ReadBoolean();
            Code = br.ReadString();
            // A true flag means an integer follows, while false leaves MunicipalType null and the
            // next value read is the text.
            if (br.ReadBoolean())
            {
                MunicipalType = br.ReadInt32();
            }
            MunicipalTypeText = br.ReadString();
            if (br.ReadBoolean())
            {
                AuthorizedAgencyId = br.ReadInt32();
            }
            AuthorizedAgency = br.ReadString();
            // Strings that were null when written come back as empty, so after a round trip Code
            // or OosTypeBudgetId is an empty string rather than null.
            OosTypeBudgetId = br.ReadString();
            ExecutionVisible = br.ReadBoolean();

            State = (UnitState)br.ReadInt32();
        }

        /// <summary>
        /// Builds and returns a new item from the stream and leaves the instance it is called on
        /// unchanged.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new TypeBudget(stream);
        }

        public void Write(Stream stream)
        {
            BinaryWriter bw = new BinaryWriter(stream);

            bw.Write(Id);
            bw.Write(Text ?? string.Empty);
            bw.Write(Type);
            bw.Write(TypeText ?? string.Empty);
            bw.Write(Visible);
            bw.Write(Code ?? string.Empty);
            // Example: a MunicipalType of 2 writes true and then 2, while null writes only false,
            // matching the flag Read checks.
            bw.Write(MunicipalType.HasValue);
            if (MunicipalType.HasValue)
            {
                bw.Write(MunicipalType.Value);
            }
            bw.Write(MunicipalTypeText ?? string.Empty);
            bw.Write(AuthorizedAgencyId.HasValue);
            if (AuthorizedAgencyId.HasValue)
            {
                bw.Write(AuthorizedAgencyId.Value);
            }
            bw.Write(AuthorizedAgency ?? string.Empty);
            bw.Write(OosTypeBudgetId ?? string.Empty);
            bw.Write(ExecutionVisible);
            bw.Write((int)State);
        }

        public TypeBudget Copy()
        {
            return (TypeBudget)Clone();
        }

        public object Clone()
        {
            // MemberwiseClone copies each property, and all of them are value types or strings, so
            // changing a property on the copy does not alter the original.
            return MemberwiseClone();
        }

        public bool Equals(TypeBudget other)
        {
            // Two budgets with the same Id are equal even if every other property differs.
            // GetHashCode also uses only Id, so hash sets and dictionaries agree with this.
            return Id.Equals(other.Id);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}

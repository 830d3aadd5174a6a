/*
 * Holds an organization's contact details and moves them between three forms: id/value rows
 * (CreateNew passes each row to SetParameter), a compact binary stream (the Stream constructor and
 * Write, which must keep the same field order), and an XML element built by ToXElement. The
 * organization type defaults to code 3 and only SetParameter changes it. The binary form carries
 * the six text fields and the id but not the type. The properties expose only the id, contact
 * person and phones, so the other fields are filled only through SetParameter or the stream.
 */
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace Velvotra.Integration.Units
{
    /// <summary>
    /// String fields start as string.Empty rather than null. ToXElement relies on this, because
    /// assigning null to XElement.Value throws ArgumentNullException, so a property setter given
    /// null would make ToXElement fail.
    /// </summary>
    [DataContract]
    public class Organization : Velvotra.Serialization.ISerializable
    {
        #region ORG_TYPE fields
        /// <summary>
        /// ToXElement maps each of these three type codes to a display label, and code 2 also sets
        /// isspecorg.
        /// </summary>
        [DataMember(Name = "ORG_TYPE_CUSTOMER")]
        private const int ORG_TYPE_CUSTOMER = 1;
        [DataMember(Name = "ORG_TYPE_SPEC_ORGANIZATION")]
        private const int ORG_TYPE_SPEC_ORGANIZATION = 2;
        [DataMember(Name = "ORG_TYPE_AUTHORIZED_AGENT")]
        private const int ORG_TYPE_AUTHORIZED_AGENT = 3;
        #endregion

        /// <summary>
        /// Id организации
        /// </summary>
        [DataMember(Name = "_organizationId")]
        private int _organizationId;
        /// <summary>
        /// Наименование организации
        /// </summary>
        [DataMember(Name = "_name")]
        private string _name = string.Empty;
        /// <summary>
        /// Адрес организации
        /// </summary>
        [DataMember(Name = "_address")]
        private string _address = string.Empty;
        /// <summary>
        /// Почтовый адрес
        /// </summary>
        [DataMember(Name = "_postAddress")]
        private string _postAddress = string.Empty;
        /// <summary>
        /// EMail организации
        /// </summary>
        [DataMember(Name = "_eMail")]
        private string _eMail = string.Empty;
        /// <summary>
        /// Телефоны организации
        /// </summary>
        [DataMember(Name = "_phones")]
        private string _phones = string.Empty;
        /// <summary>
        /// Контактное лицо в организации
        /// </summary>
        [DataMember(Name = "_contactPersons")]
        private string _contactPersons = string.Empty;
        /// <summary>
        /// Тип организации
        /// </summary>
        [DataMember(Name = "_organizationType")]
        private int _organizationType = ORG_TYPE_AUTHORIZED_AGENT;

        ///<summary>
        /// Конструктор
        /// </summary>
        public Organization()
        { }

        /// <summary>
        /// Конструктор
        /// </summary>
        public Organization(Stream stream)
        {
            // Reads exactly what Write produces: for each of six text fields a boolean flag, then
            // the string only when the flag is true, then the id. A false flag leaves the field at
            // its string.Empty initializer. The reader is not disposed, since disposing a
            // BinaryReader closes the underlying stream.
            BinaryReader reader = new BinaryReader(stream);
            if (reader.ReadBoolean())
                _name = reader.ReadString();
            if (reader.ReadBoolean())
                _address = reader.ReadString();
            if (reader.ReadBoolean())
                _postAddress = reader.ReadString();
            if (reader.ReadBoolean())
                _eMail = reader.ReadString();
            if (reader.ReadBoolean())
                _phones = reader.ReadString();
            if (reader.ReadBoolean())
                _contactPersons = reader.ReadString();
            // The id comes last and has no flag. The organization type is not read, so it stays at
            // the default code 3.
            _organizationId = reader.ReadInt32();
        }

        #region Properties

        /// <summary>
        /// Id организации
        /// </summary>
        [DataMember(Name = "OrganizationID")]
        public int OrganizationID
        {
            get { return _organizationId; }
            set { _organizationId = value; }
        }

        /// <summary>
        /// Контактное лицо в организации
        /// </summary>
        [DataMember(Name = "ContactPerson")]
        public string ContactPerson
        {
            get { return _contactPersons; }
            set { _contactPersons = value; }
        }

        /// <summary>
        /// Телефоны организации
        /// </summary>
        [DataMember(Name = "Phone")]
        public string Phone
        {
            get { return _phones; }
            set { _phones = value; }
        }

        #endregion

        /// <summary>
        /// Создать нового представителя заказчика
        /// </summary>
        public static Organization CreateNew(DataTable inTable)
        {
            // Rows are applied in table order, so when two rows carry the same id the later value
            // wins. Rows with unknown ids change nothing. A DBNull cell becomes an empty string
            // through ToString.
            Organization rVal = new Organization();
            foreach (DataRow inRow in inTable.Rows)
                rVal.SetParameter(inRow["id"].ToString(), inRow["value"].ToString());
            return rVal;
        }

        /// <summary>
        /// Устанавливает параметр с заданной идентификацией
        /// </summary>
        internal void SetParameter(string id, string value)
        {
            // Keys are matched exactly and case-sensitively. The type key is "OrgType" with a
            // capital O, while the other keys start with lowercase "org". A key that matches no
            // case leaves the object unchanged.
            switch (id)
            {
                case "orgName":
                    _name = value;
                    break;
                case "orgAddress":
                    _address = value;
                    break;
                case "orgPostAddress":
                    _postAddress = value;
                    break;
                case "orgEmail":
                    _eMail = value;
                    break;
                case "orgPhone":
                    _phones = value;
                    break;
                case "orgContactPerson":
                    _contactPersons = value;
                    break;
                case "OrgType":
                    int val = 0;
                    // A value that is not an integer, such as "abc" or an empty string, leaves the
                    // type unchanged. Any integer is accepted, including codes outside 1 to 3.
                    if (int.TryParse(value, out val))
                        _organizationType = val;
                    break;
            }
        }

        /// <summary>
        /// Возвращает XML-представление
        /// </summary>
        public XElement ToXElement()
        {
            XElement rVal = new XElement("orgcontacts");
            rVal.Add(new XElement("orgname") { Value = _name });
            // orgtypeid carries the raw code and orgtype carries its label. For example, code 2
            // gives orgtypeid "2", the specialized-organization label, and isspecorg "on".
            rVal.Add(new XElement("orgtypeid") { Value = _organizationType.ToString() });
            string organizationTypeName = string.Empty;
            // A code outside 1 to 3 matches no case and leaves the label empty.
            switch (_organizationType)
            {
                case ORG_TYPE_CUSTOMER:
                    organizationTypeName = "Заказчик";
                    break;
                case ORG_TYPE_SPEC_ORGANIZATION:
                    organizationTypeName = "Специализированная организация";
                    break;
                case ORG_TYPE_AUTHORIZED_AGENT:
                    organizationTypeName = "Уполномоченный орган";
                    break;
            }
            rVal.Add(new XElement("orgtype") { Value = organizationTypeName });
            rVal.Add(new XElement("orgplace") { Value = _address });
            rVal.Add(new XElement("orgpostaddress") { Value = _postAddress });
            rVal.Add(new XElement("orgemail") { Value = _eMail });
            rVal.Add(new XElement("orgphones") { Value = _phones });
            rVal.Add(new XElement("orgcontactperson") { Value = _contactPersons });
            // The value is "on" only for code 2; every other code gives an empty element.
            rVal.Add(new XElement("isspecorg") { Value = _organizationType == ORG_TYPE_SPEC_ORGANIZATION ? "on" : string.Empty });
            return rVal;
        }

        /// <summary>
        /// Записать в поток
        /// </summary>
        /// <param name="stream">Поток</param>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            // Each text field is preceded by a presence flag and written only when it is neither
            // null nor empty, so null and "" both read back as string.Empty. For example, name "A"
            // with the rest empty writes true, "A", five false flags, then the id. The field order
            // must match the Stream constructor.
            writer.Write(!string.IsNullOrEmpty(_name));
            if (!string.IsNullOrEmpty(_name))
                writer.Write(_name);
            writer.Write(!string.IsNullOrEmpty(_address));
            if (!string.IsNullOrEmpty(_address))
                writer.Write(_address);
            writer.Write(!string.IsNullOrEmpty(_postAddress));
            if (!string.IsNullOrEmpty(_postAddress))
                writer.Write(_postAddress);
            writer.Write(!string.IsNullOrEmpty(_eMail));
            if (!string.IsNullOrEmpty(_eMail))
                writer.Write(_eMail);
            writer.Write(!string.IsNullOrEmpty(_phones));
            if (!string.IsNullOrEmpty(_phones))
                writer.Write(_phones);
            writer.Write(!string.IsNullOrEmpty(_contactPersons));
            if (!string.IsNullOrEmpty(_contactPersons))
                writer.Write(_contactPersons);
            // The type code is not written, matching the Stream constructor, which does not read
            // it.
            writer.Write(_organizationId);
        }
    }
}

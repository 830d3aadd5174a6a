/*
 * Holds a representative's name, post, authority document, contacts and platform credentials. The
 * Stream constructor and Write give it a binary round trip over the same seven fields in the same
 * order, and ToXElement builds XML under a caller-chosen element name. ToXElement splits the
 * single name field into three parts through NamePart. Unlike Organization, the binary form has no
 * presence flags, so every field is written and read unconditionally.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Runtime.Serialization;

namespace Velvotra.Integration.Units
{
    /// <summary>
    /// All fields start as null. Write needs every field set first, because
    /// BinaryWriter.Write(string) throws on null, and ToXElement needs every field except the name,
    /// because assigning null to XElement.Value throws. NamePart alone handles a null name.
    /// </summary>
    [DataContract]
    public class Person : Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// ФИО представителя
        /// </summary>
        [DataMember(Name = "_name")]
        private string _name;
        /// <summary>
        /// Должность представителя
        /// </summary>
        [DataMember(Name = "_post")]
        private string _post;
        /// <summary>
        /// Документ, подтверждающий полномочия представителя
        /// </summary>
        [DataMember(Name = "_reasonDocument")]
        private string _reasonDocument;
        /// <summary>
        /// Адрес электронной почты
        /// </summary>
        [DataMember(Name = "_eMail")]
        private string _eMail;
        /// <summary>
        /// Телефоны представителя
        /// </summary>
        [DataMember(Name = "_phone")]
        private string _phone;
        /// <summary>
        /// Login ЭТП
        /// </summary>
        [DataMember(Name = "_login")]
        private string _login;
        /// <summary>
        /// Пароль
        /// </summary>
        [DataMember(Name = "_password")]
        private string _password;
        /// <summary>
        /// Конструктор
        /// </summary>
        public Person()
        { }

        /// <summary>
        /// Конструктор
        /// </summary>
        public Person(Stream stream)
        {
            // Reads seven length-prefixed strings in the order Write emits them. With no flags,
            // the stream must hold all seven. The reader is not disposed, so the stream stays
            // open.
            BinaryReader reader = new BinaryReader(stream);
            _name = reader.ReadString();
            _post = reader.ReadString();
            _reasonDocument = reader.ReadString();
            _eMail = reader.ReadString();
            _phone = reader.ReadString();
            _login = reader.ReadString();
            _password = reader.ReadString();
        }

        #region Properties

        /// <summary>
        /// ФИО представителя
        /// </summary>
        [DataMember(Name = "Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Должность
        /// </summary>
        [DataMember(Name = "Post")]
        public string Post
        {
            get { return _post; }
            set { _post = value; }
        }

        /// <summary>
        /// Документ, подтверждающий полномочия
        /// </summary>
        [DataMember(Name = "ReasonDocument")]
        public string ReasonDocument
        {
            get { return _reasonDocument; }
            set { _reasonDocument = value; }
        }

        /// <summary>
        /// Адрес электронной почты
        /// </summary>
        [DataMember(Name = "Email")]
        public string Email
        {
            get { return _eMail; }
            set { _eMail = value; }
        }

        /// <summary>
        /// Телефоны
        /// </summary>
        [DataMember(Name = "Phone")]
        public string Phone
        {
            get { return _phone; }
            set { _phone = value; }
        }

        /// <summary>
        /// Login ЭТП
        /// </summary>
        [DataMember(Name = "Login")]
        public string Login
        {
            get { return _login; }
            set { _login = value; }
        }

        /// <summary>
        /// Пароль
        /// </summary>
        [DataMember(Name = "Password")]
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        #endregion

        /// <summary>
        /// Возвращает XML-представление
        /// </summary>
        public XElement ToXElement(string nodeName)
        {
            XElement rVal = new XElement(nodeName);
            // Name parts are positional: the first space-separated word goes to lName, the second
            // to fName and the third to mName. Words past the third are dropped.
            rVal.Add(new XElement("lName") { Value = NamePart(0) });
            rVal.Add(new XElement("fName") { Value = NamePart(1) });
            rVal.Add(new XElement("mName") { Value = NamePart(2) });
            rVal.Add(new XElement("Position") { Value = _post });
            rVal.Add(new XElement("Reason") { Value = _reasonDocument });
            rVal.Add(new XElement("EMail") { Value = _eMail });
            rVal.Add(new XElement("Phone") { Value = _phone });
            rVal.Add(new XElement("Login") { Value = _login });
            rVal.Add(new XElement("Pwd") { Value = _password });
            // Pwd and Pwd2 both take the same password field.
            rVal.Add(new XElement("Pwd2") { Value = _password });
            return rVal;
        }

        /// <summary>
        /// Часть ФИО по порядковому номеру (фамилия, имя, отчество)
        /// </summary>
        private string NamePart(int index)
        {
            // Splitting drops empty entries, so repeated, leading or trailing spaces do not shift
            // positions. For example, "  A  B " yields ["A","B"], so index 0 is "A", index 1 is
            // "B" and index 2 is empty.
            if (_name == null) return string.Empty;
            string[] parts = _name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return index < parts.Length ? parts[index] : string.Empty;
        }

        #region ISerializable Members

        /// <summary>
        /// Записать в поток
        /// </summary>
        /// <param name="stream">Поток</param>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            // Write order must match the reads in the Stream constructor field for field.
            writer.Write(_name);
            writer.Write(_post);
            writer.Write(_reasonDocument);
            writer.Write(_eMail);
            writer.Write(_phone);
            writer.Write(_login);
            writer.Write(_password);
        }

        #endregion
    }
}

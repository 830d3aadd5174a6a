/*
 * Keeps document attribute templates and their attribute links with change flags. Setters on
 * Template and CrossAttributesTemplate raise IsChanged only when a value actually differs, the
 * flags travel over the stream with the data, and AcceptChanges clears all three. Template also
 * resolves its attributes through an AttribTemplate passed in by Initialize, which must come
 * before GetAttributes for the result to be non-empty.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Шаблон атрибутов документа (набор атрибутов шапки), с признаками добавления, изменения и
    /// удаления с последнего AcceptChanges, как у TemplatePW.
    /// </summary>
    [DataContract]
    public class Template : Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// -1 marks an id that has not been set; the stream constructor replaces it.
        /// </summary>
        private int _templateId = -1;
        private string _name = "";
        private bool _visible;
        // Набор атрибутов и шаблонов, в который входит шаблон (задаёт AttribTemplate.Initialize).
        private AttribTemplate _attribTemplate;

        public int ID_template
        {
            get { return _templateId; }
            // Setting the same value leaves IsChanged as it is; a different value sets it, and it
            // stays set until AcceptChanges.
            set { if (_templateId != value) IsChanged = true; _templateId = value; }
        }

        /// <summary>
        /// Id шаблона (то же, что ID_template), как его читает окно шаблона кооперативной закупки.
        /// </summary>
        public int TemplateId
        {
            get { return ID_template; }
        }

        public string Name
        {
            get { return _name; }
            set { if (_name != value) IsChanged = true; _name = value; }
        }

        public bool Visible
        {
            get { return _visible; }
            set { if (_visible != value) IsChanged = true; _visible = value; }
        }

        public bool IsChanged { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsAdded { get; set; }

        public Template()
        {
        }

        public Template(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            // The constructor fills the backing fields directly, so reading does not raise
            // IsChanged; the flags come from the stream instead.
            _templateId = reader.ReadInt32();
            _name = Velvotra.Common.IOUtils.ReadNullableString(reader);
            _visible = reader.ReadBoolean();
            IsChanged = reader.ReadBoolean();
            IsAdded = reader.ReadBoolean();
            IsDeleted = reader.ReadBoolean();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_templateId);
            Velvotra.Common.IOUtils.WriteNullable(writer, _name);
            writer.Write(_visible);
            writer.Write(IsChanged);
            writer.Write(IsAdded);
            writer.Write(IsDeleted);
        }

        public void Initialize(AttribTemplate attribTemplate)
        {
            _attribTemplate = attribTemplate;
        }

        /// <summary>
        /// Атрибуты шаблона: атрибуты контейнера из Initialize, связанные с шаблоном в Cross.
        /// </summary>
        public List<Attributes> GetAttributes()
        {
            // An attribute is kept when the cross lookup returns zero or more for its AttributeId
            // and this template's id; a negative result drops it. Without Initialize, the
            // null-conditional chain yields null and the method returns an empty list.
            return _attribTemplate?.Attrib.Where(x => _attribTemplate.Check_IsCross_ByIdAtrIdTempl(x.AttributeId, ID_template) >= 0).ToList()
                ?? new List<Attributes>();
        }

        /// <summary>
        /// Clearing the flags marks the current values as the accepted baseline; a later setter
        /// call with a new value sets IsChanged again.
        /// </summary>
        public void AcceptChanges()
        {
            IsChanged = false;
            IsAdded = false;
            IsDeleted = false;
        }
    }

    /// <summary>
    /// Связь атрибута с шаблоном (атрибут входит в шаблон), с теми же признаками изменений.
    /// </summary>
    [DataContract]
    public class CrossAttributesTemplate : Velvotra.Serialization.ISerializable
    {
        private int _attributeId = -1;
        private int _templateId = -1;

        public int AttributeId
        {
            get { return _attributeId; }
            // As in Template, IsChanged is set only when the id differs from the current one.
            set { if (_attributeId != value) IsChanged = true; _attributeId = value; }
        }

        public int TemplateId
        {
            get { return _templateId; }
            set { if (_templateId != value) IsChanged = true; _templateId = value; }
        }

        public bool IsChanged { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsAdded { get; set; }

        public CrossAttributesTemplate()
        {
        }

        public CrossAttributesTemplate(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            // Fields are assigned directly here as well, so loading a link keeps the flags exactly
            // as written: attribute id, template id, then IsChanged, IsAdded and IsDeleted.
            _attributeId = reader.ReadInt32();
            _templateId = reader.ReadInt32();
            IsChanged = reader.ReadBoolean();
            IsAdded = reader.ReadBoolean();
            IsDeleted = reader.ReadBoolean();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_attributeId);
            writer.Write(_templateId);
            writer.Write(IsChanged);
            writer.Write(IsAdded);
            writer.Write(IsDeleted);
        }

        public void AcceptChanges()
        {
            IsChanged = false;
            IsAdded = false;
            IsDeleted = false;
        }
    }
}

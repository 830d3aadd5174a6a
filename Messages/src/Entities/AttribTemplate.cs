/*
 * Holds a set of template-related lists and moves them to and from a binary stream, and tracks
 * edits on two small record types, TemplatePW and TemplateDW. AttribTemplate keeps six lists in a
 * fixed order. Write emits each list as an Int32 count followed by its items, and the Stream
 * constructor reads them back in that same order, so both sides must change together.
 * AcceptChanges passes down to every item in every list. Initialize only passes the container to
 * each Template item. TemplatePW and TemplateDW set IsChanged whenever a tracked property takes a
 * different value, and AcceptChanges clears all of their flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Container whose six lists share one wire layout: Template, Attributes,
    /// CrossAttributesTemplate, TemplateDW, TemplatePW, then TemplatePosTradePlatforms.
    /// </summary>
    public class AttribTemplate : Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// Each list starts empty rather than null, so a default-constructed instance can be
        /// written or enumerated at once.
        /// </summary>
        [DataMember(Name = "_template")]
        private List<Template> _template = new List<Template>();
        [DataMember(Name = "_attributes")]
        private List<Attributes> _attributes = new List<Attributes>();
        [DataMember(Name = "_cross")]
        private List<CrossAttributesTemplate> _cross = new List<CrossAttributesTemplate>();
        [DataMember(Name = "_templateDW")]
        private List<TemplateDW> _templateDW = new List<TemplateDW>();

        [DataMember(Name = "_templatePW")]
        private List<TemplatePW> _templatePW = new List<TemplatePW>();

        [DataMember(Name = "_templatePosTradePlatforms")]
        private List<TemplatePosTradePlatforms> _templatePosTradePlatforms = new List<TemplatePosTradePlatforms>();

        /// <summary>
        /// A list assigned through this or the other list setters must not be null, since Write,
        /// AcceptChanges and Initialize enumerate the fields directly and would throw.
        /// </summary>
        [DataMember(Name = "Template")]
        public List<Template> Template
        {
            get { return _template; }
            set { _template = value; }
        }


        [DataMember(Name = "Attrib")]
        public List<Attributes> Attrib
        {
            get { return _attributes; }
            set { _attributes = value; }
        }


        [DataMember(Name = "Cross")]
        public List<CrossAttributesTemplate> Cross
        {
            get { return _cross; }
            set { _cross = value; }
        }

        [DataMember(Name = "TemplateDW")]
        public List<TemplateDW> TemplateDW
        {
            get { return _templateDW; }
            set { _templateDW = value; }
        }


        [DataMember(Name = "TemplatePW")]
        public List<TemplatePW> TemplatePW
        {
            get { return _templatePW; }
            set { _templatePW = value; }
        }


        [DataMember(Name = "TemplatePosTradePlatforms")]
        public List<TemplatePosTradePlatforms> TemplatePosTradePlatforms
        {
            get { return _templatePosTradePlatforms; }
            set { _templatePosTradePlatforms = value; }
        }

        public AttribTemplate()
        {
                   
        }

        /// <summary>
        /// Reads the layout produced by Write, and each nested constructor consumes its own item
        /// from the same stream. The reader is never disposed, so the stream stays open for the
        /// caller.
        /// </summary>
        public AttribTemplate(Stream stream)
        {
           
            
               BinaryReader reader = new BinaryReader(stream);
           
               // Each section begins with an Int32 item count; a count of zero or less adds
               // nothing and moves on to the next section's count.
               int count = reader.ReadInt32();
               for (int i = 0; i < count; i++)
               {
                   _template.Add(new Template(stream));
               }

               count = reader.ReadInt32();
               for (int i = 0; i < count; i++)
               {
                   _attributes.Add(new Attributes(stream));
               }


               count = reader.ReadInt32();
               for (int i = 0; i < count; i++)
               {
                   // Goes through the Cross getter, which returns _cross, so the items land in the
                   // same list that Write later emits third.
                   Cross.Add(new CrossAttributesTemplate(stream)); 
               }

               count = reader.ReadInt32();
               for (int i = 0; i < count; i++)
               {
                   _templateDW.Add(new TemplateDW(stream));
               }

               count = reader.ReadInt32();
               for (int i = 0; i < count; i++)
               {
                   _templatePW.Add(new TemplatePW(stream));
               }

               count = reader.ReadInt32();
               for (int i = 0; i < count; i++)
               {
                   _templatePosTradePlatforms.Add(new TemplatePosTradePlatforms(stream));
               }

        }
        /// <summary>
        /// Section order here must match the Stream constructor exactly. For example, with two
        /// Template items and nothing else, the output is 2, both Template items, then five zero
        /// counts.
        /// </summary>
        public void Write(Stream stream)
        {
            

            BinaryWriter writer = new BinaryWriter(stream);
         
            writer.Write(_template.Count);
            foreach (Template rq in _template)
            {
                rq.Write(stream);
            }

            writer.Write(_attributes.Count);
            foreach (Attributes rq in _attributes)
            {
                rq.Write(stream);
            }
           
            writer.Write(_cross.Count);
            foreach (CrossAttributesTemplate rq in _cross)
            {
                rq.Write(stream);
            }
        
            writer.Write(_templateDW.Count);
            foreach (TemplateDW rq in _templateDW)
            {
                rq.Write(stream);
            }

            writer.Write(_templatePW.Count);
            foreach (TemplatePW rq in _templatePW)
            {
                rq.Write(stream);
            }


            writer.Write(_templatePosTradePlatforms.Count);
            foreach (TemplatePosTradePlatforms rq in _templatePosTradePlatforms)
            {
                rq.Write(stream);
            }
        }

        /// <summary>
        /// Cascades to every item in all six lists; TemplatePW and TemplateDW respond by clearing
        /// their changed, added and deleted flags.
        /// </summary>
        public void AcceptChanges()
        {
        
            foreach (Template rq in _template)
            {
                rq.AcceptChanges();
            }

            foreach (Attributes rq in _attributes)
            {
                rq.AcceptChanges();
            }

            foreach (CrossAttributesTemplate rq in _cross)
            {
                rq.AcceptChanges();
            }

            foreach (TemplateDW rq in _templateDW)
            {
                rq.AcceptChanges();
            }

            foreach (TemplatePW rq in _templatePW)
            {
                rq.AcceptChanges();
            }

            foreach (TemplatePosTradePlatforms rq in _templatePosTradePlatforms)
            {
                rq.AcceptChanges();
            }

        }
    
    /// <summary>
    /// Only the Template items receive the container, so call this after all lists are filled, for
    /// example after the Stream constructor, if Template.Initialize looks at the other lists.
    /// </summary>
    public void Initialize()
        {
            foreach (Template rq in _template)
			{
                rq.Initialize(this);
			}
        
        }



        // Проверить принадлежность атрибута к шаблону
        public int Check_IsCross_ByIdAtrIdTempl(int Id_Atr, int Id_Tem)
        {

            // Linear scan that returns the index of the first entry matching both ids, or -1 if
            // none does. For example, with _cross holding (attribute 5, template 2) at index 0 and
            // (5, 3) at index 1, the call (5, 3) returns 1 and the call (5, 4) returns -1.
            for (int i = 0; i < _cross.Count; i++)
			{
                if (_cross[i].AttributeId == Id_Atr && _cross[i].TemplateId == Id_Tem ) return i;

			}
            return -1;
        }


    }


    /// <summary>
    /// Change-tracked pairing of a template id with a placing-way code. The id defaults to -1 and
    /// the code defaults to the empty string.
    /// </summary>
    [DataContract]
    public class TemplatePW : Velvotra.Serialization.ISerializable
    {

        [DataMember(Name = "_templateId")]
        private int _templateId = -1;

        [DataMember(Name = "_placingWayCode")]
        private string _placingWayCode = "";

        [DataMember(Name = "_isChanged")]
        private bool _isChanged;
        [DataMember(Name = "_isDeleted")]
        private bool _isDeleted;
        [DataMember(Name = "_isAdded")]
        private bool _isAdded;

        [DataMember(Name = "TemplateID")]
        public int TemplateID
        {
            get { return _templateId; }
            // Marks the record changed only when the value differs. Assigning -1 to a fresh
            // instance leaves IsChanged false, while assigning 7 sets it true.
            set
            {
                if (_templateId != value)
                {
                    _isChanged = true;
                }
                _templateId = value;
            }
        }

        [DataMember(Name = "PlacingWayCode")]
        public string PlacingWayCode
        {
            get { return _placingWayCode; }
            set
            {
                // String inequality here compares contents, so assigning an equal but separate
                // string does not mark the record changed.
                if (_placingWayCode != value)
                {
                    _isChanged = true;
                }
                _placingWayCode = value;
            }
        }

        [DataMember(Name = "IsChanged")]
        public bool IsChanged
        {
            get { return _isChanged; }
            // Unlike the other setters, this writes the flag directly without any comparison. It
            // is the only way to clear the flag short of AcceptChanges.
            set
            {
                _isChanged = value;
            }
        }

        [DataMember(Name = "IsDeleted")]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            set
            {
                // Toggling this true and back to false still leaves IsChanged true, because each
                // assignment only ever sets the flag and never resets it.
                if (_isDeleted != value)
                {
                    _isChanged = true;
                }
                _isDeleted = value;
            }
        }

        [DataMember(Name = "IsAdded")]
        public bool IsAdded
        {
            get { return _isAdded; }
            set
            {
                if (_isAdded != value)
                {
                    _isChanged = true;
                }
                _isAdded = value;
            }
        }

        public TemplatePW()
        {
        }

        /// <summary>
        /// Field order on the wire is id, code, changed, added, deleted. Added comes before deleted
        /// even though the fields are declared the other way round, and Write follows the same
        /// order.
        /// </summary>
        public TemplatePW(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            _templateId = reader.ReadInt32();
           // The code goes through the shared IOUtils nullable-string helpers on both sides, so a
           // null code can cross the stream as well as a real string.
           _placingWayCode = Velvotra.Common.IOUtils.ReadNullableString(reader);
            _isChanged = reader.ReadBoolean();
            _isAdded = reader.ReadBoolean();
            _isDeleted = reader.ReadBoolean();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_templateId);
            Velvotra.Common.IOUtils.WriteNullable(writer, _placingWayCode);
            writer.Write(_isChanged);
            writer.Write(_isAdded);
            writer.Write(_isDeleted);
        }

        /// <summary>
        /// Clears all three flags, so after this call the record reports no pending add, delete or
        /// edit until a setter changes a value again.
        /// </summary>
        public void AcceptChanges()
        {
            _isChanged = false;
            _isAdded = false;
            _isDeleted = false;
        }

    }



    /// <summary>
    /// Same change-tracking pattern as TemplatePW, but it pairs a template id with an integer
    /// DeliveryWorks value. Both default to -1.
    /// </summary>
    [DataContract]
    public class TemplateDW : Velvotra.Serialization.ISerializable
    {

        [DataMember(Name = "_templateId")]
        private int _templateId = -1;

        [DataMember(Name = "_deliveryWorks")]
        private int _deliveryWorks = -1;

        [DataMember(Name = "_isChanged")]
        private bool _isChanged;
        [DataMember(Name = "_isDeleted")]
        private bool _isDeleted;
        [DataMember(Name = "_isAdded")]
        private bool _isAdded;

        [DataMember(Name = "TemplateID")]
        public int TemplateID
        {
            get { return _templateId; }
            set
            {
                if (_templateId != value)
                {
                    _isChanged = true;
                }
                _templateId = value;
            }
        }

        [DataMember(Name = "DeliveryWorks")]
        public int DeliveryWorks
        {
            get { return _deliveryWorks; }
            set
            {
                // Like the other tracked setters, this marks a change only on a differing value.
                // Setting 3 over 3 leaves IsChanged as it was.
                if (_deliveryWorks != value)
                {
                    _isChanged = true;
                }
                _deliveryWorks = value;
            }
        }

        [DataMember(Name = "IsChanged")]
        public bool IsChanged
        {
            get { return _isChanged; }
            set
            {
                _isChanged = value;
            }
        }

        [DataMember(Name = "IsDeleted")]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            set
            {
                if (_isDeleted != value)
                {
                    _isChanged = true;
                }
                _isDeleted = value;
            }
        }

        [DataMember(Name = "IsAdded")]
        public bool IsAdded
        {
            get { return _isAdded; }
            set
            {
                if (_isAdded != value)
                {
                    _isChanged = true;
                }
                _isAdded = value;
            }
        }



        public TemplateDW()
        {
        }

        /// <summary>
        /// Reads two Int32 values and then the changed, added and deleted flags, matching Write
        /// byte for byte with no length prefix. Each record therefore takes a fixed 11 bytes.
        /// </summary>
        public TemplateDW(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            _templateId = reader.ReadInt32();
            _deliveryWorks = reader.ReadInt32();
            _isChanged = reader.ReadBoolean();
            _isAdded = reader.ReadBoolean();
            _isDeleted = reader.ReadBoolean();
        }

        /// <summary>
        /// Emits the same fixed layout the Stream constructor reads, so the two must change
        /// together.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_templateId);
            writer.Write(_deliveryWorks);
            writer.Write(_isChanged);
            writer.Write(_isAdded);
            writer.Write(_isDeleted);
        }

        /// <summary>
        /// Resets the tracking state exactly as TemplatePW does. AttribTemplate.AcceptChanges
        /// reaches here for every item in its TemplateDW list.
        /// </summary>
        public void AcceptChanges()
        {
            _isChanged = false;
            _isAdded = false;
            _isDeleted = false;
        }

    }



}

/*
 * Describes a file attachment: ID, name, path, length, raw content and the signatures attached to
 * it. Each property setter raises PropertyChanged with its own name. Write and the Stream
 * constructor use one field order, with byte content and the signature list each prefixed by a
 * count, so the two must change together. Equal matches attachments by ID when both have one and
 * otherwise by path.
 */
using Velvotra.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.MailObjects
{
    [DataContractAttribute]
    public class Attachment : INotifyPropertyChanged, ISerializable
    {
        [DataMemberAttribute(Name = "_length")]
        private long _length;
        [DataMemberAttribute(Name = "_path")]
        private string _path = "";
        [DataMemberAttribute(Name = "_name")]
        private string _name = "";
        /// <summary>
        /// -1 marks an attachment with no ID; Equal then falls back to comparing paths.
        /// </summary>
        [DataMemberAttribute(Name = "_id")]
        private long _id = -1;
        [DataMemberAttribute(Name = "_data")]
        private byte[] _data = new byte[] {};

        private List<SignatureDoc> _signatureDocsList = new List<SignatureDoc>();

        public Attachment() { }

        public Attachment(long id, string name, string path)
        {
            this.ID = id;
            this.Name = name;
            this.Path = path;
        }

        public Attachment(string name, string path)
        {
            this.Name = name;
            this.Path = path;
        }

        /// <summary>
        /// Copies only Path, Name and ID; Length, Data and signatures keep their defaults.
        /// </summary>
        public Attachment(Attachment attachment)
        {
            Path = attachment.Path;
            Name = attachment.Name;
            ID = attachment.ID;
        }

        public Attachment(Stream stream)
        {
            var br = new BinaryReader(stream);             
            _id = br.ReadInt64();
            _name = br.ReadString();
            _path = br.ReadString();
            _length = br.ReadInt64();
            // The Int32 prefix says how many content bytes follow; ReadBytes returns fewer if the
            // stream ends early.
            int dataLength = br.ReadInt32();
            _data = br.ReadBytes(dataLength);

            int sigListCount = br.ReadInt32();
            for (int i = 0; i < sigListCount; i++)
                _signatureDocsList.Add(new SignatureDoc(stream));
        }

        #region Свойства

        [DataMemberAttribute(Name = "Path")]
        public string Path
        {
            set
            {
                _path = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Path"));
            }
            get
            { return _path; }
        }
        [DataMemberAttribute(Name = "Name")]
        public string Name 
        {
            set
            {
                _name = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Name"));
            }
            get
            { return _name; }
        }
        [DataMemberAttribute(Name = "ID")]
        public long ID 
        {
            set
            {
                _id = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("ID"));
            }
            get
            { return _id; }
        }

        [DataMemberAttribute(Name = "Length")]
        public long Length
        {
            set
            {
                _length = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Length"));
            }
            get
            { return _length; }
        }

        [DataMemberAttribute(Name = "Data")]
        public byte[] Data
        {
            set
            {
                _data = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Data"));
            }
            get
            { return _data; }
        }

        [DataMemberAttribute(Name = "SignatureDocList")]
        public List<SignatureDoc> SignatureDocList
        {
            set
            {
                _signatureDocsList = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("SignatureDocList"));
            }
            get
            { return _signatureDocsList; }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;        
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, e);
            }
        }

        /// <summary>
        /// Example: IDs 5 and -1 with both paths "a.pdf" give true by path; IDs 5 and 7 give false
        /// whatever the paths; if either ID is negative and either path is "", the result is false.
        /// </summary>
        public bool Equal(Attachment attachment)
        {
            bool result = false;
            if (this.ID < 0 || attachment.ID < 0)
            {
                if (this.Path != "" && attachment.Path != "")
                    result = this.Path == attachment.Path;
            }
            else
                result = this.ID == attachment.ID;

            return result;
        }

        public void Write(Stream stream)
        {
            var bw = new BinaryWriter(stream);
            bw.Write(_id);
            bw.Write(_name);
            bw.Write(_path);
            bw.Write(_length);
            // BinaryWriter writes a byte array without its length, so the length goes first for
            // the reader.
            bw.Write(_data.Length);
            bw.Write(_data);

            // Signature count first, then each signature writes itself straight to the stream.
            bw.Write(this.SignatureDocList.Count);
            for (int i = 0; i < this.SignatureDocList.Count; i++)
                this.SignatureDocList[i].Write(stream); 
        }
    }
}

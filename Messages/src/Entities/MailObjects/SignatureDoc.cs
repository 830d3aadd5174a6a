/*
 * Records one signature: signature bytes, signing time, signer name and certificate serial number,
 * each setter raising PropertyChanged with its own name. Write and the Stream constructor share
 * one field order (length-prefixed bytes, date as text, signer, serial), and Attachment calls them
 * for each signature it stores.
 */
using Velvotra.Serialization;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.MailObjects
{
    [DataContractAttribute]
    public class SignatureDoc : INotifyPropertyChanged, ISerializable
    {
        [DataMemberAttribute(Name = "_dateSign")]
        private DateTime _dateSign;
        [DataMemberAttribute(Name = "_certSerial")]
        private string _certSerial = "";
        [DataMemberAttribute(Name = "_signedBy")]
        private string _signedBy = "";
        [DataMemberAttribute(Name = "_dataSign")]
        private byte[] _dataSign = new byte[] { };

        public SignatureDoc() { }

        [DataMemberAttribute(Name = "CertSerial")]
        public string CertSerial
        {
            set
            {
                _certSerial = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("CertSerial"));
            }
            get
            { return _certSerial; }
        }

        [DataMemberAttribute(Name = "SignedBy")]
        public string SignedBy
        {
            set
            {
                _signedBy = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("SignedBy"));
            }
            get
            { return _signedBy; }
        }
        [DataMemberAttribute(Name = "DateSign")]
        public DateTime DateSign
        {
            set
            {
                _dateSign = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("DateSign"));
            }
            get
            { return _dateSign; }
        }
        [DataMemberAttribute(Name = "DataSign")]
        public byte[] DataSign
        {
            set
            {
                _dataSign = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("DataSign"));
            }
            get
            { return _dataSign; }
        }

        public void Write(Stream stream)
        {
            var bw = new BinaryWriter(stream);
            bw.Write(_dataSign.Length);
            bw.Write(_dataSign);
            // The date is stored as text in the current culture's format, which drops fractions of
            // a second and the DateTime kind.
            bw.Write(_dateSign.ToString());
            bw.Write(_signedBy);
            bw.Write(_certSerial);
        }

        public SignatureDoc(Stream stream)
        {
            var br = new BinaryReader(stream);
            // Field order must match Write: byte length and bytes first, then the date text,
            // signer and serial.
            var dataEmailSignatureLength = br.ReadInt32();
            _dataSign = br.ReadBytes(dataEmailSignatureLength);
            // Convert.ToDateTime parses with the current culture, so reading needs the same
            // culture's date format the writer used or it may throw or give a different date.
            _dateSign = Convert.ToDateTime(br.ReadString());
            _signedBy = br.ReadString();
            _certSerial = br.ReadString();

        }


        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, e);
            }
        }
    }
}

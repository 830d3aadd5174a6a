using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.MailObjects
{
    /// <summary>
    /// Класс - интерфейс для работы с подписью
    /// </summary>
    [DataContract]
    public class Signature : INotifyPropertyChanged, Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// поле, содержащее ID
        /// </summary>
        [DataMember(Name = "_ID")]
        private long _ID = -1;

        /// <summary>
        /// поле, содержащее имя подписавшейся стороны
        /// </summary>
        [DataMember(Name = "_nameOfSubscriber")]
        private string _nameOfSubscriber = "";

        /// <summary>
        /// поле, содержащее дату и время подписи 
        /// </summary>
        [DataMember(Name = "_dateTimeOfSubscription")]
        private DateTime _dateTimeOfSubscription = DateTime.Now;

        /// <summary>
        /// поле, содержащее внутреннее представление подписи
        /// </summary>
        [DataMember(Name = "_bytesArray")]
        private byte[] _bytesArray = new byte[0];
        
        /// <summary>
        /// поле, содержащее номер подписи в очереди документа
        /// </summary>
        [DataMember(Name = "_signOrder")]
        private long _signOrder = -1;

        /// <summary>
        /// конструктор
        /// </summary>
        public Signature() { }

        /// <summary>
        /// конструктор копирования
        /// </summary>
        /// <param name="signature">экземпляр класса, который копируется</param>
        public Signature(Signature signature)
        {
            // CopyFrom goes through the property setters, so PropertyChanged would fire five
            // times, but a new instance has no subscribers yet.
            CopyFrom(signature);
        }

        /// <summary>
        /// конструктор
        /// </summary>
        /// <param name="stream">экземпляр Stream, используемый для заполнения полей класса</param>
        public Signature(Stream stream)
        {
            // Order must match Write: Int64 ID, length-prefixed name, Int64 ticks, Int32 byte
            // count and the bytes, Int64 SignOrder. The reader is left undisposed so the stream
            // stays open.
            BinaryReader reader = new BinaryReader(stream);

            _ID = reader.ReadInt64();
            _nameOfSubscriber = reader.ReadString();
            // Only ticks are stored, so DateTimeKind comes back Unspecified. A local or UTC value
            // read back keeps its ticks but loses its kind. One second is 10,000,000 ticks.
            _dateTimeOfSubscription = new DateTime(reader.ReadInt64());
            int length = reader.ReadInt32();
            // If the stream ends early, ReadBytes returns a shorter array instead of throwing. A
            // negative length throws.
            _bytesArray = reader.ReadBytes(length);
            _signOrder = reader.ReadInt64();
        }
        /// <summary>
        /// идентификатор подписи
        /// </summary>
        [DataMember]
        public long ID
        {
            get { return _ID; }
            set
            {
                _ID = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ID"));
            }
        }

        /// <summary>
        /// наименование подписавшейся стороны
        /// </summary>
        [DataMember]
        public string NameOfSubscriber
        {
            get { return _nameOfSubscriber; }
            set
            {
                _nameOfSubscriber = value;
                OnPropertyChanged(new PropertyChangedEventArgs("NameOfSubscriber"));
            }
        }

        /// <summary>
        /// дата и время подписи
        /// </summary>
        [DataMember]
        public DateTime DateTimeOfSubscription
        {
            get { return _dateTimeOfSubscription; }
            set
            {
                _dateTimeOfSubscription = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DateTimeOfSubscription"));
            }
        }

        /// <summary>
        /// внутреннее представление подписи
        /// </summary>
        [DataMember]
        public byte[] BytesArray
        {
            get { return _bytesArray; }
            set
            {
                _bytesArray = value;
                OnPropertyChanged(new PropertyChangedEventArgs("BytesArray"));
            }
        }

        /// <summary>
        /// номер подписи в очереди документа
        /// </summary>
        [DataMember]
        public long SignOrder
        {
            get { return _signOrder; }
            set
            {
                _signOrder = value;
                OnPropertyChanged(new PropertyChangedEventArgs("SignOrder"));
            }
        }

        /// <summary>
        /// обработчик события PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// обработчик события PropertyChanged
        /// </summary>
        /// <param name="e">свойство</param>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if(PropertyChanged != null)
                PropertyChanged(this, e);
        }

        /// <summary>
        /// копирование данных
        /// </summary>
        /// <param name="signature">класс, содержищий поля, которые должны быть скопированы</param>
        public void CopyFrom(Signature signature)
        {
            // BytesArray is assigned by reference, so afterwards both signatures share one byte
            // array, and changing its contents affects both.
            ID = signature.ID;
            NameOfSubscriber = signature.NameOfSubscriber;
            DateTimeOfSubscription = signature.DateTimeOfSubscription;
            BytesArray = signature.BytesArray;
            SignOrder = signature.SignOrder;
        }

        /// <summary>
        /// запись полей в stream
        /// </summary>
        /// <param name="stream">поток, в который будут записываться поля</param>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(_ID);
            writer.Write(_nameOfSubscriber);
            writer.Write(_dateTimeOfSubscription.Ticks);
            // An explicit Int32 count comes before the bytes because Write(byte[]) writes no
            // length of its own. A 3-byte signature takes 4 + 3 = 7 bytes.
            writer.Write(_bytesArray.Length);
            writer.Write(_bytesArray);
            writer.Write(_signOrder);
        }

        /// <summary>
        /// сравнение экземпляров класса 
        /// </summary>
        /// <param name="signature">экземпляр класса, с которым необходимо сравнение</param>
        /// <returns>true - экземпляры одинаковы, false - экземпляры отличаются</returns>
        public bool Equal(Signature signature)
        {
            // Compares the bytes, the timestamp at tick precision and the signer name. ID and
            // SignOrder are ignored, so signatures with different IDs or order can be equal.
            // Throws if either BytesArray is null.
            bool equal = true;
            if(!BytesArray.SequenceEqual<byte>(signature.BytesArray)
                || DateTimeOfSubscription.Ticks != signature.DateTimeOfSubscription.Ticks
                || NameOfSubscriber != signature.NameOfSubscriber)
            {
                equal = false;
            }
            return equal;
        }
    }
}

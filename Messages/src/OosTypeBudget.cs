/*
 * A budget-type list item that writes and reads its identifier, name and actual flag to a binary
 * stream in that fixed order. OutRead creates fresh instances from a stream.
 */
using System;
using System.IO;
using System.Data.Common;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages
{


    [DataContract]
    public class OosTypeBudget : ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        #region Поля

        [DataMember(Name = "OosTypeBudgetId")]
        public string OosTypeBudgetId
        {
            get
            {
                return _oosTypeBudgetId;
            }
            set
            {
                _oosTypeBudgetId = value;
            }
        }

        [DataMember(Name = "Name")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        [DataMember(Name = "Actual")]
        public bool Actual
        {
            get
            {
                return _actual;
            }
            set
            {
                _actual = value;
            }
        }

        [DataMember(Name = "_oosTypeBudgetId")]
        private string _oosTypeBudgetId = String.Empty;
        [DataMember(Name = "_name")]
        private string _name = String.Empty;
        [DataMember(Name = "_actual")]
        private bool _actual = true;

        #endregion

        #region Конструкторы

        public OosTypeBudget()
        { }

        public OosTypeBudget(Stream stream)
        {
            this.Read(stream);
        }

        #endregion

        #region Реализация 

        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            // The order must match Write: identifier, name, then the actual flag.
            this._oosTypeBudgetId = reader.ReadString();
            this._name = reader.ReadString();
            this._actual = reader.ReadBoolean();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(this._oosTypeBudgetId);
            writer.Write(this._name);
            writer.Write(this._actual);
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            // Returns a new object rather than filling this one, so any instance can act as a
            // factory for reading further items.
            return new OosTypeBudget(stream);
        }

        #endregion Реализация 
    }
}

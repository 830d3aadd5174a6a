/*
 * Holds one register's id, header, name and column list, and reads or writes them as a binary
 * record through the base class's reader and writer. Selection, ContentControl and
 * AdditionalDataLoaded stay in memory only and are not written.
 */
using Velvotra.Messages.Entities.Interfaces;
using System.Collections.Generic;
using System.IO;

namespace Velvotra.Messages.Entities.UITableSettings
{
    public class RegisterDataClass : BaseDataClass, System.ComponentModel.INotifyPropertyChanged
    {
        private bool _isSelected;
        public int RegisterId { get; set; }
        public string RegisterHeader { get; set; }
        public string RegisterName { get; set; }
        public bool AdditionalDataLoaded { get; set; }
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // The change event fires on every assignment, even when the new value equals the
                // old one.
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
        public IRegisters ContentControl { get; set; }
        public List<ColumnDataClass> ColumnsData { get; set; } = new List<ColumnDataClass>();
        public RegisterDataClass()
        {

        }
        public RegisterDataClass(Stream stream) : base(stream)
        {
        }
        public override void Read(Stream stream)
        {
            base.Read(stream);
            // Fields are read in the same order Write emits them after the base fields, so any
            // change must be made in both methods.
            RegisterId = _reader.ReadInt32();
            RegisterHeader = _reader.ReadString();
            RegisterName = _reader.ReadString();
            ColumnsData = GetCollectionFromStream<ColumnDataClass>(stream);
        }
        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(RegisterId);
            // A null string is written as empty, so after a round trip it comes back as an empty
            // string, not null.
            _writer.Write(RegisterHeader ?? string.Empty);
            _writer.Write(RegisterName ?? string.Empty);
            SetCollectionToStream(ColumnsData, stream);
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}

/*
 * Holds a code, name, active flag and sort position for a filter application type, for both
 * data-contract serialization and a hand-written binary format. Read and Write move the four
 * fields in the same fixed order. OutRead lets code that holds only an ISerializableListItem build
 * a fresh instance from a stream.
 */
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
    public class FilterApplyType : ISerializableListItem
    {
        [DataMember(Name = "Code")]
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }
        [DataMember(Name = "_code")]
        private string _code = string.Empty;

        [DataMember(Name = "Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        [DataMember(Name = "_name")]
        private string _name = string.Empty;

        [DataMember(Name = "Actual")]
        public bool Actual
        {
            get { return _actual; }
            set { _actual = value; }
        }
        [DataMember(Name = "_actual")]
        private bool _actual = true;

        [DataMember(Name = "Sort")]
        public int Sort
        {
            get { return _sort; }
            set { _sort = value; }
        }
        [DataMember(Name = "_sort")]
        private int _sort = 0;


        public FilterApplyType () { }

        public FilterApplyType (System.IO.Stream stream)
        {
            Read(stream);
        }

		#region ISerializable Members

		/// <summary>
		/// The field order Code, Name, Actual, Sort must match Write exactly. BinaryReader strings
		/// are length-prefixed, so reordering any field makes every later field read wrongly.
		/// </summary>
		public void Read(System.IO.Stream stream)
		{
			System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);

            _code = reader.ReadString();
            _name = reader.ReadString();
            _actual = reader.ReadBoolean();
            _sort = reader.ReadInt32();
        }

		public void Write(System.IO.Stream stream)
		{
			System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);

            writer.Write(_code);
            writer.Write(_name);
            writer.Write(_actual);
            writer.Write(_sort);
        }

        public ISerializableListItem OutRead(System.IO.Stream stream)
        {
            return new FilterApplyType(stream);
        }

        #endregion
    }
}

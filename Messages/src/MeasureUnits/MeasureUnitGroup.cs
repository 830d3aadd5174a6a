/*
 * Groups measure units under an id and a name, and serializes the group as Id, Name, a unit count
 * and then each unit in MeasureUnit's own binary layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.MeasureUnits
{
	[DataContract()]
	public class MeasureUnitGroup : Velvotra.Serialization.ISerializable {
		[DataMember()]
		public Int32 Id {
			get;
			private set;
		}
		[DataMember()]
		public string Name {
			get;
			private set;
		}
		[DataMember()]
		public MeasureUnit[] List {
			get {
				// Returns a fresh array on each call, so changing it leaves the group untouched;
				// units are added only through AddUnit.
				return _items.ToArray();
			}
			private set { }
		}
		[DataMember()]
		private List<MeasureUnit> _items = new List<MeasureUnit>();

		public MeasureUnitGroup(int id,string name) {
			Id = id;
			Name = name;
		}

		public void AddUnit(MeasureUnit unit){
			_items.Add(unit);
		}

		public MeasureUnitGroup(BinaryReader br) {
			Id = br.ReadInt32();
			Name = br.ReadString();
			// The count written by Write tells the reader how many units follow.
			int count = br.ReadInt32();
			for (int item = 0; item < count; item++)
				_items.Add(new MeasureUnit(br));
		}
		
		public MeasureUnitGroup(Stream stream )
			: this(new BinaryReader(stream)) { }
		
		public void Write(BinaryWriter bw) {
			bw.Write(Id);
			bw.Write(Name);
			bw.Write(_items.Count);
			foreach (var item in _items)
				item.Write(bw);
		}
		
		public void Write(Stream stream) {
			Write(new BinaryWriter(stream));
		}
		
		public override string ToString() {
			return this.Name;			
		}
	}
}

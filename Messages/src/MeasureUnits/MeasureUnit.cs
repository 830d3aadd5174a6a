/*
 * Describes a unit of measure that can be built from explicit values, a DataRow or a binary
 * stream, and written back to a BinaryWriter in the same field order the stream constructors read.
 * Decimals and Visible are editable, and their starting values are kept so HasChanges can report
 * whether either now differs from what the unit was created or loaded with. A unit may be linked
 * to a MeasureUnitGroup, which only prefixes its name in NameWithGroup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.MeasureUnits {
	[DataContract()]
	public class MeasureUnit : ISerializableListItem, Velvotra.Serialization.ISerializable {
		/// <summary>
		/// Values of Decimals and Visible as first set, the baseline HasChanges compares against;
		/// the binary format carries them too, so a reloaded unit keeps the same baseline.
		/// </summary>
		[DataMember()]
		int _decimalsOrigin;
		[DataMember()]
		bool _visibleOrigin;

		[DataMember()]
		public Int32 Id {
			get;
			private set;
		}
		/// <summary>
		/// Код ОКЕИ
		/// </summary>
		[DataMember()]
		public string Code {
			get;
			private set;
		}
		/// <summary>
		/// Наименование единицы измерения
		/// </summary>
		[DataMember()]
		public string FullName {
			get;
			private set;
		}
		/// <summary>
		/// Русское наименование единицы измерения
		/// </summary>
		[DataMember()]
		public string RusName {
			get;
			private set;
		}
		/// <summary>
		/// Русский код единицы измерения
		/// </summary>
		[DataMember()]
		public string RusCode {
			get;
			private set;
		}
		/// <summary>
		/// Международное наименование единицы измерения
		/// </summary>
		[DataMember()]
		public string WorldName {
			get;
			private set;
		}
		/// <summary>
		/// Международный код единицы измерения
		/// </summary>
		[DataMember()]
		public string WorldCode {
			get;
			private set;
		}
		/// <summary>
		/// Кол-во знаков после запятой
		/// </summary>
		[DataMember()]
		public int Decimals {
			get;
			set;
		}
		[DataMember()]
		public Boolean Visible {
			get;
			set;
		}
		[DataMember()]
		public Boolean UsedInDrugs {
			get;
			set;
		}

		/// <summary>
		/// usedInDrugs defaults to true; the decimals and visible arguments also become the
		/// baseline for HasChanges.
		/// </summary>
		public MeasureUnit(int id, string code, string fullName, string rusName, string rusCode, string worldName, string worldCode, int decimals, bool visible, bool usedInDrugs = true) {
			Id = id;
			Code = code;
			FullName = fullName;
			RusName = rusName;
			RusCode = rusCode;
			WorldName = worldName;
			WorldCode = worldCode;
			Decimals = decimals;
			Visible = visible;
			UsedInDrugs = usedInDrugs;
			_decimalsOrigin	= decimals;
			_visibleOrigin = visible;
		}

		public MeasureUnit(DataRow row)
		{
			// EnumOKEU_Id must be present; every other column is optional, where a missing
			// Decimals gives 0, a missing Visible or UsedInDrugs gives true and a missing text
			// column gives an empty string.
			Id = (int)row["EnumOKEU_Id"];
			Code = row.Table.Columns.Contains("Code") ? row["Code"].ToString() : string.Empty;
			FullName = row.Table.Columns.Contains("FullName") ? row["FullName"].ToString() : string.Empty;
			RusName = row.Table.Columns.Contains("RusName") ? row["RusName"].ToString() : string.Empty;
			WorldName = row.Table.Columns.Contains("WorldName") ? row["WorldName"].ToString() : string.Empty;
			WorldCode = row.Table.Columns.Contains("WorldCode") ? row["WorldCode"].ToString() : string.Empty;
			_decimalsOrigin = Decimals = row.Table.Columns.Contains("Decimals") ? (int)row["Decimals"] : 0;
			// The || short-circuits, so the bool cast runs only when the column exists.
			_visibleOrigin = Visible = !row.Table.Columns.Contains("Visible") || (bool)row["Visible"];
			UsedInDrugs = !row.Table.Columns.Contains("UsedInDrugs") || (bool)row["UsedInDrugs"];
		}
		[DataMember()]
		public Boolean HasChanges
		{
			// Example: loaded with Decimals 2, then set to 3, gives true; set back to 2, it gives
			// false again.
			get { return Decimals != _decimalsOrigin || Visible != _visibleOrigin; }
			private set { }
		}
		public override string ToString() {
			// FullName is returned as is; a unit without a name yields an empty string.
			return FullName ?? string.Empty;
		}

		/// <summary>
		/// Reads fields in exactly the order Write emits them; each of the four optional names is
		/// preceded by a flag and stays null when that flag is false.
		/// </summary>
		public MeasureUnit(BinaryReader br) {
			Id = br.ReadInt32();
			Code = br.ReadString();
			FullName = br.ReadString();
			Visible = br.ReadBoolean();
			UsedInDrugs = br.ReadBoolean();
			Decimals = br.ReadInt32();
			_visibleOrigin = br.ReadBoolean();
			_decimalsOrigin = br.ReadInt32();
			if(br.ReadBoolean())
				RusName = br.ReadString();
			if(br.ReadBoolean())
				RusCode = br.ReadString();
			if(br.ReadBoolean())
				WorldName = br.ReadString();
			if(br.ReadBoolean())
				WorldCode = br.ReadString();
		}
		#region ISerializable
		/// <summary>
		/// Fills this instance with the same layout as the BinaryReader constructor; the reader is
		/// not disposed, so the stream stays open.
		/// </summary>
		public void Read(Stream stream) {
			var br = new BinaryReader(stream);
			Id = br.ReadInt32();
			Code = br.ReadString();
			FullName = br.ReadString();
			Visible = br.ReadBoolean();
			UsedInDrugs = br.ReadBoolean();
			Decimals = br.ReadInt32();
			_visibleOrigin = br.ReadBoolean();
			_decimalsOrigin = br.ReadInt32();
			if(br.ReadBoolean())
				RusName = br.ReadString();
			if(br.ReadBoolean())
				RusCode = br.ReadString();
			if(br.ReadBoolean())
				WorldName = br.ReadString();
			if(br.ReadBoolean())
				WorldCode = br.ReadString();
		}
		/// <summary>
		/// Returns a new unit read from the stream and leaves this instance unchanged.
		/// </summary>
		public ISerializableListItem OutRead(Stream stream) {
			return new MeasureUnit(stream);
		}
		#endregion ISerializable
		public MeasureUnit(Stream stream)
			: this(new BinaryReader(stream)) { }

		public MeasureUnit() { }

		/// <summary>
		/// Code and FullName are written without a presence flag, and BinaryWriter rejects a null
		/// string, so both must be set before writing.
		/// </summary>
		public void Write(BinaryWriter bw) {
			bw.Write(Id);
			bw.Write(Code);
			bw.Write(FullName);
			bw.Write(Visible);
			bw.Write(UsedInDrugs);
			bw.Write(Decimals);
			bw.Write(_visibleOrigin);
			bw.Write(_decimalsOrigin);
			bw.Write(RusName != null);
			if(RusName != null)
				bw.Write(RusName);
			bw.Write(RusCode != null);
			if(RusCode != null)
				bw.Write(RusCode);
			bw.Write(WorldName != null);
			if(WorldName != null)
				bw.Write(WorldName);
			bw.Write(WorldCode != null);
			if(WorldCode != null)
				bw.Write(WorldCode);
		}


		public void Write(Stream stream) {
			Write(new BinaryWriter(stream));
		}

		/// <summary>
		/// Builds one unit per row in table order; an empty table gives an empty list.
		/// </summary>
		public static IList<MeasureUnit> MakeListFromTable(DataTable unitsTable) {
			var list = new List<MeasureUnit>();
			foreach (DataRow row in unitsTable.Rows)
				list.Add( new  MeasureUnit(row));
			return list;
		}

		public string NameWithGroup{
			get{ 
				// Concatenation treats a null group name as empty and Trim drops the leftover
				// space: group "Mass" with "Kilogram" gives "Mass Kilogram", no group gives
				// "Kilogram".
				return (MeasureUnitGroup?.Name + " " + FullName)?.Trim();
			}
		}

		/// <summary>
		/// Not part of the binary format, and AddUnit does not set it, so it has to be assigned on
		/// its own.
		/// </summary>
		public MeasureUnitGroup MeasureUnitGroup { get; set; }
	}
}

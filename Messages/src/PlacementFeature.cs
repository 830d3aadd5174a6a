/*
 * Models a placement feature that can sit in a parent–child tree and link to placing ways, and
 * serializes it after its base-class fields. After a flat array is loaded,
 * SetUpLinks_SetPlacementFeatureParent builds the tree by matching ParentShortName to ShortName.
 * SetUpLinks_SetPlacingWay then attaches each placing way whose Code appears in PlacingWayCodes.
 * SetPlacementFeatureParent is the method that keeps the parent link and the parent's child list
 * in step. Binary writing and reading share one field order in WriteUniform and ReadUniform,
 * whether they start from a stream or from a BinaryWriter or BinaryReader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.IO;
using System.Data.Common;
using Velvotra.Common;
using static Velvotra.Common.Constants;
using Velvotra.Messages.Entities;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    [DataContract]
    public class PlacementFeature : BaseDataClass, ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// Parent link. SetPlacementFeatureParent changes it and at the same time updates the
        /// parent's child list and the ParentPlacementFeature_Id and ParentShortName copies.
        /// </summary>
        private PlacementFeature _placementFeatureParent;

        /// <summary>
        /// Codes of linked placing ways. These codes are serialized, but the resolved objects in
        /// _placingWays are not written, so SetUpLinks_SetPlacingWay must rebuild them after
        /// reading.
        /// </summary>
        [DataMember] public string[] PlacingWayCodes { get; set; } = new string[0];
        private List<PlacingWay> _placingWays = new List<PlacingWay>();

        /// <summary>
        /// Children of this feature. SetPlacementFeatureParent on each child fills and empties this
        /// list, and it is not serialized.
        /// </summary>
        private List<PlacementFeature> _placementFeatureChilds = new List<PlacementFeature>();

        public PlacementFeature() {
            SetUnchangedState(); 
        }
        
        public PlacementFeature(Stream stream)
            : base(stream)
        {
        }

        [DataMember]
        public long? Id { get; set; }

        [DataMember]
        public long? ParentPlacementFeature_Id { get; set; }

        [DataMember]
        public string ShortName { get; set; }

        [DataMember]
        public string ParentShortName { get; set; }

        [DataMember]
        public string FullName { get; set; }

        [DataMember]
        public PlacementFeatureTypes Type { get; set; }
        [DataMember]
        public decimal? Sum { get; set; }
        [DataMember]
        public bool Actual { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public bool IsCustomerRequirement { get; set; } = false;
        [DataMember]
        public bool IsTextContentVisible { get; set; } = false;
        [DataMember]
        public string DocumentRequirements { get; set; }

        /// <summary>
        /// Returns the links as a new array, so callers cannot add or remove links through the
        /// result.
        /// </summary>
        public PlacingWay[] GetPlacingWays() {
            return _placingWays.ToArray();
        }

        public void SetPlacingWay(PlacingWay value) {
            // Skips a value already in the list, so linking the same placing way twice keeps one
            // entry.
            if (value != null && _placingWays.Contains(value)) return;
            _placingWays.Add(value);
        }

        /// <summary>
        /// For each feature, attaches every value whose Code is listed in that feature's
        /// PlacingWayCodes. For example, codes {"A","C"} against values with codes A, B and C links
        /// A and C. Running it again adds nothing, because SetPlacingWay skips values already
        /// linked.
        /// </summary>
        public static void SetUpLinks_SetPlacingWay(PlacementFeature[] pfs, PlacingWay[] values) {
            foreach (PlacementFeature pf in pfs)
                values.Where(x => pf.PlacingWayCodes.Contains(x.Code)).ToList()
                    .ForEach(x => pf.SetPlacingWay(x));
        }

        public PlacementFeature[] GetPlacementFeatureChilds() {
            return _placementFeatureChilds.ToArray();
        }

        public PlacementFeature GetPlacementFeatureParent() {
            return this._placementFeatureParent;
        }

        public void SetPlacementFeatureParent(PlacementFeature newparent) {
            // If the new parent already lists this feature as a child, nothing changes, so
            // repeated calls with the same parent add no duplicate child entry.
            if (newparent != null && newparent._placementFeatureChilds.Contains(this)) return;
            // Detaches from the old parent before attaching, so a moved feature no longer appears
            // in the previous parent's child list.
            _placementFeatureParent?._placementFeatureChilds.Remove(this);
            _placementFeatureParent = newparent;
            if (newparent != null) newparent._placementFeatureChilds.Add(this);

            // Copies the new parent's Id and ShortName so the serialized fields match the link.
            // Passing null detaches and clears both: a child moved from the parent with Id 3 to
            // null ends with ParentPlacementFeature_Id null.
            this.ParentPlacementFeature_Id = newparent?.Id;
            this.ParentShortName = newparent?.ShortName;
        }

        /// <summary>
        /// Builds the tree from a flat array: for each feature, every feature whose ParentShortName
        /// equals its ShortName is attached to it. For example, A with ShortName "A" and B with
        /// ParentShortName "A" leave B's parent as A, A's children as [B], and
        /// B.ParentPlacementFeature_Id equal to A.Id. Each pass scans the whole array, so the work
        /// grows with the square of its length.
        /// </summary>
        public static void SetUpLinks_SetPlacementFeatureParent(PlacementFeature[] values) {
            foreach (PlacementFeature itr in values)
                values.Where(x => x.ParentShortName == itr.ShortName).ToList()
                    .ForEach(x => x.SetPlacementFeatureParent(itr));
        }

        #region "ISerializable"

        /// <summary>
        /// Writes the base-class fields first, then this class's fields through the inherited
        /// _writer. Read(Stream) reads them back in the same order.
        /// </summary>
        public override void Write(Stream stream)
        {
            base.Write(stream);
            WriteUniform(this._writer);
        }

        /// <summary>
        /// Same layout as Write(Stream), for callers that already hold a BinaryWriter.
        /// </summary>
        public override void Write(BinaryWriter _writer)
        {
            base.Write(_writer);
            WriteUniform(_writer);
        }

        /// <summary>
        /// The field order here is the wire format, so every write must match the read at the same
        /// position in ReadUniform. Type goes out as its int value, and PlacingWayCodes as a count
        /// followed by each code.
        /// </summary>
        private void WriteUniform(BinaryWriter _writer)
        {   
            _writer.WriteNullable(Id);
            _writer.WriteNullable(ParentPlacementFeature_Id);
            _writer.WriteNullable(ShortName);
            _writer.WriteNullable(ParentShortName);
            _writer.WriteNullable(FullName);
            _writer.Write((int) Type);
            _writer.WriteNullable(Sum);
            _writer.Write(Actual);
            _writer.WriteNullable(Description);
            _writer.Write(IsCustomerRequirement);
            _writer.Write(IsTextContentVisible);
            _writer.WriteNullable(DocumentRequirements);
            // The count prefix tells ReadUniform how many strings follow. For example, codes
            // {"A","B"} are written as 2, "A", "B".
            _writer.Write(PlacingWayCodes.Length);
            foreach(string code in PlacingWayCodes) {
                _writer.Write(code);
            }
        }

        /// <summary>
        /// Reads the base-class fields first, then this class's fields through the inherited
        /// _reader, which mirrors Write(Stream).
        /// </summary>
        public override void Read(Stream stream)
        {
            base.Read(stream); ;
            ReadUniform(this._reader);
        }

        public override void Read(BinaryReader _reader)
        {
            base.Read(_reader); 
            ReadUniform(_reader);
        }

        private void ReadUniform(BinaryReader _reader)
        {
            Id = _reader.ReadNullableInt64();
            ParentPlacementFeature_Id = _reader.ReadNullableInt64();
            ShortName = _reader.ReadNullableString();
            ParentShortName = _reader.ReadNullableString();
            FullName = _reader.ReadNullableString();
            Type = (PlacementFeatureTypes)_reader.ReadInt32();
            Sum = _reader.ReadNullableDecimal();
            Actual = _reader.ReadBoolean();
            Description = _reader.ReadNullableString();
            IsCustomerRequirement = _reader.ReadBoolean();
            IsTextContentVisible = _reader.ReadBoolean();
            DocumentRequirements = _reader.ReadNullableString();
            // Rebuilds PlacingWayCodes from the count prefix and replaces the old array. The
            // resolved placing ways are not touched here.
            int placingWayCodesLen = _reader.ReadInt32();
            List<string> listTmp = new List<string>();
            for(int i = 0; i < placingWayCodesLen; i++) {
                listTmp.Add(_reader.ReadString());
            }
            this.PlacingWayCodes = listTmp.ToArray();

        }
        #endregion

        #region "ISerializableListItem"
        /// <summary>
        /// Returns a new feature read from the stream and leaves this instance as it is.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new PlacementFeature(stream);
        }

        #endregion

        /// <summary>
        /// Builds a short label. For example, Actual false, Id 7 and ShortName "S" give "nonActual
        /// ", then the Type name, then " 7 S ", then FullName passed through Truncate(15). A null
        /// Id prints as empty, and a null FullName adds nothing.
        /// </summary>
        public override string ToString() {
            return 
                (Actual ? "" : "nonActual ")
                + Type.ToString() + " " + Id.ToString() + " " + ShortName + " " + FullName?.Truncate(15);
        }
    }
}

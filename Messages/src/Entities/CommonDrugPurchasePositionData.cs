/*
 * Holds a list of CommonDrugPurchasePosition items together with a RowsCount that is stored
 * separately from the list length, and reads and writes them as binary. Write emits RowsCount,
 * then the item count, then each item, which serializes itself onto the same stream. Read consumes
 * the same sequence in the same order, and both the stream constructor and OutRead go through it.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    public class CommonDrugPurchasePositionData : ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "CommonDrugPurchasePositions")]
        public List<CommonDrugPurchasePosition> CommonDrugPurchasePositions { get; set; }
        [DataMember(Name = "RowsCount")]
        public int RowsCount { get; set; }


        /// <summary>
        /// The list is replaced with the contents of info. RowsCount is taken from count as given,
        /// so it need not equal info.Length.
        /// </summary>
        public CommonDrugPurchasePositionData(CommonDrugPurchasePosition[] info, int count)
        {
            if (CommonDrugPurchasePositions == null)
            {
                CommonDrugPurchasePositions = new List<CommonDrugPurchasePosition>();
            }
            CommonDrugPurchasePositions.Clear();
            CommonDrugPurchasePositions.AddRange(info);
            RowsCount = count;
        }

        public CommonDrugPurchasePositionData(Stream stream)
        {
            Read(stream);
        }

        public void Read(Stream stream)
        {
            var br = new BinaryReader(stream);
            RowsCount = br.ReadInt32();
            // This second integer is the number of items that follow, not RowsCount. For example,
            // the bytes 50, 2 mean RowsCount 50 followed by two items.
            var count = br.ReadInt32();
            if (CommonDrugPurchasePositions == null)
            {
                CommonDrugPurchasePositions = new List<CommonDrugPurchasePosition>();
            }
            CommonDrugPurchasePositions.Clear();
            for (var i = 0; i < count; i++)
            {
                // Each item reads its own fields from the stream, starting where the two integers
                // ended.
                CommonDrugPurchasePositions.Add(new CommonDrugPurchasePosition(stream));
            }
        }

        public void Write(Stream stream)
        {
            var bw = new BinaryWriter(stream);
            bw.Write(RowsCount);
            bw.Write(CommonDrugPurchasePositions.Count);
            foreach (var position in CommonDrugPurchasePositions)
            {
                position.Write(stream);
            }
        }

        /// <summary>
        /// Returns a new instance built from the stream and leaves this one unchanged.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new CommonDrugPurchasePositionData(stream);
        }

    }
}

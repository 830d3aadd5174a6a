/*
 * Moves one classifier node between client and server: Id, Code, Name, twenty-one integer flags
 * and the classifier type. The BinaryReader constructor and Write(BinaryWriter) share one fixed
 * field order. The Stream overloads wrap those two, so an item can also be read or written inside
 * a larger message that shares its reader or writer.
 */
using System.Collections.Generic;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Catalog
{
    /// <summary>
    /// Элемент классификатора (ОКПД и др.): Id, код, наименование и признаки узла (больше 0 — признак установлен).
    /// В потоке: Id, код и наименование с флагами наличия, затем признаки по порядку объявления и тип классификатора.
    /// </summary>
    public class CatalogItem : Velvotra.Serialization.ISerializable
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }

        /// <summary>Классификатор, к которому относится узел</summary>
        public CatalogMetaType CatalogType { get; set; } = CatalogMetaType.Undefined;

        public int IdenticalPlaceCode { get; set; }
        public int ForOnlineCompetition { get; set; }
        public int ForSmallBusinesses { get; set; }
        public int ForCriminalExecution { get; set; }
        public int ForDisabledsUnions { get; set; }
        public int ForRuPreference { get; set; }
        public int ForRuPreference2List { get; set; }
        public int EngineeringProducts { get; set; }
        public int LightIndustry { get; set; }
        public int N19ContractPriceFormula { get; set; }
        public int MedicalDevices { get; set; }
        public int PVCMedicalDevices { get; set; }
        public int FoodIndustry { get; set; }
        public int ElectronicProducts { get; set; }
        public int WoodEconomy { get; set; }
        public int SportsGuns { get; set; }
        public int StorageSystems { get; set; }
        public int IndustrialGoodsBan { get; set; }
        public int IndustrialGoodsBanSpecial { get; set; }
        public int IndustrialGoodsRestriction { get; set; }
        public int RussianPurchaseRequired { get; set; }

        /// <summary>Свойства узла с их перечислениями (заполняет клиент из справочника; в поток не пишутся).</summary>
        public List<PositionProperty> Properties { get; } = new List<PositionProperty>();

        public CatalogItem()
        {
        }

        /// <summary>
        /// Only Id, Code and Name come from the row; every flag stays 0 and CatalogType stays
        /// Undefined.
        /// </summary>
        public CatalogItem(Velvotra.DataSets.CatalogDS.CatalogRow row) { Id = row.Node_Id; Code = row.Code; Name = row.Node_Name; }  // узел, выбранный в каталоге

        public CatalogItem(Stream stream)
            : this(new BinaryReader(stream))
        {
        }

        public CatalogItem(BinaryReader reader)
        {
            Id = reader.ReadInt32();
            Code = reader.ReadNullableString();
            Name = reader.ReadNullableString();
            // Index i of this array is the i-th flag in Write's array, so flags[0] is
            // IdenticalPlaceCode and flags[20] is RussianPurchaseRequired. Adding a flag means
            // growing the array, adding its assignment and inserting the property at the same
            // position in Write.
            int[] flags = new int[21];
            for (int i = 0; i < flags.Length; i++)
                flags[i] = reader.ReadInt32();
            IdenticalPlaceCode = flags[0]; ForOnlineCompetition = flags[1]; ForSmallBusinesses = flags[2];
            ForCriminalExecution = flags[3]; ForDisabledsUnions = flags[4]; ForRuPreference = flags[5];
            ForRuPreference2List = flags[6]; EngineeringProducts = flags[7]; LightIndustry = flags[8];
            N19ContractPriceFormula = flags[9]; MedicalDevices = flags[10]; PVCMedicalDevices = flags[11];
            FoodIndustry = flags[12]; ElectronicProducts = flags[13]; WoodEconomy = flags[14];
            SportsGuns = flags[15]; StorageSystems = flags[16]; IndustrialGoodsBan = flags[17];
            IndustrialGoodsBanSpecial = flags[18]; IndustrialGoodsRestriction = flags[19]; RussianPurchaseRequired = flags[20];
            // The type follows the flags. Any Int32 is cast as is, so a value not defined in
            // CatalogMetaType still comes through as that number.
            CatalogType = (CatalogMetaType)reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            Write(new BinaryWriter(stream));
        }

        /// <summary>
        /// Lets a containing message write several items through its own writer. The stream
        /// overload above creates a fresh writer for a single item.
        /// </summary>
        public void Write(BinaryWriter writer)
        {
            writer.Write(Id);
            writer.WriteNullable(Code);
            writer.WriteNullable(Name);
            // This order must stay index-for-index equal to the assignments in the reading
            // constructor. Otherwise every flag after a change lands in the wrong property.
            foreach (int flag in new[]
            {
                IdenticalPlaceCode, ForOnlineCompetition, ForSmallBusinesses, ForCriminalExecution, ForDisabledsUnions,
                ForRuPreference, ForRuPreference2List, EngineeringProducts, LightIndustry, N19ContractPriceFormula,
                MedicalDevices, PVCMedicalDevices, FoodIndustry, ElectronicProducts, WoodEconomy, SportsGuns,
                StorageSystems, IndustrialGoodsBan, IndustrialGoodsBanSpecial, IndustrialGoodsRestriction, RussianPurchaseRequired
            })
                writer.Write(flag);
            // Written last, after the twenty-one flags, to match the final read.
            writer.Write((int)CatalogType);
        }
    }
}

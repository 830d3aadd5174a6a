/*
 * Holds one request position with its catalog codes, recipient, drug and medical device flags, a
 * list of properties and the price substantiation data, and moves it through a binary stream. Read
 * and Write follow one fixed order: the base row state, the core fields, a counted property list,
 * then the substantiation fields. Several template-related members are never streamed. Properties
 * keep their own row states: lookups skip deleted ones, SetProperty adds missing ones as new, and
 * ApplyChanges drops deleted ones before accepting the rest. GetCopy and New turn the position
 * into a new row.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Velvotra.Common;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.CommonData;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Позиция заявки (закупки). Отрицательный Id — ещё не сохранённая позиция.
    /// В потоке: состояние строки, поля в порядке объявления (необязательные — с флагом наличия),
    /// затем число свойств и свойства в форме PositionProperty, затем сведения для обоснования цены (ISubstantiationPosition).
    /// </summary>
    public class Position : BaseDataClass, ISubstantiationPosition
    {
        /// <summary>
        /// IsNew below looks only at RowState, so a negative Id on its own does not make the
        /// position new.
        /// </summary>
        public int Id { get; set; }
        public int ParentId { get; set; }
        public int Number { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// May be null in the stream; SetPrice treats a null Quantity as 0.
        /// </summary>
        public decimal? Quantity { get; set; }
        public decimal? Price { get; set; }
        public int? OkpdId { get; set; }
        public string OkpdCode { get; set; }
        public string OkpdName { get; set; }
        /// <summary>
        /// Код позиции КТРУ.
        /// </summary>
        public string TruCode { get; set; }
        public int? OkvedId { get; set; }
        public string OkvedCode { get; set; }
        public string OkvedName { get; set; }
        public int? EnumOkeuId { get; set; }
        public string EnumOkeuName { get; set; }
        public int? RecipientId { get; set; }
        public string RecipientName { get; set; }
        public int? GroupId { get; set; }
        public bool DrugPurchase { get; set; }
        public bool HasNumericAmount { get; set; }
        public bool MedicalProduct { get; set; }
        public bool ProductCompetitionGroup { get; set; }

        /// <summary>
        /// Число дочерних узлов ОКПД позиции с признаком медицинского изделия.
        /// </summary>
        public int CountMedicalProductChild { get; set; }

        /// <summary>
        /// Свойства позиции (единицы измерения, характеристики и др.).
        /// </summary>
        public List<PositionProperty> Properties { get; set; } = new List<PositionProperty>();

        #region Обоснование цены (ISubstantiationPosition)

        /// <summary>
        /// Only SetPrice derives this from Price and Quantity. Read and the setter take the value
        /// as given.
        /// </summary>
        public decimal Sum { get; set; }

        public int? MnnId { get; set; }

        public string MnnName { get; set; }
        /// <summary>Сведения позиции шаблона, созданной из предварительной потребности (Wnd_CreateCoopCompTemplateFromPrelim); в потоке не передаются</summary>
        public bool? IsJnvlp { get; set; }
        /// <summary>
        /// Has no initializer, so it is null on a new or deserialized position until someone sets
        /// it.
        /// </summary>
        public List<DrugPurchasePosition> Medications { get; set; }
        public int? TruId { get; set; }
        /// <summary>
        /// Like Medications, this is null until assigned.
        /// </summary>
        public List<TruCharacteristic> Characteristics { get; set; }
        public string PurchaseCode { get; set; }
        public int? ParentCreateId { get; set; }
        /// <summary>Сведения позиции шаблона, которые строка плана берет при выборе позиции (PlanPosEdit); в потоке не передаются</summary>
        public decimal? Multiplicity { get; set; }
        public bool MustSpecifyDrugPackage { get; set; }
        public string SpecifyDrugPackageReason { get; set; }
        public string AddCharacteristicInfoReason { get; set; }
        /// <summary>
        /// True whenever MnnId is null, even when MnnName has text.
        /// </summary>
        public bool IsManualMnn => MnnId == null;
        /// <summary>
        /// Builds a new CatalogItem on every read from the three Okpd fields. Returns null when
        /// OkpdId is missing, even if a code or name is set.
        /// </summary>
        public Velvotra.Messages.Catalog.CatalogItem Okpd => OkpdId.HasValue ? new Velvotra.Messages.Catalog.CatalogItem { Id = OkpdId.Value, Code = OkpdCode, Name = OkpdName } : null;
        /// <summary>Отметки постановлений (запреты, ограничения, преимущества) позиции шаблона, которые ставит меню позиций (Wnd_CoopCompTemplateEdit); в потоке не передаются</summary>
        public bool EssentialMedicines { get; set; }
        public bool BanSoftware { get; set; }
        public bool N19ContractPriceFormula { get; set; }
        public bool MedicalDevices { get; set; }
        public bool PvcMedicalDevices { get; set; }
        public bool LightIndustry { get; set; }
        public bool CriminalExecution { get; set; }
        public bool FoodIndustry { get; set; }
        public bool ElectronicProducts { get; set; }
        public bool EngineeringProducts { get; set; }
        public bool WoodEconomy { get; set; }
        public bool SportsGuns { get; set; }
        public bool StorageSystems { get; set; }
        public bool IndustrialGoodsBan { get; set; }
        public bool IndustrialGoodsRestriction { get; set; }
        public bool RuPreference { get; set; }
        public bool ForRuPreference2List { get; set; }
        public bool DisabledsUnions { get; set; }
        public bool RussianPurchaseRequired { get; set; }
        /// <summary>Актуальная запись ОКПД2 позиции с отметками перечней (OnlineCompetition и др.); в потоке не передается</summary>
        public CatalogCrossLink OkpdActual { get; set; }

        public bool HasJnvlp { get; set; }

        public string JnvlpName { get; set; }

        public string MedicamentalFormName { get; set; }

        public string DosageGrlsValue { get; set; }

        public decimal? JnvlpWholesalePrice { get; set; }

        public decimal? JnvlpRetailPrice { get; set; }

        public string JnvlpRequestProperties { get; set; }

        public bool HasMedicalDevice { get; set; }

        public decimal? MedicalDevicePrice { get; set; }

        public string MedicalDeviceDisplayName { get; set; }

        public decimal? SubPrice { get; set; }

        public string SubstantiationName { get; set; }

        public string MainSubstantiationName { get; set; }

        public int? ReferencePriceId { get; set; }

        public decimal? ReferencePrice { get; set; }

        public string EnumName => EnumOkeuName;

        /// <summary>
        /// With OkpdId set, code A and name B give "[A] B", and a null code or name leaves that
        /// part empty. Without OkpdId the result is an empty string.
        /// </summary>
        public string OkpdDisplayName => OkpdId.HasValue ? "[" + OkpdCode + "] " + OkpdName : "";

        /// <summary>
        /// Цена по обоснованию; сумма пересчитывается от количества.
        /// </summary>
        public void SetPrice(decimal price)
        {
            // For example, Quantity 3 and price 10.5 give Sum 31.5, and a null Quantity gives Sum
            // 0. Price and Sum are reassigned even when the price is unchanged.
            Price = price;
            Sum = Quantity.GetValueOrDefault() * price;
            SetModify();
        }

        #endregion

        public bool IsNew
        {
            get { return RowState == DataRowState.Added; }
        }

        public bool IsDeleted
        {
            get { return RowState == DataRowState.Deleted; }
        }

        public Position()
        {
        }

        public Position(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// Значение свойства с данным Id; null, если свойства нет или оно удалено.
        /// </summary>
        public string GetPropertyValue(int propertyId)
        {
            // If several live properties share an Id, the first in list order wins. A deleted
            // property with that Id is skipped, so its value is never returned.
            return Properties.FirstOrDefault(p => p.PropertyId == propertyId && p.RowState != DataRowState.Deleted)?.Value;
        }

        /// <summary>
        /// Задать значение свойства с данным Id; свойства нет — оно добавляется как новое.
        /// </summary>
        public void SetProperty(int propertyId, string value)
        {
            // Matching skips deleted properties, so setting a value for a deleted Id adds a
            // second, new property instead of reviving the old one.
            PositionProperty property = Properties.FirstOrDefault(p => p.PropertyId == propertyId && p.RowState != DataRowState.Deleted);
            if (property == null)
            {
                // PositionId is copied from the current Id, so a later change of Id does not
                // update it.
                property = new PositionProperty { PropertyId = propertyId, PositionId = Id, RowState = DataRowState.Added };
                Properties.Add(property);
            }
            // An existing property only gets the new Value; this method does not touch its row
            // state.
            property.Value = value;
        }

        /// <summary>
        /// Помечает позицию (и её свойства) как новую.
        /// </summary>
        public void New()
        {
            // The properties are switched along with the position, so the whole set is treated as
            // added.
            RowState = DataRowState.Added;
            Properties.ForEach(p => p.RowState = DataRowState.Added);
        }

        /// <summary>
        /// Копия позиции с новым Id, как новая: свойства копируются и привязываются к новой позиции.
        /// </summary>
        public Position GetCopy(int newId)
        {
            // MemberwiseClone shares reference members with the original, such as Medications,
            // Characteristics and OkpdActual. Only Properties is replaced below.
            Position copy = (Position)MemberwiseClone();
            copy.Id = newId;
            // Deleted properties are left out. The rest become new objects that keep PropertyId,
            // Name and Value and take newId as PositionId.
            copy.Properties = Properties.Where(p => p.RowState != DataRowState.Deleted)
                .Select(p => new PositionProperty { PropertyId = p.PropertyId, PositionId = newId, Name = p.Name, Value = p.Value })
                .ToList();
            // Marks the copy and its new properties as added.
            copy.New();
            return copy;
        }

        /// <summary>
        /// Переводит позицию в закупку лекарств (или обратно); смена признака — изменение позиции.
        /// </summary>
        public void CovertTo(bool drugPurchase)
        {
            // When the flag does not change, SetModify is not called.
            if (DrugPurchase == drugPurchase)
                return;
            DrugPurchase = drugPurchase;
            SetModify();
        }

        public override void ApplyChanges()
        {
            // Deleted properties are removed before the remaining ones and the position itself
            // accept their changes.
            Properties.RemoveAll(p => p.RowState == DataRowState.Deleted);
            Properties.ForEach(p => p.ApplyChanges());
            base.ApplyChanges();
        }

        /// <summary>
        /// Must stay in step with Write field by field; each nullable reader expects the presence
        /// flag that Write puts before an optional value. Members not in the stream, such as
        /// Medications, Characteristics, IsJnvlp and the template flags, keep whatever they held,
        /// so on a fresh object Medications and Characteristics stay null.
        /// </summary>
        public override void Read(Stream stream)
        {
            base.Read(stream);
            BinaryReader r = _reader;
            Id = r.ReadInt32();
            ParentId = r.ReadInt32();
            Number = r.ReadInt32();
            Name = r.ReadNullableString();
            Quantity = r.ReadNullableDecimal();
            Price = r.ReadNullableDecimal();
            OkpdId = r.ReadNullableInt();
            OkpdCode = r.ReadNullableString();
            OkpdName = r.ReadNullableString();
            TruCode = r.ReadNullableString();
            OkvedId = r.ReadNullableInt();
            OkvedCode = r.ReadNullableString();
            OkvedName = r.ReadNullableString();
            EnumOkeuId = r.ReadNullableInt();
            EnumOkeuName = r.ReadNullableString();
            RecipientId = r.ReadNullableInt();
            RecipientName = r.ReadNullableString();
            GroupId = r.ReadNullableInt();
            DrugPurchase = r.ReadBoolean();
            HasNumericAmount = r.ReadBoolean();
            MedicalProduct = r.ReadBoolean();
            ProductCompetitionGroup = r.ReadBoolean();
            CountMedicalProductChild = r.ReadInt32();
            // Properties arrive as a count followed by each property read directly from the
            // stream. The list is replaced, not appended to.
            int count = r.ReadInt32();
            Properties = new List<PositionProperty>();
            for (int i = 0; i < count; i++)
                Properties.Add(new PositionProperty(stream));
            // The substantiation fields follow the properties, starting with Sum.
            Sum = r.ReadDecimal();
            MnnId = r.ReadNullableInt();
            MnnName = r.ReadNullableString();
            HasJnvlp = r.ReadBoolean();
            JnvlpName = r.ReadNullableString();
            MedicamentalFormName = r.ReadNullableString();
            DosageGrlsValue = r.ReadNullableString();
            JnvlpWholesalePrice = r.ReadNullableDecimal();
            JnvlpRetailPrice = r.ReadNullableDecimal();
            JnvlpRequestProperties = r.ReadNullableString();
            HasMedicalDevice = r.ReadBoolean();
            MedicalDevicePrice = r.ReadNullableDecimal();
            MedicalDeviceDisplayName = r.ReadNullableString();
            SubPrice = r.ReadNullableDecimal();
            SubstantiationName = r.ReadNullableString();
            MainSubstantiationName = r.ReadNullableString();
            ReferencePriceId = r.ReadNullableInt();
            ReferencePrice = r.ReadNullableDecimal();
        }

        /// <summary>
        /// Writes the base row state first, then the fields in the same order Read expects.
        /// </summary>
        public override void Write(Stream stream)
        {
            base.Write(stream);
            BinaryWriter w = _writer;
            w.Write(Id);
            w.Write(ParentId);
            w.Write(Number);
            w.WriteNullable(Name);
            w.WriteNullable(Quantity);
            w.WriteNullable(Price);
            w.WriteNullable(OkpdId);
            w.WriteNullable(OkpdCode);
            w.WriteNullable(OkpdName);
            w.WriteNullable(TruCode);
            w.WriteNullable(OkvedId);
            w.WriteNullable(OkvedCode);
            w.WriteNullable(OkvedName);
            w.WriteNullable(EnumOkeuId);
            w.WriteNullable(EnumOkeuName);
            w.WriteNullable(RecipientId);
            w.WriteNullable(RecipientName);
            w.WriteNullable(GroupId);
            w.Write(DrugPurchase);
            w.Write(HasNumericAmount);
            w.Write(MedicalProduct);
            w.Write(ProductCompetitionGroup);
            w.Write(CountMedicalProductChild);
            // The count covers every property, deleted ones included, and all of them are written.
            w.Write(Properties.Count);
            foreach (PositionProperty property in Properties)
                property.Write(stream);
            w.Write(Sum);
            w.WriteNullable(MnnId);
            w.WriteNullable(MnnName);
            w.Write(HasJnvlp);
            w.WriteNullable(JnvlpName);
            w.WriteNullable(MedicamentalFormName);
            w.WriteNullable(DosageGrlsValue);
            w.WriteNullable(JnvlpWholesalePrice);
            w.WriteNullable(JnvlpRetailPrice);
            w.WriteNullable(JnvlpRequestProperties);
            w.Write(HasMedicalDevice);
            w.WriteNullable(MedicalDevicePrice);
            w.WriteNullable(MedicalDeviceDisplayName);
            w.WriteNullable(SubPrice);
            w.WriteNullable(SubstantiationName);
            w.WriteNullable(MainSubstantiationName);
            w.WriteNullable(ReferencePriceId);
            w.WriteNullable(ReferencePrice);
        }
    }
}

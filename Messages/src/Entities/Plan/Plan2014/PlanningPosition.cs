/*
 * Extends the 1C plan position with drug, TRU characteristic, medical device, joint purchase and
 * reference price data, all kept in one binary layout. Read and Write handle the base layout first
 * and then append this class's fields in a fixed order, so the two methods must change together.
 * GetCopy makes deep copies by round-tripping through that layout. ApplyChanges and IsChanged walk
 * the nested medications, characteristics and change reason info along with the base row.
 * InternalCache takes a snapshot of price, quantity and the yearly splits so they can be put back
 * later.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velvotra.Common;
using Velvotra.Messages.Entities.Integration1с;

namespace Velvotra.Messages.Entities.Plan.Plan2014
{
    /// <summary>
    /// Позиция плана-графика. Поля и поведение — те же, что у PlanningPosition1c (её копии для обмена с 1С);
    /// сверх того — число обоснований цены, лекарственные препараты, характеристики ТРУ, медицинское изделие,
    /// референтная цена и сведения для обоснования цены (ISubstantiationPosition). Цена и количество видны как
    /// decimal? (как в ISubstantiationPosition), хранятся в PlanningPosition1c.
    /// В потоке после полей PlanningPosition1c: число обоснований, затем поля этого класса в порядке Write.
    /// </summary>
    public class PlanningPosition : PlanningPosition1c, ISerializableListItem, ISubstantiationPosition, IPlanPositionDrug
    {
        public int SubstantiationCount { get; set; }

        /// <summary>
        /// Hides the base Price. Assigning null stores 0, so reading it back afterwards gives 0,
        /// not null. Code holding a PlanningPosition1c reference bypasses this and uses the base
        /// property directly.
        /// </summary>
        public new decimal? Price
        {
            get => base.Price;
            set => base.Price = value ?? 0m;
        }

        /// <summary>
        /// Works like Price: a null assignment is stored as 0 in the base Quantity.
        /// </summary>
        public new decimal? Quantity
        {
            get => base.Quantity;
            set => base.Quantity = value ?? 0m;
        }

        /// <summary>
        /// Read-only alias of the base Summ for ISubstantiationPosition callers.
        /// </summary>
        public decimal Sum => Summ;

        /// <summary>
        /// True when the base row or any nested medication, characteristic or the change reason
        /// info is changed. Deleted nested items still count for as long as they stay in the lists,
        /// which lasts until ApplyChanges removes them.
        /// </summary>
        public new bool IsChanged => base.IsChanged || Medications.Any(p => p.IsChanged)
                                     || Characteristics.Any(p => p.IsChanged) || DrugChangeReasonInfo.IsChanged;

        #region Лекарственные препараты

        public bool DrugPurchase { get; set; }

        public bool? IsJnvlp { get; set; }

        /// <summary>
        /// A null IsJnvlp counts as false.
        /// </summary>
        public bool HasJnvlp => IsJnvlp == true;

        public bool MustSpecifyDrugPackage { get; set; }

        public string SpecifyDrugPackageReason { get; set; }

        public bool IsManualMnn { get; set; }

        public string MnnDrugCode { get; set; }

        public decimal? PackagePrice { get; set; }

        public string DosageGrlsValue { get; set; }

        public string MedicamentalFormName { get; set; }

        public decimal? JnvlpWholesalePrice { get; set; }

        public decimal? JnvlpRetailPrice { get; set; }

        public string JnvlpRequestProperties { get; set; }

        public List<PlanPositionDrug> Medications { get; set; } = new List<PlanPositionDrug>();

        public PlanPositionDrugChangeReasonInfo DrugChangeReasonInfo { get; set; } = new PlanPositionDrugChangeReasonInfo();

        /// <summary>
        /// Only medications that are not deleted count. HasBaseMedication additionally requires
        /// BasicUnit.
        /// </summary>
        public bool HasMedication => Medications.Any(p => !p.IsDeleted);

        public bool HasBaseMedication => Medications.Any(p => !p.IsDeleted && p.BasicUnit);

        /// <summary>
        /// Сбросить сведения о причине изменения (новые, без причины)
        /// </summary>
        public void ClearDrugChangeReasonInfo()
        {
            DrugChangeReasonInfo = new PlanPositionDrugChangeReasonInfo();
        }

        #endregion

        #region ТРУ и медицинское изделие

        public int? TruId { get; set; }

        public string TruCode { get; set; }

        public string AddCharacteristicInfoReason { get; set; }

        public List<TruCharacteristic> Characteristics { get; set; } = new List<TruCharacteristic>();

        public bool HasDeletedCharacteristic { get; set; }

        public MedicalDevice MedicalDevice { get; set; } = new MedicalDevice();

        /// <summary>
        /// A null MedicalDevice, or one that is not IsReal, gives false. In that case
        /// MedicalDevicePrice is null.
        /// </summary>
        public bool HasMedicalDevice => MedicalDevice?.IsReal == true;

        public decimal? MedicalDevicePrice => HasMedicalDevice ? MedicalDevice.TakingAllFactorPrice : (decimal?)null;

        /// <summary>
        /// Returns an empty string, not null, when there is no device object.
        /// </summary>
        public string MedicalDeviceDisplayName => MedicalDevice?.DisplayName ?? string.Empty;

        #endregion

        #region Позиция шаблона и совместной закупки

        public int? CoopTemplatePosId { get; set; }

        public int? CoopCompPosId { get; set; }

        public decimal? Multiplicity { get; set; }

        /// <summary>
        /// Код ОКПД не входит в перечень кодов закупок (не пишется в поток)
        /// </summary>
        public bool IsNotPurchaseOkpd { get; set; }

        #endregion

        #region Обоснование цены и референтная цена

        public decimal? SubPrice { get; set; }

        public string SubstantiationName { get; set; }

        public string MainSubstantiationName { get; set; }

        public int? ReferencePriceId { get; set; }

        public decimal? ReferencePrice { get; set; }

        /// <summary>
        /// Установить референтную цену по интервалу (null — сбросить)
        /// </summary>
        public void FillReferencePriceInterval(ReferencePriceInterval interval)
        {
            // A null interval clears both the Id and the price together.
            ReferencePriceId = interval?.Id;
            ReferencePrice = interval?.Price;
        }

        public void SetPrice(decimal price)
        {
            ChangePrice(price);
        }

        #endregion

        #region Кэш цены, количества и разбивки по годам

        /// <summary>
        /// Holds 15 decimals from the last save. Indexes 0 to 2 are price, quantity and sum. Then
        /// come quantity, price and sum triples for the current year, the first year, the second
        /// year and later years. Null when nothing is saved.
        /// </summary>
        private decimal[] _cache;

        /// <summary>
        /// Сохранить (fillFromCache = false) или восстановить (true, если сохранено) цену, количество, сумму
        /// и разбивку по годам на время смены вида закупки. Данные строки плана для этого не нужны.
        /// </summary>
        public void InternalCache(bool fillFromCache, SimplePlanPosData data)
        {
            // Saving overwrites any earlier snapshot, so after two saves in a row only the second
            // one is kept.
            if (!fillFromCache)
            {
                _cache = new[]
                {
                    base.Price, base.Quantity, Summ,
                    CurrentYearQuantity, CurrentYearPrice, CurrentYearSum,
                    FirstYearQuantity, FirstYearPrice, FirstYearSum,
                    SecondYearQuantity, SecondYearPrice, SecondYearSum,
                    NextYearsQuantity, NextYearsPrice, NextYearsSum
                };
                return;
            }
            // Restoring with nothing saved leaves the position unchanged. This includes a second
            // restore after one has already run.
            if (_cache == null)
                return;
            base.Price = _cache[0];
            base.Quantity = _cache[1];
            Summ = _cache[2];
            // Each triple is passed in the order it was stored: quantity, price, sum.
            SetCurrentYear(_cache[3], _cache[4], _cache[5]);
            SetFirstYear(_cache[6], _cache[7], _cache[8]);
            SetSecondYear(_cache[9], _cache[10], _cache[11]);
            SetNextYears(_cache[12], _cache[13], _cache[14]);
            // Clearing the snapshot makes it single-use.
            _cache = null;
        }

        #endregion

        public PlanningPosition()
        {
        }

        public PlanningPosition(int id, int planPosId, int? PBSId, decimal sum) : base(id, planPosId, PBSId, sum)
        {
        }

        public PlanningPosition(Stream stream)
        {
            // Calls this class's Read, which reads the base fields first.
            Read(stream);
        }

        /// <summary>
        /// Копия позиции; copyId — копия получает новый Id (newId) и становится новой вместе с вложенными
        /// </summary>
        public PlanningPosition GetCopy(bool copyId, int newId)
        {
            // Deep copy by a round trip through Write and Read. Nested lists come back as new
            // objects. Members that are never written, such as IsNotPurchaseOkpd and the price
            // cache, come back as their defaults.
            var stream = new MemoryStream();
            Write(stream);
            stream.Position = 0;
            var copy = new PlanningPosition(stream);
            if (copyId)
            {
                // Both Id and RootId take newId. Without copyId they keep the values read back
                // from the stream.
                copy.Id = newId;
                copy.RootId = newId;
                copy.New();
                // Medications are rebuilt from the original's list, replacing the ones just
                // deserialized. Characteristics and the change reason info are kept from the round
                // trip and only marked as added.
                copy.Medications = Medications.Select(p => p.GetCopy(true, newId)).ToList();
                copy.Characteristics.ForEach(p => p.SetAddedState());
                copy.DrugChangeReasonInfo.SetAddedState();
            }
            return copy;
        }

        /// <summary>
        /// Копия для редактирования (с тем же Id)
        /// </summary>
        public PlanningPosition CreateEditingCopy()
        {
            // Because copyId is false, Id, RootId and all row states survive the round trip
            // unchanged.
            return GetCopy(false, Id);
        }

        /// <summary>
        /// Must read exactly the fields Write emits, in the same order and with the same presence
        /// flags; any mismatch shifts every later field. Medications and characteristics each
        /// arrive as a count followed by that many items.
        /// </summary>
        public new void Read(Stream stream)
        {
            base.Read(stream);
            var reader = new BinaryReader(stream);
            SubstantiationCount = reader.ReadInt32();
            DrugPurchase = reader.ReadBoolean();
            IsJnvlp = reader.ReadNullableBoolean();
            MustSpecifyDrugPackage = reader.ReadBoolean();
            SpecifyDrugPackageReason = reader.ReadNullableString();
            IsManualMnn = reader.ReadBoolean();
            MnnDrugCode = reader.ReadNullableString();
            PackagePrice = reader.ReadNullableDecimal();
            DosageGrlsValue = reader.ReadNullableString();
            MedicamentalFormName = reader.ReadNullableString();
            JnvlpWholesalePrice = reader.ReadNullableDecimal();
            JnvlpRetailPrice = reader.ReadNullableDecimal();
            JnvlpRequestProperties = reader.ReadNullableString();
            TruId = reader.ReadNullableInt();
            TruCode = reader.ReadNullableString();
            AddCharacteristicInfoReason = reader.ReadNullableString();
            HasDeletedCharacteristic = reader.ReadBoolean();
            CoopTemplatePosId = reader.ReadNullableInt();
            CoopCompPosId = reader.ReadNullableInt();
            Multiplicity = reader.ReadNullableDecimal();
            ReferencePriceId = reader.ReadNullableInt();
            ReferencePrice = reader.ReadNullableDecimal();
            MedicalDevice = new MedicalDevice(reader);
            DrugChangeReasonInfo = new PlanPositionDrugChangeReasonInfo(reader);
            // The lists are recreated, so any items held before are discarded, not merged.
            int count = reader.ReadInt32();
            Medications = new List<PlanPositionDrug>();
            for (int i = 0; i < count; i++)
                Medications.Add(new PlanPositionDrug(reader));
            count = reader.ReadInt32();
            Characteristics = new List<TruCharacteristic>();
            for (int i = 0; i < count; i++)
            {
                var characteristic = new TruCharacteristic();
                characteristic.Read(reader);
                Characteristics.Add(characteristic);
            }
        }

        /// <summary>
        /// Returns a fresh position built from the stream; this instance is not changed.
        /// </summary>
        public new ISerializableListItem OutRead(Stream stream)
        {
            return new PlanningPosition(stream);
        }

        /// <summary>
        /// Base fields go first, then SubstantiationCount, then this class's fields.
        /// IsNotPurchaseOkpd and the cache are never written.
        /// </summary>
        public new void Write(Stream stream)
        {
            base.Write(stream);
            var writer = new BinaryWriter(stream);
            writer.Write(SubstantiationCount);
            writer.Write(DrugPurchase);
            writer.WriteNullable(IsJnvlp);
            writer.Write(MustSpecifyDrugPackage);
            writer.WriteNullable(SpecifyDrugPackageReason);
            writer.Write(IsManualMnn);
            writer.WriteNullable(MnnDrugCode);
            writer.WriteNullable(PackagePrice);
            writer.WriteNullable(DosageGrlsValue);
            writer.WriteNullable(MedicamentalFormName);
            writer.WriteNullable(JnvlpWholesalePrice);
            writer.WriteNullable(JnvlpRetailPrice);
            writer.WriteNullable(JnvlpRequestProperties);
            writer.WriteNullable(TruId);
            writer.WriteNullable(TruCode);
            writer.WriteNullable(AddCharacteristicInfoReason);
            writer.Write(HasDeletedCharacteristic);
            writer.WriteNullable(CoopTemplatePosId);
            writer.WriteNullable(CoopCompPosId);
            writer.WriteNullable(Multiplicity);
            writer.WriteNullable(ReferencePriceId);
            writer.WriteNullable(ReferencePrice);
            // MedicalDevice and DrugChangeReasonInfo use this same writer and are written before
            // the two counted lists.
            MedicalDevice.Write(writer);
            DrugChangeReasonInfo.Write(writer);
            writer.Write(Medications.Count);
            foreach (var medication in Medications)
                medication.Write(writer);
            writer.Write(Characteristics.Count);
            foreach (var characteristic in Characteristics)
                characteristic.Write(writer);
        }

        /// <summary>
        /// Принять изменения позиции и вложенных данных
        /// </summary>
        public new void ApplyChanges()
        {
            // Base changes are accepted first. Then deleted medications and characteristics are
            // removed from the lists and the remaining ones accept their own changes, so nothing
            // deleted stays nested afterwards.
            base.ApplyChanges();
            Medications.RemoveAll(p => p.IsDeleted);
            Medications.ForEach(p => p.ApplyChanges());
            Characteristics.RemoveAll(p => p.IsDeleted);
            Characteristics.ForEach(p => p.ApplyChanges());
            DrugChangeReasonInfo.ApplyChanges();
        }
    }
}

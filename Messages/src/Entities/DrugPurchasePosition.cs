/*
 * Keeps the data of one purchase line (catalog ids and names, dosage, packaging counts, quantity,
 * price and a classifier item) as a change-tracked record: each tracked setter hands its old and
 * new value to SetState from BaseDataClass before storing. Read and Write move the backing fields
 * to and from a binary stream in one fixed order, and they restore or save both row states.
 * Derived members work on top of the stored data. The packaging total falls back to the product of
 * its two parts, and the quantity multiplier is kept as the reciprocal of the displayed value.
 * Editing follows a copy-then-commit pattern: GetCopy yields a working instance, and CommitChanges
 * pushes its values back or deletes this record when given null.
 */
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Linq;

using Velvotra.Common;
using Velvotra.Messages.Catalog;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Позиция закупки лекарственных средств
    /// </summary>
    public class DrugPurchasePosition : BaseDataClass
    {
        #region Поля

        /// <summary>
        /// The property setters change these fields and report each change through SetState. Read
        /// and Write access most of them directly, so those loads and saves skip SetState.
        /// </summary>
        private bool _basicUnit;
        /// <summary>
        /// Идентификатор МНН из справочника
        /// </summary>
        private int? _mnnId;

        /// <summary>
        /// Название МНН
        /// </summary>
        private string _mnnName;
        /// <summary>
        /// Идентификатор торгового наименования из справочника
        /// </summary>
        private int? _mnnTradeNameId;

        /// <summary>
        /// Торговое наименование позиции закупки
        /// </summary>
        private string _tradeName;
        /// <summary>
        /// Наименование лекарственной формы
        /// </summary>
        private string _medicamentalFormName;

        /// <summary>
        /// Значение дополнительной характеристики ЛП
        /// </summary>
        private string _dosageGrlsValue;
        /// <summary>
        /// Единица измерения количества ЛП в розничной упаковке
        /// </summary>
        private string _dosageUserName;
        /// <summary>
        /// Вторичная упаковка. Количество ЛП в канцелярской упаковке
        /// </summary>
        private decimal? _primaryPackagingQuantity;        
        /// <summary>
        /// Вторичная упаковка. Количество канцелярских упаковок
        /// </summary>
        private int? _packagingQuantity;
        /// <summary>
        /// Количество ЛП в торговой упаковке в лекарственной форме
        /// </summary>
        private decimal? _packagingSummaryQuantity;
        /// <summary>
        /// Идентификатор единицы измерения в ОКЕИ
        /// </summary>
        private int? _enumOkeuId;
        /// <summary>
        /// ID вида дозы из справочника
        /// </summary>
        private int? _dosageEnumId;
        /// <summary>
        /// Множитель количества
        /// </summary>
        private decimal? _quantityMultiplier;
        /// <summary>
        /// Идентификатор основания для внеплановой закупки
        /// </summary>
        private int? _changeReasonInfoId;
        /// <summary>
        /// Идентификатор основания для внеплановой закупки
        /// </summary>
        private int? _tradeNameChangeReasonInfoId;

        private decimal? _quantity;
        private decimal? _price;
        private string _combinationCode;
        private int? _groupElementId;

        #endregion
        #region Свойства данных

        /// <summary>
        /// Уникальный идентификатор записи
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Родительский идентификатор. Идентификатор записи плана закупок для строки плана закупок и торгового 
        /// объекта для запросов потребности и предложения
        /// </summary>
        public int ParentId { get; set; }

        /// <summary>
        /// Базовая закупка
        /// </summary>
        public bool BasicUnit
        {
            get => _basicUnit;
            // Every tracked property uses this pattern. SetState receives the old and the new
            // value before the field is overwritten, so the call must stay ahead of the
            // assignment.
            set { this.SetState(_basicUnit, value); _basicUnit = value; }
        }

        /// <summary>
        /// Идентификатор МНН из справочника
        /// </summary>
        public int? MnnId
        {
            get => _mnnId;
            set { this.SetState(_mnnId, value); _mnnId = value; }
        }
        /// <summary>
        /// A position without a catalog MNN id counts as manually entered. After grouping, or after
        /// the copy constructor with mustSpecifyDrugPackage false, MnnTradeNameId is null, so
        /// IsManualTrade is true.
        /// </summary>
        public bool IsManualMnn => MnnId == null;
        public bool IsManualTrade => MnnTradeNameId == null;

        /// <summary>
        /// Название МНН
        /// </summary>
        public string MnnName
        {
            get => _mnnName;
            set { this.SetState(_mnnName, value); _mnnName = value; }
        }

        /// <summary>
        /// Идентификатор торгового наименования из справочника
        /// </summary>
        public int? MnnTradeNameId
        {
            get => _mnnTradeNameId;
            set { this.SetState(_mnnTradeNameId, value); _mnnTradeNameId = value; }
        }

        /// <summary>
        /// Торговое наименование позиции закупки
        /// </summary>
        public string TradeName
        {
            get => _tradeName;
            set { this.SetState(_tradeName, value); _tradeName = value; }
        }

        /// <summary>
        /// Наименование лекарственной формы
        /// </summary>
        public string MedicamentalFormName
        {
            get => _medicamentalFormName;
            set { this.SetState(_medicamentalFormName, value); _medicamentalFormName = value; }
        }

        /// <summary>
        /// Значение дополнительной характеристики ЛП
        /// </summary>
        public string DosageGrlsValue
        {
            get => _dosageGrlsValue;
            set { this.SetState(_dosageGrlsValue, value); _dosageGrlsValue = value; }
        }
        /// <summary>
        /// Единица измерения количества ЛП в розничной упаковке
        /// </summary>
        public string DosageUserName
        {
            get => _dosageUserName;
            set { this.SetState(_dosageUserName, value); _dosageUserName = value; }
        }

        /// <summary>
        /// Множитель количества
        /// </summary>
        public decimal? QuantityMultiplier
        {
            get => _quantityMultiplier;
            set { this.SetState(_quantityMultiplier, value); _quantityMultiplier = value; }
        }

        /// <summary>
        /// Вторичная упаковка. Количество ЛП в канцелярской упаковке
        /// </summary>
        public decimal? PrimaryPackagingQuantity
        {
            get => _primaryPackagingQuantity;
            set { this.SetState(_primaryPackagingQuantity, value); _primaryPackagingQuantity = value; }
        }

        /// <summary>
        /// Вторичная упаковка. Количество канцелярских упаковок
        /// </summary>
        public int? PackagingQuantity
        {
            get => _packagingQuantity;
            set { this.SetState(_packagingQuantity, value); _packagingQuantity = value; }
        }

        /// <summary>
        /// Gives "(!) " only when Parameters.Is.UseCatalogMNNPackaging2Quantity and
        /// Parameters.Is.EditCatalogMNNPackaging1Quantity are both true and the total differs from
        /// the auto-sum. The getter falls back to the auto-sum, so only an explicitly stored total
        /// can differ. Parts 10 and 3 give 30, so a stored 25 warns and no stored value does not. A
        /// stored 25 with a missing part also warns, because null differs from 25.
        /// </summary>
        public string PackagingSummaryQuantityOnlyCheckWarning =>
        Parameters.Is.UseCatalogMNNPackaging2Quantity && Parameters.Is.EditCatalogMNNPackaging1Quantity && PackagingSummaryQuantity_AutoSum != PackagingSummaryQuantity ? "(!) " : null;
        /// <summary>
        /// Concatenating a null marker adds nothing, so the column shows "25.0000" or "(!)
        /// 25.0000". A null total yields only the marker or an empty string. The digits use the
        /// current culture's decimal separator.
        /// </summary>
        public string PackagingSummaryQuantityColumnWithCheckWarning =>
        PackagingSummaryQuantityOnlyCheckWarning + (PackagingSummaryQuantity?.ToString("0.0000"));
        /// <summary>
        /// Null unless both parts are present. Otherwise the int? count is promoted to decimal and
        /// multiplied, e.g. 2.5 per package × 4 packages = 10.
        /// </summary>
        public decimal? PackagingSummaryQuantity_AutoSum =>
        PrimaryPackagingQuantity == null || PackagingQuantity == null ? (decimal?)null : PrimaryPackagingQuantity * PackagingQuantity;

        /// <summary>
        /// Количество ЛП в торговой упаковке в лекарственной форме
        /// </summary>
        public decimal? PackagingSummaryQuantity
        {
            // The fallback is computed on each get. The setter, Write and Read touch only the
            // stored field, so an auto-sum is never persisted, and storing null brings back the
            // automatic value.
            get => _packagingSummaryQuantity ?? PackagingSummaryQuantity_AutoSum;
            set { this.SetState(_packagingSummaryQuantity, value); _packagingSummaryQuantity = value; }
        }

        /// <summary>
        /// Идентификатор единицы измерения в ОКЕИ
        /// </summary>
        public int? EnumOkeuId
        {
            get => _enumOkeuId;
            set { this.SetState(_enumOkeuId, value); _enumOkeuId = value; }
        }

        /// <summary>
        /// Обозначение единицы измерения в ОКЕИ
        /// </summary>
        public string EnumOkeuName { get; set; }

        /// <summary>
        /// ID вида дозы из справочника
        /// </summary>
        public int? DosageEnumId
        {
            get => _dosageEnumId;
            // Clearing the id also sets DosageEnumName to an empty string without SetState, since
            // the name is a plain property. Copying code must assign the id first and the name
            // second, or a null id would wipe the copied name.
            set { this.SetState(_dosageEnumId, value); _dosageEnumId = value; if (_dosageEnumId == null) DosageEnumName = string.Empty; }
        }

        /// <summary>
        /// Наименование вида дозы
        /// </summary>
        public string DosageEnumName { get; set; }

        /// <summary>
        /// Код ЛП в справочник МНН
        /// </summary>
        public string MnnDrugCode { get; set; }

        /// <summary>
        /// Количество закупаемого ЛП, однородных товаров
        /// </summary>
        public decimal? Quantity
        {
            get => _quantity;
            set { this.SetState(_quantity, value); _quantity = value; }
        }

        /// <summary>
        /// Максимальная цена за единицу закупаемого ЛП, однородных товаров, рассчитанная в соответствии 
        /// с Методикой обоснования начальной (максимальной) цены единицы медицинского изделия при проведении 
        /// торгов в электронной форме, утвержденной приказом Минздравсоцразвития России от 1 марта 2012 г. N 168
        /// </summary>
        public decimal? Price
        {
            get => _price;
            set { this.SetState(_price, value); _price = value; }
        }

        /// <summary>
        /// Ссылка на данные об ОКПД2
        /// </summary>
        public CatalogItem Okpd { get; set; }

        /// <summary>
        /// Идентификатор ОКПД
        /// </summary>
        public int? OkpdId { get => Okpd?.Id < 0 ? null : Okpd?.Id; set { if (Okpd == null) Okpd = new CatalogItem(); Okpd.Id = value ?? -1; } }

        /// <summary>
        /// Код ОКПД
        /// </summary>
        public string OkpdCode => Okpd?.Code;

        /// <summary>
        /// Название ОКПД
        /// </summary>
        public string OkpdName => Okpd?.Name;
        /// <summary>
        /// Идентификатор основания для внеплановой закупки
        /// </summary>
        public int? ChangeReasonInfoId
        {
            get => _changeReasonInfoId;
            set { this.SetState(_changeReasonInfoId, value); _changeReasonInfoId = value; }
        }
        /// <summary>
        /// Идентификатор основания для внеплановой закупки
        /// </summary>
        public int? TradeNameChangeReasonInfoId
        {
            get => _tradeNameChangeReasonInfoId;
            set { this.SetState(_tradeNameChangeReasonInfoId, value); _tradeNameChangeReasonInfoId = value; }
        }

        /// <summary>
        /// Идентификатор элемента группы ТРУ
        /// </summary>
        public int? GroupElementId
        {
            get => _groupElementId;
            set { this.SetState(_groupElementId, value); _groupElementId = value; }
        }

        /// <summary>
        /// Код состава
        /// </summary>
        public string CombinationCode
        {
            get => _combinationCode;
            set { this.SetState(_combinationCode, value); _combinationCode = value; }
        }

        /// <summary>
        /// Это объединенная позиция
        /// </summary>
        public bool IsCombination => !string.IsNullOrEmpty(CombinationCode);

        /// <summary>
        /// Это объединенная позиция для ГРЛС
        /// </summary>
        public bool IsGrlsCombination => IsCombination && GroupElementId != null;

        #endregion

        #region Конструкторы и методы

        public DrugPurchasePosition(Stream stream)
        {
            // Delegates to the sealed Read override, which wraps the stream in a BinaryReader kept
            // in _reader.
            Read(stream);
        }

        public DrugPurchasePosition(BinaryReader br)
        {
            // The reader must be positioned at the start of a record produced by
            // Write(BinaryWriter).
            Read(br);
        }

        /// <summary>
        /// Создаёт новый экземпляр DrugPurchasePosition
        /// </summary>
        public DrugPurchasePosition()
        {

        }
        
        /// <summary>
        /// Копирование
        /// </summary>
        /// <param name="item"></param>
        /// <param name="mustSpecifyDrugPackage"></param>
        public DrugPurchasePosition(CommonDrugPurchasePosition item, bool mustSpecifyDrugPackage)
        {
            // Catalog-level fields are always copied. The trade name, its catalog id and the three
            // packaging quantities are copied only when mustSpecifyDrugPackage is true and are
            // otherwise set to null. Quantity, Price, QuantityMultiplier, the change reasons,
            // GroupElementId and CombinationCode are not taken from item, and Id and ParentId stay
            // 0.
            MnnTradeNameId = mustSpecifyDrugPackage ? item.MnnTradeNameId : null;
            MnnId = item.MnnId;
            DosageGrlsValue = item.DosageGrlsValue;
            DosageUserName = item.DosageUserName;
            EnumOkeuId = item.EnumOkeuId;
            EnumOkeuName = item.EnumOkeuName;
            MedicamentalFormName = item.MedicamentalFormName;
            MnnName = item.MnnName;
            TradeName = mustSpecifyDrugPackage ? item.TradeName : null;
            
            PackagingQuantity = mustSpecifyDrugPackage ? item.PackagingQuantity : null;
            PrimaryPackagingQuantity = mustSpecifyDrugPackage ? item.PrimaryPackagingQuantity : null; 

            // With false, both parts and the total are null, so the auto-sum fallback also yields
            // null.
            PackagingSummaryQuantity = mustSpecifyDrugPackage ? item.PackagingSummaryQuantity : null;

            // The item reference is shared with item, not duplicated, so a later OkpdId assignment
            // on either position changes the Okpd seen by both.
            Okpd = item.Okpd;
            
            // Id before name, for the reason given at the DosageEnumId setter.
            DosageEnumId = item.DosageEnumId;
            DosageEnumName = item.DosageEnumName;
            MnnDrugCode = item.MnnDrugCode;
            // Set last, so the copy is an Added row whatever the setters above reported through
            // SetState.
            RowState = DataRowState.Added;
        }

        public override void Write(Stream stream)
        {
            // The writer is kept in _writer and not disposed, so the caller's stream stays open.
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        public override void Write(BinaryWriter writer)
        {
            // Read consumes exactly these values in exactly this order. Any field added, removed
            // or moved here must change identically there. The row states go first as ints, then
            // Id and ParentId.
            writer.Write((int)_rowState);
            writer.Write((int)_previousRowState);
            writer.Write(Id);

            writer.Write(ParentId);

            writer.Write(_basicUnit);

            // A nullable value is written as a bool presence flag, followed by the value only when
            // present. Read checks the same flag before reading the value.
            writer.Write(_mnnId.HasValue);
            if (_mnnId.HasValue)
            writer.Write(_mnnId.Value);

            // Null strings are written as empty strings, so after a round trip they come back as
            // "".
            writer.Write(_mnnName ?? string.Empty);

            writer.Write(_mnnTradeNameId.HasValue);
            if (_mnnTradeNameId.HasValue)
            writer.Write(_mnnTradeNameId.Value);

            writer.Write(_tradeName ?? string.Empty);
            writer.Write(_medicamentalFormName ?? string.Empty);
            writer.Write(_dosageGrlsValue ?? string.Empty);

            writer.Write(_primaryPackagingQuantity.HasValue);
            if (_primaryPackagingQuantity.HasValue)
            writer.Write(_primaryPackagingQuantity.Value);

            writer.Write(_packagingQuantity.HasValue);
            if (_packagingQuantity.HasValue)
            writer.Write(_packagingQuantity.Value);

            // The stored field is written, not the property, so a total that exists only as the
            // auto-sum is not saved. WriteNullable must stay paired with ReadNullableDecimal.
            writer.WriteNullable(_packagingSummaryQuantity);

            writer.Write(_enumOkeuId.HasValue);
            if (_enumOkeuId.HasValue)
            writer.Write(_enumOkeuId.Value);

            writer.Write(EnumOkeuName ?? string.Empty);

            writer.Write(_dosageEnumId.HasValue);
            if (_dosageEnumId.HasValue)
            writer.Write(_dosageEnumId.Value);

            // The internal reciprocal form is saved, not the displayed value.
            writer.Write(_quantityMultiplier.HasValue);
            if (_quantityMultiplier.HasValue)
            writer.Write(_quantityMultiplier.Value);

            // Unlike the neighbouring strings, this one uses WriteNullable (matched by
            // ReadNullableString) instead of empty-string substitution.
            writer.WriteNullable(_dosageUserName);
            writer.Write(DosageEnumName ?? string.Empty);
            writer.Write(MnnDrugCode ?? string.Empty);

            // From here the public properties are used; their getters return the backing fields
            // unchanged.
            writer.Write(Quantity.HasValue);
            if (Quantity.HasValue)
            writer.Write(Quantity.Value);

            writer.Write(Price.HasValue);
            if (Price.HasValue)
            writer.Write(Price.Value);

            // The flag precedes the item's own serialized data, which the
            // CatalogItem(BinaryReader) constructor reads back.
            writer.Write(Okpd != null);
            Okpd?.Write(writer);

            writer.Write(ChangeReasonInfoId.HasValue);
            if (ChangeReasonInfoId.HasValue)
            writer.Write(ChangeReasonInfoId.Value);

            writer.Write(TradeNameChangeReasonInfoId.HasValue);
            if (TradeNameChangeReasonInfoId.HasValue)
            writer.Write(TradeNameChangeReasonInfoId.Value);

            writer.Write(GroupElementId.HasValue);
            if (GroupElementId.HasValue)
            writer.Write(GroupElementId.Value);

            // CombinationCode is the last value. A null code is saved as "", which still leaves
            // IsCombination false after reading.
            writer.Write(CombinationCode ?? string.Empty);
        }

        public sealed override void Read(Stream stream)
        {
            // As on the write side, the reader is kept in _reader and the stream is not closed.
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        public sealed override void Read(BinaryReader reader)
        {
            // Both states are held in locals and assigned at the end, because the setters used
            // below (Quantity, Price, the change reasons, GroupElementId, CombinationCode) call
            // SetState. The final assignments replace whatever those calls did to the row state.
            var rowState = (DataRowState)reader.ReadInt32();
            var previousRowState = (DataRowState)reader.ReadInt32();
            Id = reader.ReadInt32();

            ParentId = reader.ReadInt32();

            _basicUnit = reader.ReadBoolean();

            // When a flag is false the field is not touched. It is null only because a new
            // instance starts that way, so Read on an already filled object keeps old values for
            // absent fields.
            if (reader.ReadBoolean())
            _mnnId = reader.ReadInt32();

            _mnnName = reader.ReadString();

            if (reader.ReadBoolean())
            _mnnTradeNameId = reader.ReadInt32();

            _tradeName = reader.ReadString();
            _medicamentalFormName = reader.ReadString();
            _dosageGrlsValue = reader.ReadString();

            if (reader.ReadBoolean())
            _primaryPackagingQuantity = reader.ReadDecimal();

            if (reader.ReadBoolean())
            _packagingQuantity = reader.ReadInt32();

            // Must mirror WriteNullable on the write side.
            _packagingSummaryQuantity = reader.ReadNullableDecimal();

            if (reader.ReadBoolean())
            _enumOkeuId = reader.ReadInt32();

            EnumOkeuName = reader.ReadString();

            if (reader.ReadBoolean())
            _dosageEnumId = reader.ReadInt32();

            if (reader.ReadBoolean())
            _quantityMultiplier = reader.ReadDecimal();

            _dosageUserName = reader.ReadNullableString();
            DosageEnumName = reader.ReadString();
            MnnDrugCode = reader.ReadString();

            if (reader.ReadBoolean())
            Quantity = reader.ReadDecimal();

            if (reader.ReadBoolean())
            Price = reader.ReadDecimal();

            // A fresh CatalogItem is built from the stream. When the flag is false, Okpd keeps its
            // previous reference.
            if (reader.ReadBoolean())
            Okpd = new CatalogItem(reader);

            if (reader.ReadBoolean())
            ChangeReasonInfoId = reader.ReadInt32();

            if (reader.ReadBoolean())
            TradeNameChangeReasonInfoId = reader.ReadInt32();

            if (reader.ReadBoolean())
            GroupElementId = reader.ReadInt32();

            CombinationCode = reader.ReadString();

            // Assigned last, as explained at the start of this method.
            _rowState = rowState;
            _previousRowState = previousRowState;
        }

        

        public void SaveState()
        {
            // Write saves both states, so this snapshot survives a round trip.
            _previousRowState = _rowState;
        }

        /// <summary>
        /// Отмечает запись как удалённую
        /// </summary>
        public override void Delete()
        {
            // The base handles deletion first. BasicUnit is then cleared through its setter, so
            // that change also passes through SetState.
            base.Delete();
            BasicUnit = false;
        }

        /// <summary>
        /// Отмечает запись как изменённую
        /// </summary>
        public void Modified()
        {
            // A positive Id gives Modified. An Id of 0 or a negative Id (as left by the copy
            // constructor, GetCopy or grouping) gives Added, e.g. Id 15 becomes Modified and Id -1
            // becomes Added.
            _rowState = Id > 0
                ? DataRowState.Modified
                : DataRowState.Added;
        }

        /// <summary>
        /// Возвращает копию записи
        /// </summary>
        /// <param name="asNew"></param>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public DrugPurchasePosition GetCopy(bool asNew = true, int parentId = -1)
        {
            var res = new DrugPurchasePosition();
            // CopyData from BaseDataClass fills res from this instance; the lines below then
            // override identity and row state.
            CopyData(this, res);
            // With asNew, the copy is an Added row with Id -1 and the given parentId (default -1).
            // Otherwise it keeps this row state and whatever Id and ParentId CopyData placed in
            // res. Only _rowState is set; _previousRowState stays as CopyData left it.
            res._rowState = asNew ? DataRowState.Added : _rowState;
            res.Id = asNew ? -1 : res.Id;
            res.ParentId = asNew ? parentId : res.ParentId;

            return res;
        }

        /// <summary>
        /// Копирует данные текущей позиции в переданную позицию
        /// </summary>
        /// <param name="drug"></param>
        public void GetCopyTo(DrugPurchasePosition drug)
        {
            // Data flows from this instance into the passed position.
            CopyData(this, drug);
        }

        public bool IsDeleted => RowState == DataRowState.Deleted;

        /// <summary>
        /// True for any Added row and for any negative Id, whatever the state. An Id of 0 with an
        /// Unchanged state is not new.
        /// </summary>
        public bool IsNew => Id < 0 || RowState == DataRowState.Added;

        public void CommitChanges(DrugPurchasePosition editingCopy)
        {
            // A null copy means the position was removed, so Delete runs and no values change.
            if (editingCopy == null)
            {
                Delete();
                return;
            }

            // Every value goes through its setter, so each change is reported through SetState.
            // Id, ParentId and Okpd are not taken from the copy and stay as they are.
            BasicUnit = editingCopy.BasicUnit;
            MnnId = editingCopy.MnnId;
            MnnName = editingCopy.MnnName;
            MnnTradeNameId = editingCopy.MnnTradeNameId;
            TradeName = editingCopy.TradeName;
            MedicamentalFormName = editingCopy.MedicamentalFormName;
            DosageGrlsValue = editingCopy.DosageGrlsValue;

            PrimaryPackagingQuantity = editingCopy.PrimaryPackagingQuantity;
            PackagingQuantity = editingCopy.PackagingQuantity;
            // This reads the copy's getter. If the copy had no stored total but both parts, the
            // auto-sum is stored here as a fixed value, e.g. 10 × 3 stores 30, and it no longer
            // follows later changes to the parts.
            PackagingSummaryQuantity = editingCopy.PackagingSummaryQuantity;
            
            EnumOkeuId = editingCopy.EnumOkeuId;
            EnumOkeuName = editingCopy.EnumOkeuName;
            // Id before name, as at the DosageEnumId setter.
            DosageEnumId = editingCopy.DosageEnumId;
            DosageEnumName = editingCopy.DosageEnumName;
            MnnDrugCode = editingCopy.MnnDrugCode;
            Quantity = editingCopy.Quantity;
            DosageUserName = editingCopy.DosageUserName;
            // The internal reciprocal is copied as is, with no conversion to or from the display
            // form.
            QuantityMultiplier = editingCopy.QuantityMultiplier;
            Price = editingCopy.Price;
            ChangeReasonInfoId = editingCopy.ChangeReasonInfoId;
            TradeNameChangeReasonInfoId = editingCopy.TradeNameChangeReasonInfoId;
            GroupElementId = editingCopy.GroupElementId;
            CombinationCode = editingCopy.CombinationCode;
        }

        public void ResetMustSpecifyDrugPackage()
        {
            // Once all three are cleared there is neither a stored total nor an auto-sum, so
            // PackagingSummaryQuantity reads null.
            PackagingQuantity = null;
            PrimaryPackagingQuantity = null;
            PackagingSummaryQuantity = null;
        }

        /// <summary>
        /// Merges a group, such as one from GroupBy, into a single Added position. GroupBy groups
        /// are never empty, which matters because First throws on an empty sequence. BasicUnit is
        /// true if any member has it, and trade-level and packaging data are cleared. Quantity and
        /// Price stay null, and the other values come from the first member, whose Okpd reference
        /// is shared. The group key is not read. Object initializers assign in order, so
        /// DosageEnumName follows DosageEnumId and RowState comes last.
        /// </summary>
        public static
        DrugPurchasePosition DrugPurchasePositionGrouping(IGrouping<int?, DrugPurchasePosition> gr)
            => new DrugPurchasePosition()
            {
                Id = -1, // после объединения из нескольких элементов получаем один, без id
                BasicUnit = gr.Any(i => i.BasicUnit),
                MnnTradeNameId = null,
                MnnId = gr.First().MnnId,
                MnnName = gr.First().MnnName,
                TradeName = null,
                PrimaryPackagingQuantity = null,
                PackagingQuantity = null,
                PackagingSummaryQuantity = null,
                ParentId = gr.First().ParentId,
                DosageGrlsValue = gr.First().DosageGrlsValue,
                MedicamentalFormName = gr.First().MedicamentalFormName,
                EnumOkeuId = gr.First().EnumOkeuId,
                EnumOkeuName = gr.First().EnumOkeuName,
                DosageEnumId = gr.First().DosageEnumId,
                DosageEnumName = gr.First().DosageEnumName,
                DosageUserName = gr.First().DosageUserName,
                QuantityMultiplier = gr.First().QuantityMultiplier,
                MnnDrugCode = gr.First().MnnDrugCode,
                Okpd = gr.First().Okpd,
                ChangeReasonInfoId = gr.First().ChangeReasonInfoId,
                TradeNameChangeReasonInfoId = gr.First().ChangeReasonInfoId,
                GroupElementId = gr.First().GroupElementId,
                CombinationCode = gr.First().CombinationCode,
                RowState = DataRowState.Added,
            };

        public void FillOkpd(CatalogCrossLink okpd)
        {
            // Fills only an empty Okpd; an existing item is kept even if a different link is
            // passed. NodeId becomes the item's Id. A null link creates a blank item with Id -1,
            // which OkpdId reports as null.
            Okpd = Okpd ?? new CatalogItem()
            {
                Code = okpd?.Code,
                Name = okpd?.Name,
                Id = okpd?.NodeId ?? -1,
            };
        }

        public void New()
        {
            // Changes only the row state, leaving Id as it is.
            RowState = DataRowState.Added;
        }

        /// <summary>
        /// Устанавливает множитель количества
        /// </summary>
        /// <param name="quantityMultiplier"></param>
        public void SetDisplayQuantityMultiplier(decimal? quantityMultiplier)
        {
            // Stores the reciprocal of the displayed value: display 4 stores 0.25, and display 0.5
            // stores 2. Null, zero or negative input stores null. The field is written directly,
            // so SetState is not called, and (int)1 / decimal performs decimal division.
            _quantityMultiplier = quantityMultiplier > 0 ? (int)1 / quantityMultiplier : null;
        }

        /// <summary>
        /// Возвращает множитель количества
        /// </summary>
        /// <returns></returns>
        public decimal? GetDisplayQuantityMultiplier()
        {
            // Reverses SetDisplayQuantityMultiplier, so a stored 0.25 returns 4. Decimal
            // reciprocals are rounded, so a display value such as 3 need not come back exactly as
            // 3.
            return _quantityMultiplier > 0 ? (int)1 / _quantityMultiplier : null;
        }

        /// <summary>
        /// Пересчитывает количество при умножении на множитель
        /// </summary>
        /// <param name="quantity"></param>
        /// <returns></returns>
        public decimal? CalculateQuantity(decimal? quantity)
        {
            // The quantity is multiplied by the reciprocal of the stored multiplier. That factor
            // first passes through MathUtils.Round with 2, and the product then through Round(6).
            // A stored 0.25 with quantity 10 gives 10 × 4 = 40. A null quantity, or a null, zero
            // or negative multiplier, yields null.
            return QuantityMultiplier > 0 && quantity != null ? (decimal?)(quantity.Value * MathUtils.Round(1 / QuantityMultiplier.Value, 2)).Round(6) : null;
        }

        /// <summary>
        /// Пересчитывает цену при умножении на множитель
        /// </summary>
        /// <param name="price"></param>
        /// <returns></returns>
        public decimal? CalculatePrice(decimal? price)
        {
            // The price is multiplied by the stored multiplier itself, after MathUtils.Round with
            // 2, and the product then goes through Round(6). Price 100 with a stored 0.25 gives
            // 25. Unlike CalculateQuantity, a null price counts as 0, so a positive multiplier
            // returns 0 rather than null.
            return QuantityMultiplier > 0 ? (decimal?)(price.GetValueOrDefault() * MathUtils.Round(QuantityMultiplier.Value, 2)).Round(6) : null;
        }

        /// <summary>
        /// Сравнение с другим объектом
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool Equals(DrugPurchasePosition a, DrugPurchasePosition b)
        {
            // Compares descriptive data only. Id, ParentId, BasicUnit, Quantity, Price, the change
            // reasons, EnumOkeuName, DosageEnumName and MnnDrugCode are ignored.
            // PackagingSummaryQuantity is compared through its getter, so a stored 30 equals an
            // unstored total whose parts multiply to 30. A missing Okpd counts as Id -1, and a
            // null a or b throws NullReferenceException.
            return
                   a.MnnId == b.MnnId
                && a.MnnName == b.MnnName
                && a.MnnTradeNameId == b.MnnTradeNameId
                && a.TradeName == b.TradeName
                && a.MedicamentalFormName == b.MedicamentalFormName
                && a.DosageGrlsValue == b.DosageGrlsValue
                && a.PrimaryPackagingQuantity == b.PrimaryPackagingQuantity
                && a.PackagingQuantity == b.PackagingQuantity
                && a.PackagingSummaryQuantity == b.PackagingSummaryQuantity
                && a.EnumOkeuId == b.EnumOkeuId
                && a.DosageEnumId == b.DosageEnumId
                && a.QuantityMultiplier == b.QuantityMultiplier
                && a.DosageUserName == b.DosageUserName
                && (a.Okpd?.Id ?? -1) == (b.Okpd?.Id ?? -1)
                && a.GroupElementId == b.GroupElementId
                && a.CombinationCode == b.CombinationCode
                ;
        }

        #endregion
    }
}

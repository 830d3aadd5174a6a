/*
 * Holds one drug line of a lot position (LotPosId), with MNN and trade-name catalog references,
 * dosage, unit, packaging quantities and the recorded reasons for corrections. It travels through
 * data-contract serialization and through a hand-written binary layout that the stream constructor
 * and Write share field by field. The total packaging quantity is either stored explicitly or,
 * while unset, computed as Packaging1Quantity times Packaging2Quantity, and the warning and
 * column-text properties compare the two. A UnitState records whether the line is added, changed,
 * unchanged or deleted; the constructors, the state setters and SaveChanges drive it.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
  [DataContract]
  public class LotPosDrug : Velvotra.Serialization.ISerializable
  {
    /// <summary>
    /// Explicit total only; null means PackagingSummaryQuantity falls back to the automatic
    /// product. The binary layout and SaveChanges use this field directly so that the null
    /// survives.
    /// </summary>
    private decimal? _packagingSummaryQuantity;

    [DataMember(Name = "LotPosDrugId")]
    public int LotPosDrugId { get; set; }

    [DataMember(Name = "LotPosId")]
    public int LotPosId { get; set; }

    [DataMember(Name = "CatalogMNNId")]
    public int? CatalogMNNId { get; set; }

    [DataMember(Name = "CatalogMNNName")]
    public string CatalogMNNName { get; set; }

    [DataMember(Name = "CatalogMNNTradeNamesId")]
    public int? CatalogMNNTradeNamesId { get; set; }

    [DataMember(Name = "BasicUnit")]
    public bool BasicUnit { get; set; }

    [DataMember(Name = "TradeName")]
    public string TradeName { get; set; }

    [DataMember(Name = "EnumOKEUId")]
    public int? EnumOKEUId { get; set; }

    [DataMember(Name = "MedicamentalFormName")]
    public string MedicamentalFormName { get; set; }

    [DataMember(Name = "DosageGRLSValue")]
    public string DosageGRLSValue { get; set; }

    [DataMember(Name = "EnumOkeuName")]
    public string EnumOkeuName { get; set; }

    [DataMember(Name = "Quantity")]
    public decimal? Quantity { get; set; }

    [DataMember(Name = "Packaging1Quantity")]
    public decimal? Packaging1Quantity { get; set; }

    [DataMember(Name = "Packaging2Quantity")]
    public int? Packaging2Quantity { get; set; }

    [DataMember(Name = "DosageEnumId")]
    public int? DosageEnumId { get; set; }

    [DataMember(Name = "DosageEnumName")]
    public string DosageEnumName { get; set; }

    /// <summary>
    /// Depends only on CatalogMNNId being null; CatalogMNNName may still hold text in that case.
    /// </summary>
    public bool IsManualMnn => !this.CatalogMNNId.HasValue;

    /// <summary>
    /// Возможное предупреждение, требуемое для колонки с количеством и возможностью контроля
    /// </summary>
    public string PackagingSummaryQuantityOnlyCheckWarning
    {
      // Returns "(!)" unless the effective total and the automatic product are equal and both
      // present or both null. Example: Packaging1Quantity 2.5 and Packaging2Quantity 4 give an
      // automatic 10. An explicit total of 12 yields "(!)". With no explicit total,
      // PackagingSummaryQuantity itself returns 10 and the result is null. An explicit total with
      // either packaging quantity missing also yields "(!)", since the product is then null.
      get
      {
        decimal? packagingSummaryQuantityAutoSum = this.PackagingSummaryQuantity_AutoSum;
        decimal? packagingSummaryQuantity = this.PackagingSummaryQuantity;
        return packagingSummaryQuantityAutoSum.GetValueOrDefault() == packagingSummaryQuantity.GetValueOrDefault() & packagingSummaryQuantityAutoSum.HasValue == packagingSummaryQuantity.HasValue ? null : "(!)";
      }
    }

    /// <summary>
    /// Текст для размещения в колонке таблице журнала позиции "Количество в первичном учтевом ед. измерения с учётом кол. предыдущих ГК"
    /// </summary>
    public string PackagingSummaryQuantityColumnWithCheckWarning
    {
      // Formats the effective total with four decimals in the current culture and appends any
      // warning; null parts concatenate as empty. Example: an explicit 10 against a product of 12
      // gives "10.0000(!)", and both null give an empty string.
      get
      {
        decimal? summaryQuantity = this.PackagingSummaryQuantity;
        return (summaryQuantity.HasValue ? summaryQuantity.GetValueOrDefault().ToString("0.0000") : null) + this.PackagingSummaryQuantityOnlyCheckWarning;
      }
    }

    /// <summary>
    /// Автоматическое вычисление итогового количества для количества в первичной упаковке с учетом количества упаковки
    /// </summary>
    public decimal? PackagingSummaryQuantity_AutoSum
    {
      // Null as soon as either packaging quantity is null; otherwise the int Packaging2Quantity is
      // widened to decimal and multiplied, e.g. 2.5 × 4 = 10.
      get
      {
        decimal? packaging1Quantity = this.Packaging1Quantity;
        decimal? packaging2Quantity;
        if (!packaging1Quantity.HasValue)
          return new decimal?();
        packaging2Quantity = this.Packaging2Quantity;
        if (!packaging2Quantity.HasValue)
          return new decimal?();
        packaging1Quantity = this.Packaging1Quantity;
        packaging2Quantity = this.Packaging2Quantity;
        return !(packaging1Quantity.HasValue & packaging2Quantity.HasValue) ? new decimal?() : new decimal?(packaging1Quantity.GetValueOrDefault() * packaging2Quantity.GetValueOrDefault());
      }
    }

    /// <summary>
    /// Because DataMember is on the property, data-contract serialization writes the effective
    /// value, automatic sum included, and sets it back through the setter. After such a round trip
    /// the total is explicit and no longer follows later packaging changes. The binary layout keeps
    /// the raw field instead.
    /// </summary>
    [DataMember(Name = "PackagingSummaryQuantity")]
    public decimal? PackagingSummaryQuantity
    {
      get
      {
        decimal? summaryQuantity = this._packagingSummaryQuantity;
        return !summaryQuantity.HasValue ? this.PackagingSummaryQuantity_AutoSum : summaryQuantity;
      }
      // Assigning null makes the getter return the automatic sum again.
      set => this._packagingSummaryQuantity = value;
    }

    public string DrugChangeReasonName { get; set; }

    public string DrugChangeGrlsRef { get; set; }

    public string DrugChangeComment { get; set; }

    public string TradeNameChangeReasonName { get; set; }

    public string TradeNameChangeGrlsRef { get; set; }

    public string TradeNameChangeComment { get; set; }

    /// <summary>
    /// Builds a three-line text of reason, comment and GRLS link for the MNN correction, separated
    /// by Environment.NewLine; a missing value leaves its label with nothing after it.
    /// </summary>
    public string DrugChangeReasonInfoText => "Причина корректировки: " + (this.DrugChangeReasonName ?? string.Empty) + ";" + Environment.NewLine + " Комментарий/номер обращения: " + (this.DrugChangeComment ?? string.Empty) + ";" + Environment.NewLine + " Ссылка на ГРЛС: " + (this.DrugChangeGrlsRef ?? string.Empty);

    /// <summary>
    /// Same layout as DrugChangeReasonInfoText, filled from the trade-name correction fields.
    /// </summary>
    public string TradeNameChangeReasonInfoText => "Причина корректировки: " + (this.TradeNameChangeReasonName ?? string.Empty) + ";" + Environment.NewLine + " Комментарий/номер обращения: " + (this.TradeNameChangeComment ?? string.Empty) + ";" + Environment.NewLine + " Ссылка на ГРЛС: " + (this.TradeNameChangeGrlsRef ?? string.Empty);

    /// <summary>
    /// Changed only by Delete, SetUnchanged, SetChanged, the constructors and SaveChanges within
    /// this class; data-contract deserialization can still assign it through the private setter.
    /// </summary>
    [DataMember(Name = "State")]
    public UnitState State { get; private set; }

    public void Delete() => this.State = UnitState.Deleted;

    public void SetUnchanged() => this.State = UnitState.Unchanged;

    public void SetChanged() => this.State = UnitState.Changed;

    /// <summary>
    /// Leaves State at the enum's default value and every other member null, zero or false.
    /// </summary>
    public LotPosDrug()
    {
    }

    /// <summary>
    /// Creates a new line in state Added from a purchase position; item must not be null. MNN,
    /// dosage, OKEU unit, form and dosage enum are always copied. The trade-name id, trade name,
    /// both packaging quantities and the explicit total are copied only when mustSpecifyDrugPackage
    /// is true, and are left null otherwise.
    /// </summary>
    public LotPosDrug(
      int lotPosId,
      bool mustSpecifyDrugPackage,
      CommonDrugPurchasePosition item)
    {
      this.LotPosId = lotPosId;
      int? catalogMnnTradeNamesId;
      if (!mustSpecifyDrugPackage)
      {
        catalogMnnTradeNamesId = new int?();
      }
      else
      {
        int? mnnTradeNameId = item.MnnTradeNameId;
        catalogMnnTradeNamesId = mnnTradeNameId.HasValue ? new int?(mnnTradeNameId.GetValueOrDefault()) : new int?();
      }
      this.CatalogMNNTradeNamesId = catalogMnnTradeNamesId;
      this.CatalogMNNId = item.MnnId;
      this.DosageGRLSValue = item.DosageGrlsValue;
      this.EnumOKEUId = item.EnumOkeuId;
      this.EnumOkeuName = item.EnumOkeuName;
      this.MedicamentalFormName = item.MedicamentalFormName;
      this.CatalogMNNName = item.MnnName;
      this.TradeName = mustSpecifyDrugPackage ? item.TradeName : null;
      int? packaging2Quantity;
      if (!mustSpecifyDrugPackage)
      {
        packaging2Quantity = new int?();
      }
      else
      {
        int? packagingQuantity = item.PackagingQuantity;
        packaging2Quantity = packagingQuantity.HasValue ? new int?(packagingQuantity.GetValueOrDefault()) : new int?();
      }
      this.Packaging2Quantity = packaging2Quantity;
      decimal? packaging1Quantity;
      if (!mustSpecifyDrugPackage)
      {
        packaging1Quantity = new decimal?();
      }
      else
      {
        decimal? primaryPackagingQuantity = item.PrimaryPackagingQuantity;
        packaging1Quantity = primaryPackagingQuantity.HasValue ? new decimal?(primaryPackagingQuantity.GetValueOrDefault()) : new decimal?();
      }
      this.Packaging1Quantity = packaging1Quantity;
      decimal? summaryQuantity;
      if (!mustSpecifyDrugPackage)
      {
        summaryQuantity = new decimal?();
      }
      else
      {
        decimal? packagingSummaryQuantity = item.PackagingSummaryQuantity;
        summaryQuantity = packagingSummaryQuantity.HasValue ? new decimal?(packagingSummaryQuantity.GetValueOrDefault()) : new decimal?();
      }
      // Goes through the setter, so a null total from the item leaves the total automatic.
      this.PackagingSummaryQuantity = summaryQuantity;
      this.DosageEnumId = item.DosageEnumId;
      this.DosageEnumName = item.DosageEnumName;
      this.State = UnitState.Added;
    }

    /// <summary>
    /// Creates an empty line for the given position in state Added; every other member keeps its
    /// default.
    /// </summary>
    public LotPosDrug(int lotPosId)
    {
      this.LotPosId = lotPosId;
      this.State = UnitState.Added;
    }

    /// <summary>
    /// Reads the layout written by Write, in the same order. Each nullable value is a bool flag
    /// followed by the value only when the flag is true. Strings come back as empty rather than
    /// null, because Write substitutes empty strings. The reader wraps the caller's stream without
    /// closing it, so reading continues at the next object.
    /// </summary>
    public LotPosDrug(Stream stream)
    {
      BinaryReader binaryReader = new BinaryReader(stream);
      this.LotPosDrugId = binaryReader.ReadInt32();
      this.LotPosId = binaryReader.ReadInt32();
      if (binaryReader.ReadBoolean())
        this.CatalogMNNId = new int?(binaryReader.ReadInt32());
      this.CatalogMNNName = binaryReader.ReadString();
      if (binaryReader.ReadBoolean())
        this.CatalogMNNTradeNamesId = new int?(binaryReader.ReadInt32());
      this.BasicUnit = binaryReader.ReadBoolean();
      this.TradeName = binaryReader.ReadString();
      if (binaryReader.ReadBoolean())
        this.EnumOKEUId = new int?(binaryReader.ReadInt32());
      this.MedicamentalFormName = binaryReader.ReadString();
      this.DosageGRLSValue = binaryReader.ReadString();
      this.EnumOkeuName = binaryReader.ReadString();
      if (binaryReader.ReadBoolean())
        this.Quantity = new decimal?(binaryReader.ReadDecimal());
      if (binaryReader.ReadBoolean())
        this.Packaging1Quantity = new decimal?(binaryReader.ReadDecimal());
      if (binaryReader.ReadBoolean())
        this.Packaging2Quantity = new int?(binaryReader.ReadInt32());
      // Read into the backing field rather than the property, so an unset total stays unset
      // instead of freezing the automatic sum.
      this._packagingSummaryQuantity = IOUtils.ReadNullableDecimal(binaryReader);
      if (binaryReader.ReadBoolean())
        this.DosageEnumId = new int?(binaryReader.ReadInt32());
      this.DosageEnumName = binaryReader.ReadString();
      this.DrugChangeReasonName = binaryReader.ReadString();
      this.DrugChangeGrlsRef = binaryReader.ReadString();
      this.DrugChangeComment = binaryReader.ReadString();
      this.TradeNameChangeReasonName = binaryReader.ReadString();
      this.TradeNameChangeGrlsRef = binaryReader.ReadString();
      this.TradeNameChangeComment = binaryReader.ReadString();
      // State is the last field, stored as its int value.
      this.State = (UnitState) binaryReader.ReadInt32();
    }

    /// <summary>
    /// Writes the binary layout that the stream constructor reads. A field added to one must be
    /// added at the same position in the other, or every later field is read misaligned. Null
    /// strings are written as empty; nullable values are written as a HasValue flag plus the value
    /// when present.
    /// </summary>
    public void Write(Stream stream)
    {
      BinaryWriter binaryWriter = new BinaryWriter(stream);
      binaryWriter.Write(this.LotPosDrugId);
      binaryWriter.Write(this.LotPosId);
      binaryWriter.Write(this.CatalogMNNId.HasValue);
      if (this.CatalogMNNId.HasValue)
        binaryWriter.Write(this.CatalogMNNId.Value);
      binaryWriter.Write(this.CatalogMNNName ?? string.Empty);
      binaryWriter.Write(this.CatalogMNNTradeNamesId.HasValue);
      if (this.CatalogMNNTradeNamesId.HasValue)
        binaryWriter.Write(this.CatalogMNNTradeNamesId.Value);
      binaryWriter.Write(this.BasicUnit);
      binaryWriter.Write(this.TradeName ?? string.Empty);
      binaryWriter.Write(this.EnumOKEUId.HasValue);
      if (this.EnumOKEUId.HasValue)
        binaryWriter.Write(this.EnumOKEUId.Value);
      binaryWriter.Write(this.MedicamentalFormName ?? string.Empty);
      binaryWriter.Write(this.DosageGRLSValue ?? string.Empty);
      binaryWriter.Write(this.EnumOkeuName ?? string.Empty);
      binaryWriter.Write(this.Quantity.HasValue);
      if (this.Quantity.HasValue)
        binaryWriter.Write(this.Quantity.Value);
      binaryWriter.Write(this.Packaging1Quantity.HasValue);
      if (this.Packaging1Quantity.HasValue)
        binaryWriter.Write(this.Packaging1Quantity.Value);
      binaryWriter.Write(this.Packaging2Quantity.HasValue);
      if (this.Packaging2Quantity.HasValue)
        binaryWriter.Write(this.Packaging2Quantity.Value);
      // Writes the raw field so that the null meaning "automatic total" is kept; the matching read
      // is IOUtils.ReadNullableDecimal.
      IOUtils.WriteNullable(binaryWriter, this._packagingSummaryQuantity);
      binaryWriter.Write(this.DosageEnumId.HasValue);
      if (this.DosageEnumId.HasValue)
        binaryWriter.Write(this.DosageEnumId.Value);
      binaryWriter.Write(this.DosageEnumName ?? string.Empty);
      binaryWriter.Write(this.DrugChangeReasonName ?? string.Empty);
      binaryWriter.Write(this.DrugChangeGrlsRef ?? string.Empty);
      binaryWriter.Write(this.DrugChangeComment ?? string.Empty);
      binaryWriter.Write(this.TradeNameChangeReasonName ?? string.Empty);
      binaryWriter.Write(this.TradeNameChangeGrlsRef ?? string.Empty);
      binaryWriter.Write(this.TradeNameChangeComment ?? string.Empty);
      binaryWriter.Write((int) this.State);
    }

    /// <summary>
    /// Takes the editable values from copy but keeps this line's own ids, catalog MNN id,
    /// trade-name id and trade name. A line in state Added stays Added; any other state, Deleted
    /// included, becomes Changed.
    /// </summary>
    public void SaveChanges(LotPosDrug copy)
    {
      this.BasicUnit = copy.BasicUnit;
      this.CatalogMNNName = copy.CatalogMNNName;
      this.EnumOKEUId = copy.EnumOKEUId;
      this.EnumOkeuName = copy.EnumOkeuName;
      this.MedicamentalFormName = copy.MedicamentalFormName;
      this.DosageGRLSValue = copy.DosageGRLSValue;
      this.Quantity = copy.Quantity;
      this.Packaging1Quantity = copy.Packaging1Quantity;
      this.Packaging2Quantity = copy.Packaging2Quantity;
      // Copies the backing field, so a copy without an explicit total keeps using the automatic
      // sum.
      this._packagingSummaryQuantity = copy._packagingSummaryQuantity;
      this.DosageEnumId = copy.DosageEnumId;
      this.DosageEnumName = copy.DosageEnumName;
      this.DrugChangeReasonName = copy.DrugChangeReasonName;
      this.DrugChangeGrlsRef = copy.DrugChangeGrlsRef;
      this.DrugChangeComment = copy.DrugChangeComment;
      this.TradeNameChangeReasonName = copy.TradeNameChangeReasonName;
      this.TradeNameChangeGrlsRef = copy.TradeNameChangeGrlsRef;
      this.TradeNameChangeComment = copy.TradeNameChangeComment;
      if (this.State == UnitState.Added)
        return;
      this.State = UnitState.Changed;
    }

    /// <summary>
    /// Clears both packaging quantities and the explicit total; with all three null,
    /// PackagingSummaryQuantity then returns null too. State is not changed.
    /// </summary>
    public void ResetPackaging()
    {
      this.Packaging1Quantity = new decimal?();
      this.Packaging2Quantity = new int?();
      this.PackagingSummaryQuantity = new decimal?();
    }
  }
}

/*
 * Represents a medical device record with code, name, comment, an actual flag and price factors,
 * built on BaseDataClass row-state tracking. Each property setter passes the old and new value to
 * SetState before storing the new value. Ids of 0 or below count as not yet saved; this drives
 * IsReal, DisplayName, Modified and whether an id is written to the binary layout. Edits can be
 * made on a lazily created EditingCopy and pushed back with CommitChanges. Fill overwrites every
 * field from another device, or resets them to defaults.
 */
using System.Data;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
  public class MedicalDevice : BaseDataClass
  {
    private int? _id;
    private string _name;
    private string _code;
    private string _nameOfSort;
    private string _comment;
    private bool _actual = true;
    private MedicalDevice _editingCopy;
    private decimal _localCoefficient;
    private decimal? _weightedAveragePrice;

    public int? Id
    {
      // A stored id of 0 or below reads as null: -3 gives null, 7 gives 7.
      get
      {
        int? id = this._id;
        return id.GetValueOrDefault() <= 0 & id.HasValue ? new int?() : this._id;
      }
      set
      {
        this.SetState<int?>(this._id, value);
        this._id = value;
        int? id = this._id;
        // A zero or positive id keeps Code and Name. Null or a negative id empties both through
        // their setters, so code that sets all fields must assign Id before Code and Name.
        if (!(id.GetValueOrDefault() < 0 & id.HasValue) && this._id.HasValue)
          return;
        this.Code = string.Empty;
        this.Name = string.Empty;
      }
    }

    public bool Actual
    {
      get => this._actual;
      set
      {
        this.SetState<bool>(this._actual, value);
        this._actual = value;
      }
    }

    public string Name
    {
      get => this._name;
      set
      {
        this.SetState<string>(this._name, value);
        this._name = value;
      }
    }

    public string NameOfSort
    {
      get => this._nameOfSort;
      set
      {
        this.SetState<string>(this._nameOfSort, value);
        this._nameOfSort = value;
      }
    }

    public string Code
    {
      get => this._code;
      set
      {
        this.SetState<string>(this._code, value);
        this._code = value;
      }
    }

    public string Comment
    {
      get => this._comment;
      set
      {
        this.SetState<string>(this._comment, value);
        this._comment = value;
      }
    }

    /// <summary>
    /// Empty for a device that is not real; otherwise code "A1" and name "Mask" give "[A1] Mask",
    /// with null parts shown as empty.
    /// </summary>
    public string DisplayName => !this.IsReal ? string.Empty : "[" + (this.Code ?? string.Empty) + "] " + (this.Name ?? string.Empty);

    public decimal LocalCoefficient
    {
      get => this._localCoefficient;
      set
      {
        this.SetState<decimal>(this._localCoefficient, value);
        this._localCoefficient = value;
      }
    }

    public decimal? WeightedAveragePrice
    {
      get => this._weightedAveragePrice;
      set
      {
        this.SetState<decimal?>(this._weightedAveragePrice, value);
        this._weightedAveragePrice = value;
      }
    }

    public decimal InflationFactor { get; set; }

    /// <summary>
    /// A null WeightedAveragePrice counts as 0, which makes the product 0; the product is passed to
    /// MathUtils.Round with 2.
    /// </summary>
    public decimal TakingInflationFactorPrice => MathUtils.Round(this.WeightedAveragePrice.GetValueOrDefault() * this.InflationFactor, 2);

    /// <summary>
    /// Like TakingInflationFactorPrice but also multiplied by LocalCoefficient before rounding: 100
    /// × 1.05 × 1.2 = 126.
    /// </summary>
    public decimal TakingAllFactorPrice => MathUtils.Round(this.WeightedAveragePrice.GetValueOrDefault() * this.InflationFactor * this.LocalCoefficient, 2);

    public bool IsReal
    {
      // True only for a positive id; since Id already maps 0 and negatives to null, the result is
      // false for null, 0 and negatives.
      get
      {
        int? id = this.Id;
        if (!id.HasValue)
          return false;
        id = this.Id;
        return id.GetValueOrDefault() > 0 & id.HasValue;
      }
    }

    public bool AllowEdit { get; set; }

    public MedicalDevice EditingCopy
    {
      // Created on first access from a copy that keeps this device's row state; later reads return
      // the same copy until CreateEditingCopy replaces it.
      get
      {
        if (this._editingCopy == null)
          this.CreateEditingCopy();
        return this._editingCopy;
      }
      private set
      {
      }
    }

    public MedicalDevice(BinaryReader br) => this.Read(br);

    public MedicalDevice(Stream stream) => this.Read(stream);

    /// <summary>
    /// A new device starts as Added, with Unchanged as its previous row state.
    /// </summary>
    public MedicalDevice()
    {
      this._previousRowState = DataRowState.Unchanged;
      this._rowState = DataRowState.Added;
    }

    public override void Write(Stream stream) => this.Write(new BinaryWriter(stream));

    /// <summary>
    /// Layout: row state, Id flag and value, four strings, two flags, two decimals, then the price
    /// flag and value. Id goes through its getter, so an id of 0 or below is written as absent and
    /// reads back as null.
    /// </summary>
    public override void Write(BinaryWriter writer)
    {
      writer.Write((int) this.RowState);
      writer.Write(this.Id.HasValue);
      if (this.Id.HasValue)
        writer.Write(this.Id.Value);
      writer.Write(this.Name ?? string.Empty);
      writer.Write(this.Code ?? string.Empty);
      writer.Write(this.NameOfSort ?? string.Empty);
      writer.Write(this.Comment ?? string.Empty);
      writer.Write(this.Actual);
      writer.Write(this.AllowEdit);
      writer.Write(this.LocalCoefficient);
      writer.Write(this.InflationFactor);
      writer.Write(this.WeightedAveragePrice.HasValue);
      if (!this.WeightedAveragePrice.HasValue)
        return;
      writer.Write(this.WeightedAveragePrice.Value);
    }

    public sealed override void Read(Stream stream) => this.Read(new BinaryReader(stream));

    /// <summary>
    /// The row state is held in a local and assigned only after every setter has run, so the value
    /// from the stream is the last one applied to RowState. Id is read before Name and Code because
    /// the Id setter may empty those two.
    /// </summary>
    public sealed override void Read(BinaryReader reader)
    {
      DataRowState dataRowState = (DataRowState) reader.ReadInt32();
      if (reader.ReadBoolean())
        this.Id = new int?(reader.ReadInt32());
      this.Name = reader.ReadString();
      this.Code = reader.ReadString();
      this.NameOfSort = reader.ReadString();
      this.Comment = reader.ReadString();
      this.Actual = reader.ReadBoolean();
      this.AllowEdit = reader.ReadBoolean();
      this.LocalCoefficient = reader.ReadDecimal();
      this.InflationFactor = reader.ReadDecimal();
      if (reader.ReadBoolean())
        this.WeightedAveragePrice = new decimal?(reader.ReadDecimal());
      this.RowState = dataRowState;
    }

    public void CreateEditingCopy()
    {
      // The copy takes over this device's row state (asNew is false) before ApplyChanges is called
      // on the copy.
      this._editingCopy = this.GetCopy(false);
      this._editingCopy.ApplyChanges();
    }

    /// <summary>
    /// CopyData fills the new device from this one. With asNew true the copy is marked Added;
    /// otherwise it takes over this device's row state.
    /// </summary>
    public MedicalDevice GetCopy(bool asNew = false)
    {
      MedicalDevice medicalDevice = new MedicalDevice();
      this.CopyData<MedicalDevice>(this, medicalDevice);
      medicalDevice.RowState = asNew ? DataRowState.Added : this.RowState;
      return medicalDevice;
    }

    /// <summary>
    /// Sets the row-state field directly, bypassing SetState. An id of 0 or below gives Added; a
    /// positive or null id gives Modified, since a null _id fails the HasValue test.
    /// </summary>
    public void Modified()
    {
      int? id = this._id;
      this._rowState = id.GetValueOrDefault() <= 0 & id.HasValue ? DataRowState.Added : DataRowState.Modified;
    }

    public void CommitChanges()
    {
      // Does nothing until an editing copy exists. Values go through the setters with Id first, so
      // any Code and Name the Id setter empties are then refilled from the copy.
      if (this._editingCopy == null)
        return;
      this.Id = this._editingCopy.Id;
      this.Name = this._editingCopy.Name;
      this.Code = this._editingCopy.Code;
      this.NameOfSort = this._editingCopy.NameOfSort;
      this.Actual = this._editingCopy.Actual;
      this.Comment = this._editingCopy.Comment;
      this.AllowEdit = this._editingCopy.AllowEdit;
      this.LocalCoefficient = this._editingCopy.LocalCoefficient;
      this.InflationFactor = this._editingCopy.InflationFactor;
      this.WeightedAveragePrice = this._editingCopy.WeightedAveragePrice;
    }

    /// <summary>
    /// With no item every field is reset: Id and the strings become null, AllowEdit and Actual
    /// become false, and both coefficients become 1. Id is assigned first, so its clearing of Code
    /// and Name is overwritten by the values that follow.
    /// </summary>
    public void Fill(MedicalDevice item = null)
    {
      this.Id = item?.Id;
      this.Name = item?.Name;
      this.Code = item?.Code;
      this.NameOfSort = item?.NameOfSort;
      this.Comment = item?.Comment;
      this.AllowEdit = item?.AllowEdit ?? false;
      this.Actual = item?.Actual ?? false;
      this.LocalCoefficient = item?.LocalCoefficient ?? 1M;
      this.InflationFactor = item?.InflationFactor ?? 1M;
      this.WeightedAveragePrice = item?.WeightedAveragePrice;
    }
  }
}

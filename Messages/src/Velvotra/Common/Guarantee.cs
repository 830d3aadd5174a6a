/*
 * Holds one guarantee record and moves it between three forms: a database row, a compact binary
 * stream, and data-contract serialization through the DataMember properties. Write and Read must
 * stay mirror images: each optional value is preceded by a presence flag, flags and values follow
 * one fixed order, and three unconditional fields close the record. IsChanged and GuaranteeType
 * carry no DataMember, so they travel only in the binary form. Delete and ApplyChanges update the
 * edit state without removing any data.
 */
namespace Velvotra.Common {
  using System.Data;
  using System.IO;
  using System.Runtime.Serialization;

  using Velvotra.Messages;
  using Velvotra.Serialization;

  [DataContract]
  public class Guarantee : ISerializableListItem, Velvotra.Serialization.ISerializable {
    private bool _isChanged;
    /// <summary>
    /// Reads the whole record, so the stream is left positioned just after it.
    /// </summary>
    public Guarantee(Stream stream) {
      Read(stream);
    }

    /// <summary>
    /// Consumes fields in exactly the order Write emits them. A false flag leaves the property at
    /// its default, so absent values stay null. The reader is not disposed, which leaves the stream
    /// open for callers that read more afterwards, such as LotGuarantee.
    /// </summary>
    public void Read(Stream stream) {
      var _reader = new BinaryReader(stream);

      if (_reader.ReadBoolean() == true) {
        ID = _reader.ReadInt32();
      }

      if (_reader.ReadBoolean() == true) {
        LotId = _reader.ReadInt32();
      }

      if (_reader.ReadBoolean() == true) {
        Sum = _reader.ReadDecimal();
      }

      if (_reader.ReadBoolean()) {
        LotSum = _reader.ReadDecimal();
      }

      if (_reader.ReadBoolean() == true) {
        CurrentAccount = _reader.ReadString();
      }

      if (_reader.ReadBoolean() == true) {
        PersonalAccount = _reader.ReadString();
      }

      if (_reader.ReadBoolean() == true) {
        BIK = _reader.ReadString();
      }

      if (_reader.ReadBoolean() == true) {
        Description = _reader.ReadString();
      }

      if (_reader.ReadBoolean() == true) {
        OtherInformation = _reader.ReadString();
      }

      if (_reader.ReadBoolean() == true) {
        BankName = _reader.ReadString();
      }

      if (_reader.ReadBoolean() == true) {
        CorrespondentAccount = _reader.ReadString();
      }

      if (_reader.ReadBoolean()) {
        Percent = _reader.ReadDecimal();
      }

      // These three values are always present, with no flag before them.
      IsDeleted = _reader.ReadBoolean();
      IsChanged = _reader.ReadBoolean();
      // The cast accepts any int, including one not named in GuaranteeTypes.
      GuaranteeType = (GuaranteeTypes)_reader.ReadInt32();
    }

    /// <summary>
    /// ID, LotId, LotSum and CorrespondentAccount stay null, so IsNew is true for a guarantee built
    /// here.
    /// </summary>
    public Guarantee(decimal? sum, string currentAccount, string personalAccount, string bik, string description,
        string otherInformation, string bankName, decimal? percent = null) {
      Sum = sum;
      CurrentAccount = currentAccount;
      PersonalAccount = personalAccount;
      BIK = bik;
      Description = description;
      OtherInformation = otherInformation;
      BankName = bankName;
      Percent = percent;
    }

    /// <summary>
    /// Skips DBNull columns, leaving each such property at its default. Non-null values are unboxed
    /// with direct casts, so a column of another type, such as a long Guarantee_Id, throws
    /// InvalidCastException. LotId, LotSum and GuaranteeType are not read from the row, so
    /// GuaranteeType keeps the enum's zero value.
    /// </summary>
    public Guarantee(DataRow guaranteeRow)
    {
      if (!guaranteeRow.IsNull("Guarantee_Id")) this.ID = (int)guaranteeRow["Guarantee_Id"];
      if (!guaranteeRow.IsNull("Sum")) this.Sum = (decimal)guaranteeRow["Sum"];
      if (!guaranteeRow.IsNull("CurrentAccount")) this.CurrentAccount = (string)guaranteeRow["CurrentAccount"];
      if (!guaranteeRow.IsNull("PersonalAccount")) this.PersonalAccount = (string)guaranteeRow["PersonalAccount"];
      if (!guaranteeRow.IsNull("BIK")) this.BIK = (string)guaranteeRow["BIK"];
      if (!guaranteeRow.IsNull("Description")) this.Description = (string)guaranteeRow["Description"];
      if (!guaranteeRow.IsNull("OtherInformation")) this.OtherInformation = (string)guaranteeRow["OtherInformation"];
      if (!guaranteeRow.IsNull("BankName")) this.BankName = (string)guaranteeRow["BankName"];
      if (!guaranteeRow.IsNull("CorrespondentAccount")) this.CorrespondentAccount = (string)guaranteeRow["CorrespondentAccount"];
      if (!guaranteeRow.IsNull("Percent")) this.Percent = (decimal)guaranteeRow["Percent"];
    }
    public Guarantee()
    {
    }

    [DataMember(Name = "ID")]
    public int? ID { get; set; }

    [DataMember(Name = "LotId")]
    public int? LotId { get; set; }

    [DataMember(Name = "IsDeleted")]
    public bool IsDeleted { get; set; }

    [DataMember(Name = "Sum")]
    public decimal? Sum { get; set; }

    [DataMember(Name = "LotSum")]
    public decimal? LotSum { get; set; }

    [DataMember(Name = "CurrentAccount")]
    public string CurrentAccount { get; set; }

    [DataMember(Name = "PersonalAccount")]
    public string PersonalAccount { get; set; }

    [DataMember(Name = "BIK")]
    public string BIK { get; set; }

    [DataMember(Name = "Description")]
    public string Description { get; set; }

    [DataMember(Name = "OtherInformation")]
    public string OtherInformation { get; set; }

    [DataMember(Name = "BankName")]
    public string BankName { get; set; }

    [DataMember(Name = "CorrespondentAccount")]
    public string CorrespondentAccount { get; set; }

    [DataMember(Name = "Percent")]
    public decimal? Percent { get; set; }

    /// <summary>
    /// Each optional value is written as a bool flag, followed by the value only when the flag is
    /// true. For example, ID = 5 gives true and then four bytes, while ID = null gives a single
    /// false. Strings are tested with IsNullOrEmpty, so an empty string is written as absent and
    /// reads back as null.
    /// </summary>
    public void Write(Stream stream)
    {
      var _writer = new BinaryWriter(stream);

      _writer.Write(ID != null);
      if (ID != null) {
        _writer.Write((int)ID);
      }

      _writer.Write(LotId != null);
      if (LotId != null) {
        _writer.Write((int)LotId);
      }

      _writer.Write(Sum != null);
      if (Sum != null) {
        _writer.Write((decimal)Sum);
      }

      _writer.Write(LotSum != null);
      if (LotSum != null) {
        _writer.Write((decimal)LotSum);
      }

      _writer.Write(!string.IsNullOrEmpty(CurrentAccount));
      if (!string.IsNullOrEmpty(CurrentAccount)) {
        _writer.Write(CurrentAccount);
      }

      _writer.Write(!string.IsNullOrEmpty(PersonalAccount));
      if (!string.IsNullOrEmpty(PersonalAccount)) {
        _writer.Write(PersonalAccount);
      }

      _writer.Write(!string.IsNullOrEmpty(BIK));
      if (!string.IsNullOrEmpty(BIK)) {
        _writer.Write(BIK);
      }

      _writer.Write(!string.IsNullOrEmpty(Description));
      if (!string.IsNullOrEmpty(Description)) {
        _writer.Write(Description);
      }

      _writer.Write(!string.IsNullOrEmpty(OtherInformation));
      if (!string.IsNullOrEmpty(OtherInformation)) {
        _writer.Write(OtherInformation);
      }

      _writer.Write(!string.IsNullOrEmpty(BankName));
      if (!string.IsNullOrEmpty(BankName)) {
        _writer.Write(BankName);
      }

      _writer.Write(!string.IsNullOrEmpty(CorrespondentAccount));
      if (!string.IsNullOrEmpty(CorrespondentAccount)) {
        _writer.Write(CorrespondentAccount);
      }

      _writer.Write(Percent != null);
      if (Percent != null) {
        _writer.Write((decimal)Percent);
      }

      // These three are written unconditionally, matching the unflagged reads at the end of Read.
      _writer.Write(IsDeleted);
      _writer.Write(IsChanged);
      _writer.Write((int)GuaranteeType);
    }

    /// <summary>
    /// Returns a new Guarantee read from the stream; this instance is not changed.
    /// </summary>
    public ISerializableListItem OutRead(Stream stream)
    {
      return new Guarantee(stream);
    }

    public bool IsNew
    {
      get
      {
        // A missing or negative ID counts as new: ID = -1 or null gives true, and ID = 0 gives
        // false.
        return !this.ID.HasValue || this.ID < 0;
      }
    }

    public bool IsChanged
    {
      get
      {
        return this._isChanged;
      }

      set
      {
        this._isChanged = value;
      }
    }
    
    public GuaranteeTypes GuaranteeType { get; set; }

    /// <summary>
    /// Clears only IsChanged; IsDeleted and all values are kept.
    /// </summary>
    public void ApplyChanges()
    {
      this.IsChanged = false;
    }

    /// <summary>
    /// Zeroes Sum and Percent and flags the record instead of removing it. A deleted guarantee
    /// therefore still serializes, with IsDeleted true and both amounts written as present zeros.
    /// </summary>
    public void Delete()
    {
      this.Percent = 0;
      this.Sum = 0;
      this.IsDeleted = true;
    }
  }
}

/*
 * Carries a quotation request in two forms: data-contract members for contract serialization, and
 * a hand-written binary layout. The request covers organization, candidate, registration number,
 * offer price, dates and lot. The binary layout is read by the Stream constructor and produced by
 * Write, and both must list the same fields in the same order and types. Nullable dates go out as
 * tick counts with 0 meaning null, and the unit state travels between the cover-open date and the
 * lot fields. Apart from the constructors, State changes only through Delete, SetUnchanged and
 * SetChanged.
 */
using System;
using System.IO;
using Velvotra.Serialization;
using Velvotra.Common;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities {
  [DataContract]
  public class QuotationQuery : ISerializable {
    /// <summary>
    /// ИД документа
    /// </summary>
    [DataMember(Name = "Id")] public int Id { get { return _id; } set { _id = value; } }

    /// <summary>
    /// УНП организации
    /// </summary>
    [DataMember(Name = "INN")] public string INN { get { return _inn; } set { _inn = value; } }

    /// <summary>
    /// Код организации
    /// </summary>
    [DataMember(Name = "CompCode")] public string CompCode { get { return _compCode; } set { _compCode = value; } }

    /// <summary>
    /// Номер рег. карточки
    /// </summary>
    [DataMember(Name = "RegNumber")]
    public string RegNumber {
      get { return _regNumber; }
      set { _regNumber = value; }
    }

    /// <summary>
    /// Номер рег карточки
    /// </summary>
    [DataMember(Name = "Number")]
    public int Number {
      get {
        try {
          // Drops the first five and last five characters of the registration number and parses
          // the rest: for "ABCDE123FGHIJ" (13 chars), Substring(5, 3) gives "123", so Number is
          // 123. Any failure returns 0, including a null value, fewer than ten characters
          // (negative length), exactly ten (an empty string fails to parse) or a non-numeric
          // middle.
          return Convert.ToInt32(_regNumber.Substring(5, _regNumber.Length - 10));
        }
        catch {
          return default(int);
        }
      }
      // The empty setter lets serializers assign Number without effect; the getter always
      // recomputes it from the registration number.
      private set { }
    }



    /// <summary>
    /// Предлагаемая цена или скидка
    /// </summary>
    [DataMember(Name = "OfferPrice")]
    public decimal OfferPrice {
      get { return _offerPrice; }
      set { _offerPrice = value; }
    }

    /// <summary>
    /// Дата обложки
    /// </summary>
    [DataMember(Name = "CoverDate")] public DateTime? CoverDate { get { return _coverDate; } set { _coverDate = value; } }

    /// <summary>
    /// Количество страниц обложки
    /// </summary>
    [DataMember(Name = "NumberOfPages")]
    public int NumberOfPages
    {
      get { return _numberOfPages; }
      set { _numberOfPages = value; }
    }

    /// <summary>
    /// Прочая информация 
    /// </summary>
    [DataMember(Name = "OtherInformation")]
    public string OtherInformation
    {
      get { return _otherInformation; }
      set { _otherInformation = value; }
    }

    /// <summary>
    /// Наименование кандидата
    /// </summary>
    [DataMember(Name = "CandidateName")]
    public string CandidateName {
      get { return _candidateName; }
      set { _candidateName = value; }
    }

    /// <summary>
    /// ИД кандидата
    /// </summary>
    [DataMember(Name = "CandidateId")]
    public int CandidateId {
      get { return _candidateId; }
      set { _candidateId = value; }
    }

    /// <summary>
    /// Наименование организации
    /// </summary>
    [DataMember(Name = "OrganizationName")]
    public string OrganizationName
    {
      get { return _organizationName; }
      set { _organizationName = value; }
    }

    /// <summary>
    /// Дата окончания котировок
    /// </summary>
    [DataMember(Name = "BiddingEndDate")] public DateTime? BiddingEndDate { get { return _biddingEndDate; } set { _biddingEndDate = value; } }

    /// <summary>
    /// Дата рассмотрения предложения
    /// </summary>
    [DataMember(Name = "OfferConsideringDate")] public DateTime? OfferConsideringDate { get { return _offerConsideringDate; } set { _offerConsideringDate = value; } }

    /// <summary>
    /// Номер документа заявки в реестре ОС
    /// </summary>
    [DataMember(Name = "ReestrNumberOS")]
    public string ReestrNumberOS
    {
      get { return _reestrNumberOS; }
      set { _reestrNumberOS = value; }
    }

    /// <summary>
    /// Номер документа конкурса
    /// </summary>
    [DataMember(Name = "CompName")]
    public string CompName {
      get { return _compName; }
      set { _compName = value; }
    }

    /// <summary>
    /// Начальная цена
    /// </summary>
    [DataMember(Name = "Sum")]
    public decimal? Sum {
      get { return _sum; }
      set { _sum = value; }
    }

    /// <summary>
    /// Имя пользователя
    /// </summary>
    [DataMember(Name = "UserName")]
    public string UserName
    {
      get { return _userName; }
      set { _userName = value; }
    }

    /// <summary>
    /// Заказчик
    /// </summary>
    [DataMember(Name = "Customers")]
    public string Customers
    {
      get { return _customers; }
      set { _customers = value; }
    }

    /// <summary>
    /// Номер файла котировочной заявки
    /// </summary>
    [DataMember(Name = "FileNumber")]
    public int FileNumber
    {
      get { return _fileNumber; }
      set { _fileNumber = value; }
    }

    /// <summary>
    /// Тип
    /// </summary>
    [DataMember(Name = "Type")]
    public int Type
    {
      get { return _type; }
      set { _type = value; }
    }

    /// <summary>
    /// Отправлено исполнителю
    /// </summary>
    [DataMember(Name = "SentToPerformer")]
    public bool SentToPerformer
    {
      get { return _sentToPerformer; }
      set { _sentToPerformer = value; }
    }

    /// <summary>
    /// Дата вскрытия конверта с коммерческим предложением
    /// </summary>
    [DataMember(Name = "CoverOpenDate")]
    public DateTime? CoverOpenDate {
      get { return _coverOpenDate; }
      set { _coverOpenDate = value; }
    }

    /// <summary>
    /// ИД лота
    /// </summary>
    [DataMember(Name = "Lot_Id")]
    public int Lot_Id {
      get { return _lot_Id; }
      set { _lot_Id = value; }
    }

    /// <summary>
    /// Номер лота
    /// </summary>
    [DataMember(Name = "Lot_Number")]
    public int Lot_Number {
      get { return _lot_Number; }
      set { _lot_Number = value; }
    }

    /// <summary>
    /// Открытая обложка
    /// </summary>
    [DataMember(Name = "PublicCover")]
    public bool PublicCover
    {
      get { return _publicCover; }
      set { _publicCover = value; }
    }

    /// <summary>
    /// The private setter keeps outside code to the three methods below, while the data-contract
    /// attribute lets contract serialization restore the value.
    /// </summary>
    [DataMember(Name = "State")] public UnitState State { get; private set; }
    public void Delete() {
      State = UnitState.Deleted;
    }

    public void SetUnchanged() {
      State = UnitState.Unchanged;
    }

    public void SetChanged() {
      State = UnitState.Changed;
    }

    /// <summary>
    /// Id-type fields start at -1 when nothing is supplied. String fields start empty, so a freshly
    /// constructed instance has a value for every string Write emits.
    /// </summary>
    [DataMember(Name = "_id")] private int _id = -1;
    [DataMember(Name = "_inn")] private string _inn = string.Empty;
    [DataMember(Name = "_compCode")] private string _compCode = string.Empty;
    [DataMember(Name = "_regNumber")] private string _regNumber = string.Empty;
    [DataMember(Name = "_offerPrice")] private decimal _offerPrice;
    /// <summary>
    /// Unlike its neighbours, this field has no DataMember attribute, so contract serialization
    /// carries the cover date only through the CoverDate property. Its default, DateTime.MinValue,
    /// has 0 ticks, which Write emits as the null marker, so a new instance written and read back
    /// gets a null cover date.
    /// </summary>
    private DateTime? _coverDate = DateTime.MinValue;
    [DataMember(Name = "_numberOfPages")] private int _numberOfPages;
    [DataMember(Name = "_otherInformation")] private string _otherInformation = String.Empty; 
    [DataMember(Name = "_candidateName")] private string _candidateName = string.Empty; 
    [DataMember(Name = "_candidateId")] private int _candidateId = -1; 
    [DataMember(Name = "_organizationName")] private string _organizationName = string.Empty;
    [DataMember(Name = "_biddingEndDate")] private DateTime? _biddingEndDate;
    [DataMember(Name = "_offerConsideringDate")] private DateTime? _offerConsideringDate;
    [DataMember(Name = "_reestrNumberOS")] private string _reestrNumberOS = string.Empty;
    [DataMember(Name = "_compName")] private string _compName = string.Empty;
    [DataMember(Name = "_sum")] private decimal? _sum;
    [DataMember(Name = "_userName")] private string _userName = string.Empty;
    [DataMember(Name = "_customers")] private string _customers = string.Empty;
    [DataMember(Name = "_fileNumber")] private int _fileNumber;
    [DataMember(Name = "_type")] private int _type;
    [DataMember(Name = "_sentToPerformer")] private bool _sentToPerformer;
    [DataMember(Name = "_coverOpenDate")] private DateTime? _coverOpenDate;
    [DataMember(Name = "_lot_Id")] private int _lot_Id = -1;
    [DataMember(Name = "_lot_Number")] private int _lot_Number = 1;
    [DataMember(Name = "_publicCover")] private bool _publicCover;


    public QuotationQuery() {
    }

    /// <summary>
    /// Marks the instance Added; the parameterless constructor leaves State at the enum's default
    /// value.
    /// </summary>
    public QuotationQuery(DateTime? coverDate, int registerId) {
      _coverDate = coverDate;
      _id = registerId;
      State = UnitState.Added;
    }

    /// <summary>
    /// Reads fields in exactly the order Write emits them. The reader is not disposed, so the
    /// stream stays open for whatever follows.
    /// </summary>
    public QuotationQuery(Stream stream) {
      var reader = new BinaryReader(stream);
      _id = reader.ReadInt32();
      _inn = reader.ReadString();
      _compCode = reader.ReadString();
      _regNumber = reader.ReadString();
      long coverDateLong = reader.ReadInt64();
      // A tick count of 0 is the null marker, so DateTime.MinValue also comes back as null; the
      // same rule applies to the three other dates below.
      if (coverDateLong == 0)
        _coverDate = null;
      else
        _coverDate = new DateTime(coverDateLong);
      _offerPrice = reader.ReadDecimal();
      _numberOfPages = reader.ReadInt32();
      _otherInformation = reader.ReadString();
      _organizationName = reader.ReadString();
      _candidateName = reader.ReadString();
      _candidateId = reader.ReadInt32();
      long biddingEndDateLong = reader.ReadInt64();
      if (biddingEndDateLong == 0)
        BiddingEndDate = null;
      else
        BiddingEndDate = new DateTime(biddingEndDateLong);
      long offerConsideringDateLong = reader.ReadInt64();
      if (offerConsideringDateLong == 0)
        OfferConsideringDate = null;
      else
        OfferConsideringDate = new DateTime(offerConsideringDateLong);
      ReestrNumberOS = reader.ReadString();
      CompName = reader.ReadString();
      // Sum is stored as a plain decimal, so a null Sum is written as 0 and reads back as 0, not
      // null.
      Sum = reader.ReadDecimal();
      UserName = reader.ReadString();
      Customers = reader.ReadString();
      FileNumber = reader.ReadInt32();
      _type = reader.ReadInt32();
      _sentToPerformer = reader.ReadBoolean();
      long coverOpenDateLong = reader.ReadInt64();
      if (coverOpenDateLong == 0)
        _coverOpenDate = null;
      else
        _coverOpenDate = new DateTime(coverOpenDateLong);
      // The state is taken from the stream, so a deserialized instance keeps the state it had when
      // written.
      State = (UnitState)reader.ReadInt32();
      _lot_Id = reader.ReadInt32();
      _lot_Number = reader.ReadInt32();
      _publicCover = reader.ReadBoolean();
    }

    /// <summary>
    /// The BinaryWriter is neither disposed nor flushed here, which leaves the stream open and
    /// positioned after the last field for the caller.
    /// </summary>
    public void Write(Stream stream) {
      var writer = new BinaryWriter(stream);
      writer.Write(_id);
      writer.Write(_inn);
      writer.Write(_compCode);
      writer.Write(_regNumber);
      // Nullable dates are written as ticks, with 0 for null, mirroring the checks in the stream
      // constructor.
      writer.Write(_coverDate.HasValue ? _coverDate.Value.Ticks : 0);
      writer.Write(_offerPrice);
      writer.Write(_numberOfPages);
      writer.Write(_otherInformation);
      writer.Write(_organizationName);
      writer.Write(_candidateName);
      writer.Write(_candidateId);
      writer.Write(_biddingEndDate.HasValue ? _biddingEndDate.Value.Ticks : 0);
      writer.Write(_offerConsideringDate.HasValue ? _offerConsideringDate.Value.Ticks : 0);
      writer.Write(_reestrNumberOS);
      writer.Write(_compName);
      writer.Write(_sum.HasValue ? _sum.Value : 0.0m);
      writer.Write(_userName);
      writer.Write(_customers);
      writer.Write(_fileNumber);
      writer.Write(_type);
      writer.Write(_sentToPerformer);
      writer.Write(_coverOpenDate.HasValue? _coverOpenDate.Value.Ticks : 0);
      // State is written as an int between the cover-open date and the lot fields; moving it would
      // shift every later read.
      writer.Write((int)State);
      writer.Write(_lot_Id);
      writer.Write(_lot_Number);
      writer.Write(_publicCover);
    }
  }
}

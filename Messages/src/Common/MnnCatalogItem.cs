/*
 * Describes a catalog drug entry keyed by CatalogMnnId, with its registration number, name,
 * release form, an optional linked Okpd catalog item and optional flags, and serializes it in a
 * fixed binary order. The BinaryReader constructor and Write(BinaryWriter) must stay in step. The
 * order is five fixed fields, then flag-prefixed Okpd, IsJnvlp and IsNarcotic, then two plain
 * strings and two nullable strings. OkpdId is not stored on its own but routed through the Okpd
 * item, and OkpdCode and OkpdName read straight from it.
 */
using Velvotra.Common;
using Velvotra.Messages.Catalog;
using Velvotra.Serialization;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Common
{
    [DataContract]
    public class MnnCatalogItem : ISerializable
    {
        [DataMember(Name = "_catalogMnnId")]
        private int _catalogMnnId;
        [DataMember(Name = "_registrationNumber")]
        private string _registrationNumber;
        [DataMember(Name = "_mnnName")]
        private string _mnnName;
        [DataMember(Name = "_releaseForm")]
        private string _releaseForm;
        [DataMember(Name = "_isManual")]
        private bool _isManual;

        /// <summary>
        /// Leaves ReleaseForm, Okpd and the flags at their defaults.
        /// </summary>
        public MnnCatalogItem(int catalogMnnId, string registrationNumber, string mnnName)
        {
            _catalogMnnId = catalogMnnId;
            _registrationNumber = registrationNumber;
            _mnnName = mnnName;
        }

        [DataMember(Name = "CatalogMnnId")]
        public int CatalogMnnId
        {
            get { return _catalogMnnId; }
            set { _catalogMnnId = value; }
        }

        [DataMember(Name = "RegistrationNumber")]
        public string RegistrationNumber
        {
            get { return _registrationNumber; }
            private set { _registrationNumber = value; }
        }

        [DataMember(Name = "MnnName")]
        public string MnnName
        {
            get { return _mnnName; }
            set { _mnnName = value; }
        }

        [DataMember(Name = "ReleaseForm")]
        public string ReleaseForm
        {
            get { return _releaseForm; }
            set { _releaseForm = value; }
        }

        [DataMember(Name = "IsManual")]
        public bool IsManual
        {
            get { return _isManual; }
            set { _isManual = value; }
        }

        [DataMember(Name = "OkpdId")]
        public int? OkpdId
        {
            get 
            {
                // The lifted comparison is false when Okpd is null, so a missing item or a
                // negative Id both yield null; an Id of 0 is returned as 0.
                if (Okpd?.Id >= 0)
                {
                    return Okpd.Id;
                }
                return null;
            }

            set
            {
                // Creates an empty item on demand and stores null as -1, so null round-trips:
                // OkpdId = null on a fresh instance gives Okpd.Id = -1, and reading OkpdId returns
                // null.
                if (Okpd == null)
                {
                    Okpd = new CatalogItem();
                }
                Okpd.Id = value ?? -1;
            }
        }

        public string OkpdCode
        {
            get
            {
                return Okpd?.Code;
            }
        }

        public string OkpdName
        {
            get
            {
                return Okpd?.Name;
            }
        }

        /// <summary>
        /// Наименование ОКПД2 для отображения
        /// </summary>
        [DataMember(Name = "OkpdDisplayName")]
        public string OkpdDisplayName { get; set; }

        public string UrlOs { get; set; }

        public string UrlESKLP { get; set; }

        public CatalogItem Okpd { get; set; }

        public bool? IsJnvlp { get; set; }

        public bool? IsNarcotic { get; set; }

        public string MnnDrugCode { get; set; }

        public MnnCatalogItem(Stream stream)
            : this(new BinaryReader(stream))
        {

        }

        public MnnCatalogItem(BinaryReader reader)
        {
            _catalogMnnId = reader.ReadInt32();
            _registrationNumber = reader.ReadString();
            _mnnName = reader.ReadString();
            _releaseForm = reader.ReadString();
            _isManual = reader.ReadBoolean();

            // When its presence flag is true, Okpd reads its own record from the same reader.
            if (reader.ReadBoolean())
            {
                Okpd = new CatalogItem(reader);
            }

            if (reader.ReadBoolean())
            {
                IsJnvlp = reader.ReadBoolean();
            }
            if (reader.ReadBoolean())
            {
                IsNarcotic = reader.ReadBoolean();
            }

            // These plain strings come back as empty rather than null, because Write substitutes
            // an empty string for null.
            MnnDrugCode = reader.ReadString();

            OkpdDisplayName = reader.ReadString();

            UrlOs = reader.ReadNullableString();

            UrlESKLP = reader.ReadNullableString();
        }

        /// <summary>
        /// Leaves every field at its default, including a null Okpd.
        /// </summary>
        public MnnCatalogItem()
        {
        }

        public void Write(Stream stream)
        {
            Write(new BinaryWriter(stream));
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(_catalogMnnId);
            // Null strings are written as empty because BinaryWriter.Write(string) rejects null;
            // only UrlOs and UrlESKLP keep null, through the nullable helpers.
            writer.Write(_registrationNumber ?? string.Empty);
            writer.Write(_mnnName ?? string.Empty);
            writer.Write(_releaseForm ?? string.Empty);
            writer.Write(_isManual);
            writer.Write(Okpd != null);
            // The flag written just above tells the reader whether Okpd's own record follows.
            Okpd?.Write(writer);
            writer.Write(IsJnvlp != null);
            if (IsJnvlp != null)
            {
                writer.Write(IsJnvlp.Value);
            }
            writer.Write(IsNarcotic != null);
            if (IsNarcotic != null)
            {
                writer.Write(IsNarcotic.Value);
            }
            writer.Write(MnnDrugCode ?? string.Empty);
            writer.Write(OkpdDisplayName ?? string.Empty);
            writer.WriteNullable(UrlOs);
            writer.WriteNullable(UrlESKLP);
        }
    }
}

/*
 * Holds a payment period, its determination order, a list of CatalogCrossLink entries and a
 * days-type id, plus a display caption derived from the list. The stream constructor and Write
 * share one binary layout: a presence flag and the period, the order text, a count followed by
 * each link, then the days-type id.
 */
using Velvotra.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Velvotra.Messages.Entities
{
    public class PaymentPeriodOdd : ISerializable
    {
        private int? _paymentPeriod;

        public int? PaymentPeriod
        {
            get { return _paymentPeriod; }
            set { _paymentPeriod = value; }
        }

        private string _determinationOrder;

        public string DeterminationOrder
        {
            get { return _determinationOrder; }
            set { _determinationOrder = value; }
        }


        private List<CatalogCrossLink> _okpd2s = new List<CatalogCrossLink>();

        public List<CatalogCrossLink> Okpd2s
        {
            get { return _okpd2s; }
            set { _okpd2s = value; }
        }

        private int _paymentPeriod_DaysType_Id;

        public int PaymentPeriod_DaysType_Id
        {
            get { return _paymentPeriod_DaysType_Id; }
            set { _paymentPeriod_DaysType_Id = value; }
        }

        public string OkpdNameDisplay
        {
            get
            {
                // A single link shows its own DisplayName. Zero or several links show a list
                // caption with the count; for example, three links give a caption ending in "(3)".
                if (Okpd2s.Count == 1)
                {
                    return Okpd2s[0].DisplayName;
                }
                else
                {
                    return string.Format("Список товаров, работ, услуг ({0})", Okpd2s.Count);
                }
            }
        }


        public PaymentPeriodOdd() { }

        /// <summary>
        /// PaymentPeriod_DaysType_Id is not set here and stays 0.
        /// </summary>
        public PaymentPeriodOdd(int paymentPeriod, string determinationOrder, List<CatalogCrossLink> okpd2s)
        {
            PaymentPeriod = paymentPeriod;
            DeterminationOrder = determinationOrder;
            Okpd2s = okpd2s;

        }


        public PaymentPeriodOdd(System.IO.Stream stream)
        {
            var reader = new System.IO.BinaryReader(stream);

            if (reader.ReadBoolean())
            {
                _paymentPeriod = reader.ReadInt32();
            }

            _determinationOrder = reader.ReadString();

            var okpd2sCount = reader.ReadInt32();
            for (int i = 0; i < okpd2sCount; i++)
            {
                // Links are appended to the list created by the field initializer, which starts
                // empty for this instance.
                _okpd2s.Add(new CatalogCrossLink(stream));
            }

            _paymentPeriod_DaysType_Id = reader.ReadInt32();

        }

        public void Write(System.IO.Stream stream)
        {
            var writer = new System.IO.BinaryWriter(stream);

            writer.Write(_paymentPeriod.HasValue);
            if (_paymentPeriod.HasValue)
            {
                writer.Write(_paymentPeriod.Value);
            }

            // A null order is written as an empty string, so it reads back as "" rather than null.
            writer.Write(_determinationOrder ?? string.Empty);

            writer.Write(_okpd2s.Count);
            foreach (var p in _okpd2s)
            {
                p.Write(stream);
            }

            writer.Write(_paymentPeriod_DaysType_Id);
        }
    }
}

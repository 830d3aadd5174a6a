/*
 * Splits a 36-character identification code into six fixed-width parts of 2, 20, 4, 3, 4 and 3
 * characters, and the IdentificationCode property joins them back into one string.
 */
using System;

namespace Velvotra.Messages.Entities
{
    public class IdentificationCodeClass
    {
        public IdentificationCodeClass(string code, int? purchaseNumber, int? purchaseNumberInPlan)
        {
            // Right-pads short codes with '0' up to 36 characters; for example, a 30-character
            // code gains six zeros. Characters past position 36 are kept but ignored below. A null
            // code throws here.
            if (code.Length < 36)
                code += new string('0', 36 - code.Length);

            // After padding, the length is at least 36, so none of the fallback branches is ever
            // taken.
            Year = code.Length >= 2 ? code.Substring(0, 2) : "00";
            CustomerIKU = code.Length >= 22 ? code.Substring(2, 20) : new string('0', 20);
            // An explicit purchaseNumber wins over the digits at positions 22–25. Non-digit text
            // there makes Convert.ToInt32 throw FormatException.
            PurchaseNumber = purchaseNumber ?? (code.Length >= 26 ? Convert.ToInt32(code.Substring(22, 4)) : 0);
            PurchaseNumberInPlan = purchaseNumberInPlan ?? (code.Length >= 26 ? Convert.ToInt32(code.Substring(26, 3)) : 0);
            Okpd2 = code.Substring(29, 4);
            Kvr = code.Substring(33, 3);
        }

        public IdentificationCodeClass(string code) : this(code, null, null)
        {
        }

        public override string ToString()
        {
            return IdentificationCode;
        }

        public string IdentificationCode
        {
            get
            {
                // Numbers are zero-padded, so PurchaseNumber 7 becomes "0007"; a value above 9999
                // makes the result longer than 36 characters.
                return string.Concat(
                    Year,
                    CustomerIKU,
                    PurchaseNumber.HasValue ? PurchaseNumber.Value.ToString("0000") : "0000",
                    PurchaseNumberInPlan.HasValue ? PurchaseNumberInPlan.Value.ToString("000") : "000",
                    Okpd2,
                    Kvr);
            }
        }

        public string Year { get; set; }

        public string CustomerIKU { get; set; }

        public int? PurchaseNumber { get; set; }

        public int? PurchaseNumberInPlan { get; set; }

        public string Okpd2 { get; set; }

        public string Kvr { get; set; }
    }
}

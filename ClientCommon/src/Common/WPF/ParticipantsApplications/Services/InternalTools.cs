using System;
using System.Linq;

namespace Velvotra.Common.WPF.ParticipantsApplications.Services
{
    /// <summary>
    /// Builds the registry numbers of bids according to regional rules. The branch is chosen by the
    /// SystemUUID parameter.
    /// </summary>
    public static class InternalTools
    {
        /// <summary>
        /// Заполнить регистрационный номер согласно правилам региона 
        /// </summary>
        /// <param name="regionDll">Описание агента</param>
        /// <param name="compNumber">Регистрационный номер торгов</param>
        /// <param name="last">Регистрационный номер последней заявки</param>
        /// <returns>Регистрационный номер заявки</returns>
        public static string CreateRegistryNumber(string regionDll, string compNumber, string last)
        {
            string registryNumber = string.Empty;
            var systemUuId = Parameters.Instance.GetValue("SystemUUID");

            // This system number has the form prefix, sector, two-digit year, then "-ОК", for
            // example "ДКС-000-24-ОК". It is built only for tender numbers that contain "ОК";
            // otherwise the result is empty.
            if (systemUuId == "BE64BBA5-0158-8C77-1ACD4350151F1605")
            {
                if (compNumber.Contains("ОК"))
                {
                    const string org = "ДКС-";
                    string year = DateTime.Now.Year.ToString().Substring(2, 2);
                    string publicSector = "000";
                    registryNumber = org + publicSector + "-" + year + "-ОК";
                }
            }
            // This system uses a sequential number followed by the tender number. For example,
            // last "7-ABC" and tender "XYZ" give "8-XYZ". An empty last number gives "1-XYZ".
            if (systemUuId == "BE64BBF3-ADD9-70AD-CC293F9CD5F3446A")
            {
                int number = 00;
                if (last.Trim() != "")
                {
                    // Assumes last begins with digits followed by a hyphen. Without a hyphen,
                    // IndexOf returns -1 and Substring throws.
                    number = int.Parse(last.Substring(0, last.IndexOf("-")));

                }
                number++;
                registryNumber = number.ToString() + "-" + compNumber;
            }
            // For any other system an empty string is returned, so auto-numbering produces a blank
            // number.
            return registryNumber;
        }
        /// <summary>
        /// Заполнить регистрационный номер согласно правилам региона 
        /// </summary>
        /// <param name="compNumber">Регистрационный номер торгов</param>
        /// <param name="last">Регистрационный номер последней заявки</param>
        /// <returns>Регистрационный номер заявки</returns>
        public static string CreateRegistryNumber(string compNumber, string last)
        {
            return CreateRegistryNumber(String.Empty, compNumber, last);
        }
    }
}

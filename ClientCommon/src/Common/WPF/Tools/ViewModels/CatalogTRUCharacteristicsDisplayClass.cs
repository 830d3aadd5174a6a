/*
 * Builds display text for catalog characteristics from an XML configuration read from Parameters
 * under the key "CatalogTRUCharacteristicsDisplayConfig". Init parses that XML once into a private
 * static instance. Every public method calls Init first and then looks up the characteristic's
 * KindsEisCode and IsRequired in the parsed dictionaries. Manual characteristics, unknown codes
 * and a failed configuration all make the methods return null rather than throw, so callers treat
 * null as "show nothing".
 */
using Velvotra.Messages.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Velvotra.Common;

namespace Velvotra.Common.WPF.Tools.ViewModels
{
    public class CatalogTRUCharacteristicsDisplayClass
    {
        /// <summary>
        /// Stays null until a full parse succeeds, so readers never see a half-filled
        /// configuration.
        /// </summary>
        private static CatalogTRUCharacteristicsDisplayClass Instance;
        /// <summary>
        /// Once set, Init returns at once on every later call, so a bad configuration is not parsed
        /// again and all lookups return null.
        /// </summary>
        private static bool wasException;
        private string StartEndSymbols = "";
        private string Align = "";
        /// <summary>
        /// These three dictionaries are filled together from each CharKind node, so they always
        /// share the same keys; GetToolTip relies on this when it indexes the short map with the
        /// full map's keys.
        /// </summary>
        private Dictionary<string, string> CharKindEisCode2Mode = new Dictionary<string, string>();
        private Dictionary<string, string> CharKindEisCode2ShortDesc = new Dictionary<string, string>();
        private Dictionary<string, string> CharKindEisCode2FullDesc = new Dictionary<string, string>();
        /// <summary>
        /// These two dictionaries share keys in the same way, filled from each IsRequired node.
        /// </summary>
        private Dictionary<string, string> IsRequiredValue2ShortDesc = new Dictionary<string, string>();
        private Dictionary<string, string> IsRequiredValue2FullDesc = new Dictionary<string, string>();
        private bool ShowToolTip = false;
        public static void Init()
        {
            if(Instance!=null || wasException==true)
            {
                return;
            }
            try
            {
                CatalogTRUCharacteristicsDisplayClass display = new CatalogTRUCharacteristicsDisplayClass();

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(Parameters.Instance.GetValue("CatalogTRUCharacteristicsDisplayConfig"));

                // Only the children of the document's last node are read, and element names are
                // matched ignoring case. A node with another name is skipped.
                foreach (XmlNode node in doc.LastChild.ChildNodes)
                {
                    if (node.Name.ToLower() == "Display".ToLower())
                    {
                        display.StartEndSymbols = node.Attributes.Cast<XmlAttribute>().FirstOrDefault(x => x.Name.ToLower() == "StartEndSymbols".ToLower())?.Value ?? "";
                        display.Align = node.Attributes.Cast<XmlAttribute>().FirstOrDefault(x => x.Name.ToLower() == "Align".ToLower())?.Value ?? "";
                        // Becomes true only when the attribute's text equals "true" ignoring case;
                        // a missing attribute leaves it false.
                        display.ShowToolTip = node.Attributes.Cast<XmlAttribute>().FirstOrDefault(x => x.Name.ToLower() == "ShowToolTip".ToLower())?.Value?.ToLower() == "True".ToLower();
                    }
                    if (node.Name.ToLower() == "CharKind".ToLower())
                    {
                        string code = node.Attributes.Cast<XmlAttribute>().FirstOrDefault(x => x.Name.ToLower() == "EisCode".ToLower())?.Value ?? "";
                        string mode = node.Attributes.Cast<XmlAttribute>().FirstOrDefault(x => x.Name.ToLower() == "Mode".ToLower())?.Value ?? "";
                        string shortDesc = node.Attributes.Cast<XmlAttribute>().FirstOrDefault(x => x.Name.ToLower() == "ShortDesc".ToLower())?.Value ?? "";
                        string fullDesc = node.Attributes.Cast<XmlAttribute>().FirstOrDefault(x => x.Name.ToLower() == "FullDesc".ToLower())?.Value ?? "";
                        // Dictionary.Add throws on a repeated EisCode, and the catch below then
                        // disables the whole class. A CharKind node with no EisCode is stored
                        // under the empty key.
                        display.CharKindEisCode2Mode.Add(code, mode);
                        display.CharKindEisCode2ShortDesc.Add(code, shortDesc);
                        display.CharKindEisCode2FullDesc.Add(code, fullDesc);
                    }
                    if (node.Name.ToLower() == "IsRequired".ToLower())
                    {
                        string value = node.Attributes.Cast<XmlAttribute>().FirstOrDefault(x => x.Name.ToLower() == "Value".ToLower())?.Value ?? "";
                        string shortDesc = node.Attributes.Cast<XmlAttribute>().FirstOrDefault(x => x.Name.ToLower() == "ShortDesc".ToLower())?.Value ?? "";
                        string fullDesc = node.Attributes.Cast<XmlAttribute>().FirstOrDefault(x => x.Name.ToLower() == "FullDesc".ToLower())?.Value ?? "";
                        display.IsRequiredValue2ShortDesc.Add(value, shortDesc);
                        display.IsRequiredValue2FullDesc.Add(value, fullDesc);
                    }
                }

                Instance = display;
            }
            catch
            {
                Instance = null;
                wasException = true;
                return;
            }
        }

        public static string GetToolTip(TruCharacteristic characteristic)
        {
            Init();
            if (characteristic==null 
                || characteristic.IsManual==true 
                || Instance==null 
                || characteristic.KindsEisCode==null)
            {
                return null;
            }
            // Keys are compared with the default case-sensitive comparer, against
            // IsRequired.ToString(), so the config's Value text must match that text exactly.
            if (!Instance.CharKindEisCode2FullDesc.ContainsKey(characteristic.KindsEisCode)
                || !Instance.IsRequiredValue2FullDesc.ContainsKey(characteristic.IsRequired.ToString()))
            {
                return null;
            }
            if (!Instance.ShowToolTip)
            {
                return null;
            }
            // The result is the matching full descriptions, a blank line, then a legend of every
            // IsRequired entry and every CharKind entry as "short full". For example, IsRequired
            // "True" mapped to "*"/"Required" and EisCode "A" mapped to "F"/"Fixed" give
            // "Required; Fixed", a blank line, "* Required", then "F Fixed".
            return "" 
                + Instance.IsRequiredValue2FullDesc[characteristic.IsRequired.ToString()]+ "; "
                + Instance.CharKindEisCode2FullDesc[characteristic.KindsEisCode] +"\r\n"
                + "\r\n"
                + String.Join("\r\n",Instance.IsRequiredValue2FullDesc.Select(x=>Instance.IsRequiredValue2ShortDesc[x.Key]+" "+x.Value))
                +"\r\n"
                + String.Join("\r\n", Instance.CharKindEisCode2FullDesc.Select(x => Instance.CharKindEisCode2ShortDesc[x.Key] + " " + x.Value));
        }
        public static string GetMode(TruCharacteristic characteristic)
        {
            Init();
            if (characteristic == null
                || characteristic.IsManual == true
                || Instance == null
                || characteristic.KindsEisCode == null)
            {
                return null;
            }
            // A CharKind node without a Mode attribute maps to the empty string, not null.
            if (!Instance.CharKindEisCode2Mode.ContainsKey(characteristic.KindsEisCode))
            {
                return null;
            }
            return Instance.CharKindEisCode2Mode[characteristic.KindsEisCode];
        }
        public static string GetShortDesc(TruCharacteristic characteristic, string align)
        {
            Init();
            if (characteristic == null
                || characteristic.IsManual == true
                || Instance == null
                || characteristic.KindsEisCode == null
                || align?.ToLower()!=Instance.Align?.ToLower())
            {
                return null;
            }
            if (!Instance.CharKindEisCode2ShortDesc.ContainsKey(characteristic.KindsEisCode) 
                || !Instance.IsRequiredValue2ShortDesc.ContainsKey(characteristic.IsRequired.ToString()))
            {
                return null;
            }
            // The first and last characters of StartEndSymbols wrap the short codes, then the
            // version is appended. With "[]", "*", "F" and version 5 the result is "[*F](версия
            // КТРУ 5)".
            return ""
                + Instance.StartEndSymbols?.FirstOrDefault()
                + Instance.IsRequiredValue2ShortDesc[characteristic.IsRequired.ToString()] 
                + Instance.CharKindEisCode2ShortDesc[characteristic.KindsEisCode]
                + Instance.StartEndSymbols?.LastOrDefault()
                + String.Format("(версия КТРУ {0})",characteristic.VersionKTRU);
        }
    }
}

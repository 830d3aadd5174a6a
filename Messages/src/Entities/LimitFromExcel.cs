/*
 * One treasury limit row from a user-loaded file: identifying codes (INN, KPP, ADM, KFO, KBK), an
 * amount, and year fields, serialised to and from a binary stream in declaration order. GetCopy
 * copies the codes and the period bounds but not Sum or Year.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Класс содержит информацию об информации из файла загруженного пользователем, по лимиту казначейства
    /// </summary>
    [DataContract]
    public class LimitFromExcel : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "INN")]
        public string INN { get; set; }

        [DataMember(Name = "KPP")]
        public string KPP { get; set; }

        [DataMember(Name = "ADM")]
        public string ADM { get; set; }

        [DataMember(Name = "KFO")]
        public string KFO { get; set; }

        [DataMember(Name = "KBK")]
        public string KBK { get; set; }

        [DataMember(Name = "Sum")]
        public decimal Sum { get; set; }
        
        [DataMember(Name = "Year")]
        public int Year { get; set; }

        [DataMember(Name = "PeriodStartYear")]
        public int PeriodStartYear { get; set; }

        [DataMember(Name = "PeriodEndYear")] 
        public int PeriodEndYear { get; set; }


        #region Методы ISerializable

        public LimitFromExcel()
        {
        }

        /// <summary>
        /// Reads five strings, a decimal and then three Int32 values; this order must match Write
        /// exactly.
        /// </summary>
        public LimitFromExcel(Stream stream)
        {
            var binaryReader = new BinaryReader(stream);

            INN = binaryReader.ReadString();
            KPP = binaryReader.ReadString();
            ADM = binaryReader.ReadString();
            KFO = binaryReader.ReadString();
            KBK = binaryReader.ReadString();
            // BinaryReader reads the decimal as the 16 bytes that BinaryWriter.Write(decimal)
            // produces.
            Sum = binaryReader.ReadDecimal();
            Year = binaryReader.ReadInt32();
            PeriodStartYear = binaryReader.ReadInt32();
            PeriodEndYear = binaryReader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            var binaryWriter = new BinaryWriter(stream);

            // Null strings are written as empty, so after a round trip they are "" rather than
            // null.
            binaryWriter.Write(INN ?? string.Empty);
            binaryWriter.Write(KPP ?? string.Empty);
            binaryWriter.Write(ADM ?? string.Empty);
            // A null KFO is written as "00" rather than empty, so it reads back as "00".
            binaryWriter.Write(KFO ?? "00");
            binaryWriter.Write(KBK ?? string.Empty);
            binaryWriter.Write(Sum);
            binaryWriter.Write(Year);
            binaryWriter.Write(PeriodStartYear);
            binaryWriter.Write(PeriodEndYear);
        }

        #endregion

        /// <summary>
        /// Метод реализует клонирование объекта по части полей
        /// </summary>
        public LimitFromExcel GetCopy()
        {
            // Sum and Year are not copied, so the copy always has Sum 0 and Year 0 whatever the
            // source holds. The string fields are shared references.
            return new LimitFromExcel()
                {
                    INN = INN,
                    KPP = KPP,
                    ADM = ADM,
                    KFO = KFO,
                    KBK = KBK,
                    PeriodStartYear = PeriodStartYear,
                    PeriodEndYear = PeriodEndYear
                };
        }
    }
}

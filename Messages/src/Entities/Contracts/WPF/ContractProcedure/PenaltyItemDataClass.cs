using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure
{
    /// <summary>
    /// Данные о пени, штрафы
    /// </summary>
    [DataContract]
    public class PenaltyItemDataClass : BaseDataClass
    {
        /// <summary>
        /// Данные по начислению пени, штрафов
        /// </summary>
        [DataMember(Name = "PenaltyAcrualData")]
        public PenaltyAcrualDataClass PenaltyAcrualData { get; set; }

        /// <summary>
        /// Данные о возврате пени(штрафа) по контракту
        /// </summary>
        [DataMember(Name = "PenaltyReturnData")]
        public PenaltyReturnDataClass PenaltyReturnData { get; set; }

        /// <summary>
        /// конструктор
        /// </summary>
        public PenaltyItemDataClass()
        {
        }

        /// <summary>
        /// конструктор
        /// </summary>
        /// <param name="stream"></param>
        public PenaltyItemDataClass(Stream stream) : base()
        {
            // Both nested parts are optional and are read from the same stream after the base
            // part.
            Read(stream);
        }
        /// <summary>
        /// Чтение
        /// </summary>
        /// <param name="stream"></param>
        public override void Read(Stream stream)
        {

            base.Read(stream);
            // A true flag means a full accrual record follows immediately in the stream; false
            // means it is absent and stays null.
            if(_reader.ReadBoolean())
            {
                PenaltyAcrualData = new PenaltyAcrualDataClass(stream);

            }
            // The return flag is read only after the accrual record has been fully consumed, since
            // both share one stream.
            if(_reader.ReadBoolean())
            {
                PenaltyReturnData = new PenaltyReturnDataClass(stream);
            }
        }

        /// <summary>
        /// Запись
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(Stream stream)
        {
            base.Write(stream);

            // Each nested object is preceded by a presence flag; when it is null only the false
            // flag is written, matching the check in Read.
            _writer.Write(PenaltyAcrualData != null);
            PenaltyAcrualData?.Write(stream);
            _writer.Write(PenaltyReturnData != null);
            PenaltyReturnData?.Write(stream);

        }

    }
}

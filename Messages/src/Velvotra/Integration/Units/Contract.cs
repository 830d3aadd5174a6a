// Written from its caller CompetitionWizard: the contract project of a purchase sent to the platform.
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Runtime.Serialization;

namespace Velvotra.Integration.Units
{
    /// <summary>
    /// Проект контракта по закупке: заголовок (номер контракта на ЭП) и файлы проекта.
    /// </summary>
    [DataContract]
    public class Contract : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "CommonHeader")]
        public ContractHeader CommonHeader { get; set; } = new ContractHeader();

        [DataMember(Name = "ProjectFiles")]
        public List<ExchangeFile> ProjectFiles { get; set; } = new List<ExchangeFile>();

        public Contract(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            if (reader.ReadBoolean())
                CommonHeader.ContrId = reader.ReadString();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; ++i)
                ProjectFiles.Add(new ExchangeFile(stream));
        }

        /// <summary>
        /// Возвращает XML-представление
        /// </summary>
        public XElement ToXElement()
        {
            // имена элементов нигде не видны: взяты по именам членов, как у протоколов (purchid, protocoldoc)
            XElement rVal = new XElement("contract");
            rVal.Add(new XElement("contrid") { Value = CommonHeader.ContrId ?? string.Empty });
            XElement filesElement = new XElement("projectfiles");
            foreach (ExchangeFile file in ProjectFiles)
                filesElement.Add(file.ToXElement());
            rVal.Add(filesElement);
            return rVal;
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(CommonHeader.ContrId != null);
            if (CommonHeader.ContrId != null)
                writer.Write(CommonHeader.ContrId);
            writer.Write(ProjectFiles.Count);
            foreach (ExchangeFile file in ProjectFiles)
                file.Write(stream);
        }
    }

    /// <summary>
    /// Заголовок контракта
    /// </summary>
    [DataContract]
    public class ContractHeader
    {
        /// <summary>
        /// Номер контракта на ЭП; пуст, пока контракт туда не отправлен
        /// </summary>
        [DataMember(Name = "ContrId")]
        public string ContrId { get; set; }
    }
}

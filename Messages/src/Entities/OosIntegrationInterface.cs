using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Сообщение очереди интеграции с ООС по торгам: статус отправки и пути к отправленному XML и отчету.
    /// Поля Current* и Status*Rus заполняет клиент после получения, в поток они не пишутся.
    /// </summary>
    public class OosIntegrationInterface : BaseDataClass
    {
        public int Id { get; set; }

        public int? Comp_Id { get; set; }

        public string User_Id { get; set; }

        public int Status { get; set; }

        public string SendXmlPath { get; set; }

        public string SendXmlReport { get; set; }

        public int? CurrentPlan_PosRoot_Id { get; set; }

        public int? CurrentPlan_PosPos_Id { get; set; }

        public string StatusRus { get; set; }

        public string StatusCommonRus { get; set; }

        public OosIntegrationInterface()
        {
        }

        public override void Read(Stream stream)
        {
            base.Read(stream);
            Id = _reader.ReadInt32();
            Comp_Id = _reader.ReadNullableInt();
            User_Id = _reader.ReadNullableString();
            Status = _reader.ReadInt32();
            SendXmlPath = _reader.ReadNullableString();
            SendXmlReport = _reader.ReadNullableString();
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(Id);
            _writer.WriteNullable(Comp_Id);
            _writer.WriteNullable(User_Id);
            _writer.Write(Status);
            _writer.WriteNullable(SendXmlPath);
            _writer.WriteNullable(SendXmlReport);
        }
    }
}

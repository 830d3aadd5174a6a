using System.IO;

namespace Velvotra.Messages.Entities.Plan.TenderPlan2020
{
    /// <summary>
    /// Данные плана-графика 2020: сам план.
    /// В потоке: план.
    /// </summary>
    public class TenderPlan2020Data : BaseDataClass
    {
        public TenderPlan2020 TenderPlan { get; set; } = new TenderPlan2020();

        public TenderPlan2020Data()
        {
        }

        public TenderPlan2020Data(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            TenderPlan.Write(stream);
        }

        public override void Read(Stream stream)
        {
            TenderPlan = new TenderPlan2020(stream);
        }
    }
}

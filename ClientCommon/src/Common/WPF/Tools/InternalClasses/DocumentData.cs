/*
 * Plain property bag holding a document id and name, CompCode and Comp_Id.
 */
namespace Velvotra.Common.WPF.Tools.InternalClasses
{
    public class DocumentData
    {
        public int ID { get; set; }
        public string DocName { get; set; }
        public string CompCode { get; set; }
        public int Comp_Id { get; set; }
    }
}

using System;

namespace Velvotra.Common
{
    /// <summary>
    /// Значение списка параметра отчета со строковым Id (для нескольких значений - Id через запятую).
    /// </summary>
    [Serializable]
    public class ReportStringValuePair
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public ReportStringValuePair(string id, string title)
        {
            Id = id;
            Title = title;
        }
    }
}

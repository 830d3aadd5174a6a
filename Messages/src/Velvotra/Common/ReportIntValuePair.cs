using System;

namespace Velvotra.Common
{
    /// <summary>
    /// Значение списка параметра отчета с целым Id; Title - то, что видит пользователь.
    /// </summary>
    [Serializable]
    public class ReportIntValuePair
    {
        public int Id { get; set; }

        public string Title { get; set; }
    }
}

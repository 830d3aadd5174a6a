using System;
using System.Collections.Generic;

namespace Velvotra.Common
{
    /// <summary>
    /// Параметры отчета, доступные и по имени.
    /// </summary>
    [Serializable]
    public class ReportParameterCollection : List<ReportParameter>
    {
        /// <summary>Параметр с этим именем или null.</summary>
        public ReportParameter this[string name]
        {
            get { return Find(p => p.Name == name); }
        }

        /// <summary>Есть ли параметр с этим именем.</summary>
        public bool Contains(string name)
        {
            return Exists(p => p.Name == name);
        }
    }
}

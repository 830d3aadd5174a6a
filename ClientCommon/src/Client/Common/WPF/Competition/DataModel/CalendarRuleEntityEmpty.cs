/*
 * Subclass of CalendarRuleEntity that adds nothing; its constructor only passes the optional
 * parent on.
 */
using Velvotra.Common.WPF.Tools.DataSource;

namespace Velvotra.Client.Common.WPF.Competition.DataModel
{
    internal class CalendarRuleEntityEmpty : CalendarRuleEntity
    {
        #region Конструктор
        public CalendarRuleEntityEmpty(IEntityCustom parent = null)
            : base(parent)
        { }
        #endregion
    }
}

/*
 * Pairs a user-side type string with a system column, which holds an ID from the shared constants
 * and a name. SystemName reads straight through to that system column.
 */
using Constants = Velvotra.Messages.Tools.Constants;

namespace Velvotra.Common.Order
{
    public class IntegrationColumn
    {
        public string UserType { get; set; }
        public SystemTypeColumn SystemType { get; set; }

        public string SystemName
        {
            get
            {
                // SystemType must be assigned first; if it is null, this throws
                // NullReferenceException.
                return SystemType.Name;
            }
        }
    }
    public class SystemTypeColumn
    {
        public Constants.SystemOrderColumn ID { get; set; }
        public string Name { get; set; }
        public SystemTypeColumn(Constants.SystemOrderColumn id, string name)
        {
            this.ID = id;
            this.Name = name;
        }
    }

}

// Written from its callers: session types of InterdepartmentalComissionSession.CommissionType.Id.
namespace Velvotra.Messages.Entities
{
    public enum CommissionType
    {
        InterdepartmentCommission = 0,
        WorkGroup = 1
    }
}

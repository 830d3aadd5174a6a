/*
 * Exposes a tool's first-page row number and whether it is constructed.
 */
namespace Velvotra.Messages.Entities.Interfaces
{
    public interface ITools
    {
        int FirstPageRowNumber { get; }

        bool IsConstructed { get; set; }
    }
}

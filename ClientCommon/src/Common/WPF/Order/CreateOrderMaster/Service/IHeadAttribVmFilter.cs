/*
 * Decides for each Uniform_Head source whether its head attribute shows.
 */
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.Service
{
    public interface IHeadAttribVmFilter
    {
        bool IsVisibleHeadAttrib(Uniform_Head source);
    }
}

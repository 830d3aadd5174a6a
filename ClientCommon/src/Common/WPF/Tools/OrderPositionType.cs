/*
 * Position classification kind: 0 default, 1 OKDP, 2 OKPD.
 */
namespace Velvotra.Common.WPF.Tools
{
    public enum OrderPositionType
    {
        Default = 0,
        OKDP = 1,
        OKPD = 2
    }
}

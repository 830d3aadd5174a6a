namespace Velvotra.Messages.Tools
{
    /// <summary>
    /// Константы под именем, которым их называет код заявок (OrderClass, IntegrationColumn):
    /// те же члены, что у Velvotra.Common.Constants.
    /// </summary>
    public class Constants : Velvotra.Common.Constants
    {
    }
}

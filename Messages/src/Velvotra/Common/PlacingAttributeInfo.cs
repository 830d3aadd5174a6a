using Velvotra.Messages.Entities;

namespace Velvotra.Common
{
    /// <summary>
    /// Описание атрибута размещения, заданного не из каталога (интеграция с 1С); пишется в поток как DocumentAttrib.
    /// </summary>
    public class PlacingAttributeInfo : DocumentAttrib
    {
    }
}

// Written from its callers: the type of a header attribute (IHeadAttrib.Type).
namespace Velvotra.Common.WPF.Tools.InternalClasses
{
    /// <summary>
    /// Тип реквизита шапки; коды как в UC_Uniform_HeadCellTemplateSelector (Document_Attrib_Type)
    /// </summary>
    public enum ObjAttributeTypes
    {
        // the text code is shown nowhere (the uniform selector gives text to every other code): 1 is a guess
        Text = 1,
        Boolean = 2,
        Dictionary = 5,
        FixedDictionary = 6,
        MultiSelectDictionary = 7,
        Numeric = 8
    }
}

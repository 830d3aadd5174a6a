/*
 * Four enums name kinds of checked conditions, collection access and implicit use; the three
 * marked Flags hold bit values meant to be combined, and some of their members are unions of
 * others.
 */
using System;

namespace Velvotra.Common.Annotations
{
    // Вид проверяемого условия
    public enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3
    }

    // Вид доступа к коллекции
    [Flags]
    public enum CollectionAccessType
    {
        None = 0x0,
        Read = 0x1,
        ModifyExistingContent = 0x2,
        /// <summary>
        /// UpdatedContent is 0x2 | 0x4 = 0x6, so it includes the ModifyExistingContent bit, and a
        /// flag test for ModifyExistingContent also matches it.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 0x4
    }

    // Вид неявного использования
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default is 0x1 | 0x2 | 0x4 = 0x7; C# enums allow referring to members declared later.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 0x1,
        Assign = 0x2,
        InstantiatedWithFixedConstructorSignature = 0x4,
        InstantiatedNoFixedConstructorSignature = 0x8
    }

    // Цели неявного использования
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 0x1,
        Members = 0x2,
        /// <summary>
        /// WithMembers is 0x1 | 0x2 = 0x3.
        /// </summary>
        WithMembers = Itself | Members
    }
}

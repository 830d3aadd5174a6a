using System;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Помечает свойство справочника именем группы данных и её номером.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class MessageGroupAttribute : Attribute
    {
        public MessageGroupAttribute(string name, int number)
        {
            Name = name;
            Number = number;
        }

        public string Name { get; private set; }

        public int Number { get; private set; }
    }
}

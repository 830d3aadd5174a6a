/*
 * Describes one popup message type by its name, background color and display text. Name and
 * Description are fixed at construction, while Color stays settable so stored configuration can
 * change it. A blank name only logs a console warning and is still kept, and a blank description
 * falls back to the name.
 */
using System;
using System.Drawing;
using System.ComponentModel;

using static Velvotra.Common.Constants;

namespace Velvotra.Config
{
    /// <summary>
    /// Всплывающее сообщение
    /// </summary>
    public class PopupMessage
    {
        #region Constructors

        internal PopupMessage(string name, Color color, string description = "")
        {
            if (string.IsNullOrWhiteSpace(name))
                Console.WriteLine("Имя типа всплывающего сообщения не должно быть пустым");
            Name = name;
            Color = color;
            if (string.IsNullOrWhiteSpace(description))
                Description = Name;
            else Description = description;
        }

        /// <summary>
        /// Uses white as the background color.
        /// </summary>
        internal PopupMessage(string name, string description = "") : this(name, Color.White, description)
        {
        }
        #endregion //Constructors

        #region Properties
        public string Name { get; private set; }
        public Color Color { get; set; }
        public string Description { get; private set; }
        #endregion //Properties
    }
}

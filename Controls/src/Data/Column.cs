/*
 * Describes one table column: its name, a type name kept as a string, caption, display format, the
 * text shown for null values and a free tag object. Index is not set by any constructor and stays
 * zero until assigned.
 */
using System;

namespace Velvotra.Data
{
    public class Column
    {
        public int Index { get { return index; } set { index = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string Caption { get { return caption; } set { caption = value; } }
        public string Type { get { return type; } set { type = value; } }
        public string Format { get { return _format; } set { _format = value; } }
        public string NullPresentation { get { return _nullPresentation; } set { _nullPresentation = value; } }
        public object Tag { get { return tag; } set { tag = value; } }

        /// <summary>
        /// Leaves Caption null.
        /// </summary>
        public Column(string name, string type)
            : this(name, type, null)
        { }

        string name;
        string caption;
        string type;
        object tag;
        /// <summary>
        /// Two dashes unless replaced through NullPresentation.
        /// </summary>
        string _nullPresentation = "--";
        int index;
        string _format;

        public Column(string name, string type, string caption)
        {
            this.name = name;
            this.caption = caption;
            this.type = type;
        }
        /// <summary>
        /// Sets its fields directly instead of chaining to the three-argument constructor, so any
        /// field set there must also be set here.
        /// </summary>
        public Column(string name, string type, string caption, string format)
        {
            this.name = name;
            this.caption = caption;
            this.type = type;
            this._format = format;
        }

    }
}

/*
 * Builds the header line and the sender and recipient lines of a delimited text report. Each class
 * joins a fixed marker with its field values using the given divider, passing each value through
 * Crop with the maximum length named in its summary.
 */
using System;
using System.Linq;

using Velvotra.Common;

namespace Velvotra.Client.Operator.StructuredTextReport
{
    class Header
    {     
        public string Marker { get { return _marker; } }
        /// <summary>
        /// Версия формата документа (10 максимум)
        /// </summary>
        public string NumVer { get { return _numVer; } set { _numVer = value; } }
        /// <summary>
        /// Версия и название программного обеспечения (50 максимум)
        /// </summary>
        public string Former { get { return _former; } set { _former = value; } }
        /// <summary>
        /// Версия формы документа (10 максимум)
        /// </summary>
        public string FormVer { get { return _formVer; } set { _formVer = value; } }
        /// <summary>
        /// Нормативный документ (250 максимум)
        /// </summary>
        public string NormDoc { get { return _normDoc; } set { _normDoc = value; } }


        private string _numVer;
        private string _former;
        private string _formVer;
        /// <summary>
        /// Marker has no setter, so every header starts with KS.
        /// </summary>
        private string _marker = "KS";
        private string _normDoc = string.Empty;

        public Header()
        {
            _numVer = "2010.05";
            _former = "АИС Госзаказ";
            // The four-part assembly version, such as 1.0.1234.5678 (13 characters), is longer
            // than FormVer's 10-character maximum, so it goes through Crop when written.
            _formVer = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public override string ToString()
        {
            return ToString("|");
        }

        public string ToString(string divider)
        {
            // The trailing empty element makes the line end with the divider: with an empty
            // NormDoc the result ends in a version, then two dividers.
            return string.Join(divider,
                new string[]
                {
                    _marker,
                    _numVer.Crop(10),
                    _former.Crop(50),
                    _formVer.Crop(10),
                    _normDoc.Crop(250),
                    ""
                });
        }
    }

    class Info
    {
        public enum Type
        {
            To,
            From
        }

        public string Marker { get { return _marker; } }
        /// <summary>
        /// КодПоОКОПФ, 5 симолов максимум
        /// </summary>
        public string KodUBP { get { return _kodUBP; } set { _kodUBP = value; } }
        /// <summary>
        /// Название, 512 максимум
        /// </summary>
        public string NameUBP { get { return _nameUBP; } set { _nameUBP = value; } }

        private string _marker = string.Empty;
        private string _kodUBP = string.Empty;
        private string _nameUBP = string.Empty;
      
        /// <summary>
        /// The switch has no default, so an enum value other than To or From leaves the marker
        /// empty.
        /// </summary>
        public Info(Type type)
        {
            switch (type)
            {
                case Type.To:
                    _marker = "TO";
                    break;
                case Type.From:
                    _marker = "FROM";
                    break;
            }
        }

        public override string ToString()
        {
            return ToString("|");
        }

        /// <summary>
        /// This divider overload does all the work; the parameterless ToString passes "|".
        /// </summary>
        public string ToString(string divider)
        {
            return string.Join(divider,
                new string[]
                {
                    _marker,
                    _kodUBP.Crop(5),
                    _nameUBP.Crop(512),
                    ""
                });
        }


        /// <summary>
        /// The marker is ignored here, so a To or From line counts as empty when both the code and
        /// the name are null or empty.
        /// </summary>
        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(_kodUBP) && string.IsNullOrEmpty(_nameUBP);
        }
    }
}

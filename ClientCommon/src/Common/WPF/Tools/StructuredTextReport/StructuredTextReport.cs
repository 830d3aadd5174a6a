/*
 * Builds a delimited text exchange message from a header line, sender and recipient lines and
 * report-specific content, then writes it to disk. Header and Info each render their fields,
 * passed through StringUtils.Crop, as one line joined by a divider and ending with it.
 * StructuredTextReport holds one Header and two Info objects, which subclasses fill in Load and
 * serialize in ToString(divider). SaveFile takes a package number from ServerProxyCommon, encodes
 * the text as windows-1251 and names the file from the sender code, the day, the number, a
 * subclass report type and the month, the three numbers written in base 36.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;

namespace Velvotra.Common.WPF.Tools.StructuredTextReport
{
    #region Header

    public class Header
    {
        #region Members

        string _numVer;
        string _former;
        string _formVer;
        /// <summary>
        /// This field alone has no setter, so every header line starts with KS.
        /// </summary>
        string _marker = "KS";
        string _normDoc = string.Empty;

        #endregion

        #region Constructors

        public Header()
        {
            _numVer = "2010.05";
            _former = "АИС Госзаказ";
            // FormVer defaults to the version of the assembly that contains Header.
            _formVer = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Уникальный маркер в виде зафиксированного
        /// символьного кода или кода с переменной частью
        /// </summary>
        public string Marker
        {
            get { return _marker; }
        }

        /// <summary>
        /// Версия формата структурного сообщения
        /// </summary>
        public string NumVer
        {
            get { return _numVer; }
            set { _numVer = value; }
        }

        /// <summary>
        /// Наименование УБП формировавшего сообщение
        /// </summary>
        public string Former
        {
            get { return _former; }
            set { _former = value; }
        }

        /// <summary>
        /// Версия ПТК формировавшей сообщение
        /// </summary>
        public string FormVer
        {
            get { return _formVer; }
            set { _formVer = value; }
        }

        /// <summary>
        /// Нормативно правовой акт регулирующий выгрузку                    
        /// </summary>
        public string NormDoc
        {
            get { return _normDoc; }
            set { _normDoc = value; }
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            return ToString("|");
        }

        public string ToString(string divider)
        {
            // The trailing empty element makes the line end with the divider, as in
            // KS|2010.05|...|; the fields are cropped with the limits 10, 50, 10 and 250.
            return string.Join(divider, _marker, StringUtils.Crop(_numVer, 10), StringUtils.Crop(_former, 50), StringUtils.Crop(_formVer, 10), StringUtils.Crop(_normDoc, 250), "");
        }

        #endregion
    }

    #endregion

    #region Info

    public class Info
    {
        #region enum Type

        /// <summary>
        /// Тип строки:
        /// 2 — Код и наименование получающе-го УБП                     
        /// 3 — Код и наименование отправляю-щего УБП                     
        /// </summary>
        public enum Type
        {
            To,
            From
        }

        #endregion

        #region Members

        string _marker = string.Empty;
        string _kodUBP = string.Empty;
        string _nameUBP = string.Empty;

        #endregion

        #region Properties

        /// <summary>
        /// Тип строки:
        /// 2 — Код и наименование получающе-го УБП                     
        /// 3 — Код и наименование отправляю-щего УБП                     
        /// </summary>
        public string Marker
        {
            get { return _marker; }
        }

        /// <summary>
        /// Код УБП                                    
        /// </summary>
        public string KodUBP
        {
            get { return _kodUBP; }
            set { _kodUBP = value; }
        }

        /// <summary>
        /// Наименование УБП                              
        /// </summary>
        public string NameUBP
        {
            get { return _nameUBP; }
            set { _nameUBP = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Only To and From set a marker; any other value leaves it empty.
        /// </summary>
        public Info(Type type)
        {
            if (type == Type.To)
            {
                _marker = "TO";
            }
            else if (type == Type.From)
            {
                _marker = "FROM";
            }
        }

        #endregion

        #region Public methods

        public override string ToString()
        {
            return ToString("|");
        }

        public string ToString(string divider)
        {
            // As in Header, the line ends with the divider; the code is cropped to 5 and the name
            // to 512.
            return string.Join(divider, _marker, StringUtils.Crop(_kodUBP, 5), StringUtils.Crop(_nameUBP, 512), "");
        }

        /// <summary>
        /// True only when neither the code nor the name has any text.
        /// </summary>
        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(_kodUBP) && string.IsNullOrEmpty(_nameUBP);
        }

        #endregion
    }

    #endregion

    #region StructuredTextReport

    public abstract class StructuredTextReport
    {
        #region Constants

        /// <summary>
        /// количество цифр Х
        /// </summary>
        public const int Y_COUNT = 10;

        #endregion

        #region Fields

        protected Header _header = new Header();
        protected Info _fromInfo = new Info(Info.Type.From);
        protected Info _toInfo = new Info(Info.Type.To);
        /// <summary>
        /// Subclasses fill these lists during Load; the properties below return array copies, so
        /// callers cannot change the lists.
        /// </summary>
        protected List<string> _loadErrors = new List<string>();
        protected List<string> _loadWarnings = new List<string>();

        #endregion

        #region Properties

        public string[] LoadErrors
        {
            get { return _loadErrors.ToArray(); }
        }

        public string[] LoadWarnings
        {
            get { return _loadWarnings.ToArray(); }
        }

        #endregion

        #region Public methods

        public abstract bool Load(int orderId, string usedId);

        public abstract string ToString(string divider);

        public string SaveFile(string targetCatalog)
        {
            // Each save requests a new package number before the directory is created and the file
            // written.
            int packageNumber = ServerProxyCommon.Instance.GetKSDocNumer();
            if (!Directory.Exists(targetCatalog))
            {
                Directory.CreateDirectory(targetCatalog);
            }

            // The parameterless ToString is used, so the text is joined with |.
            byte[] bytes = Encoding.GetEncoding("windows-1251").GetBytes(ToString());
            string createPath = Path.Combine(targetCatalog, ConsructFileName(packageNumber));
            // FileMode.Create overwrites any file of the same name.
            using (FileStream fs = new FileStream(createPath, FileMode.Create, FileAccess.Write))
            {
                fs.Write(bytes, 0, bytes.Length);
            }

            return Path.GetFullPath(createPath);
        }

        #endregion

        public override string ToString()
        {
            return ToString("|");
        }

        #region private methods

        /// <summary>
        /// Формирует имя файла обмена: код УБП, день (в 36-ричной записи),
        /// номер пакета (в 36-ричной записи, не менее двух символов),
        /// а в расширении – тип отчета и месяц (в 36-ричной записи).
        /// </summary>
        protected string ConsructFileName(int number)
        {
            // Example: KodUBP 12345 on 15 December with package 5 gives 12345F05, then a dot, the
            // report type and C, since 15 is F, 5 pads to 05 and 12 is C.
            DateTime date = DateTime.Now;
            return String.Format("{0}{1}{2}.{3}{4}", StringUtils.Crop(_fromInfo.KodUBP, 5), GetNumberIn36(date.Day), GetNumberIn36(number).PadLeft(2, '0'), GetReportType(), GetNumberIn36(date.Month));
        }

        /// <summary>
        /// Digits are built least significant first by repeated division: 40 gives remainder 4,
        /// then 1, so the result is 14; 0 gives 0.
        /// </summary>
        private string GetNumberIn36(int Number)
        {
            string returnValue = string.Empty;
            int workNumber = Number;
            while (workNumber >= 36)
            {
                returnValue = GetNumber36Digit(workNumber % 36).ToString() + returnValue;
                workNumber = workNumber / 36;
            }
            returnValue = GetNumber36Digit(workNumber).ToString() + returnValue;
            return returnValue;
        }

        /// <summary>
        /// Values 0 to 9 map to '0'–'9' and 10 to 35 to 'A'–'Z'; 35 gives 'A' − 10 + 35 = 'Z'.
        /// </summary>
        private char GetNumber36Digit(int Number)
        {
            char returnValue = 'A';
            if (Number < Y_COUNT)
            {
                returnValue = (char)((int)'0' + Number);
            }
            else
            {
                returnValue = (char)((int)returnValue - Y_COUNT + Number);
            }
            return returnValue;
        }

        protected abstract string GetReportType();

        #endregion
    }

    #endregion
}

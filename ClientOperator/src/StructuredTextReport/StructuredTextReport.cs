using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using Velvotra.Common;


namespace Velvotra.Client.Operator.StructuredTextReport
{
    /// <summary>
    /// Subclasses fill the report in Load and supply the body in ToString(divider) and the
    /// extension code in GetReportType.
    /// </summary>
    abstract class StructuredTextReport
    {
        public const int Y_COUNT = 10;

        protected Header _header = new Header();
        protected Info _fromInfo = new Info(Info.Type.From);
        protected Info _toInfo = new Info(Info.Type.To);

        /// <summary>
        /// Здесь храним объекты, при создании которых возникли ошибки (например, табельные номера, из которых не удалось загрузить Ф.И.О.)
        /// </summary>
        protected List<string> _loadErrors = new List<string>();
        protected List<string> _loadWarnings = new List<string>();

        public string[] LoadErrors
        {
            get { return _loadErrors.ToArray(); }
        }

        public string[] LoadWarnings
        {
            get { return _loadWarnings.ToArray(); }
        }


        /// <summary>
        /// Заполнение отЧета значениями
        /// </summary>
        /// <returns>false - skip unsupported</returns>
        public abstract bool Load(int orderId, string usedId);

        public string SaveFile(string targetCatalog)
        {
            // Запрашиваем номер (инкрементируем то, что есть на БД)
            int number = ServerProxyCommon.Instance.GetKSDocNumer();

            if (!Directory.Exists(targetCatalog))
                Directory.CreateDirectory(targetCatalog);

            // The file is written in code page 1251, not UTF-8.
            byte[] bytes = Encoding.GetEncoding(1251).GetBytes(ToString());

            string fullFileName = Path.Combine(targetCatalog, ConsructFileName(number));
            // FileMode.Create overwrites an existing file with the same name.
            using (FileStream fs = new FileStream(fullFileName, FileMode.Create, FileAccess.Write))
            {
                fs.Write(bytes, 0, bytes.Length);
            }

            return Path.GetFullPath(fullFileName);
        }

        public override string ToString()
        {
            return ToString("|");
        }

        public abstract string ToString(string divider);

        /// <summary>
        /// CHAR                   3             FORMDOC ---------- Передаем один из форматов
        /// DATE_MSG          10/MM/DD/ YYYY ---------- Дата формирования сообщения
        /// NUM_MSG           4             1-9999  ---------- Номер сообщения
        /// RESPONSE_TO_MSG   CHAR(22)      ---------- Значение поля ID в FORMDOC, на который ссылается данный формат (FORMDOC-22)
        /// KOD_INFO          3             AUT    ---------- Получатель: 
        ///                   USR    Пользователь
        ///                   CFC    ГУ КФК 
        ///                   CAC    ПГУК
        /// NUM_INFO          15            по нумерации получателей
        /// NumberXXX         i1-XXX                  Согласно реестру
        /// </summary>
        protected abstract string GetReportType();

        protected string ConsructFileName(int number)
        {
            DateTime dt = DateTime.Now;
            // Example: KodUBP "12345", day 15, number 5 and month 11 give "12345F05.<type>B". From
            // number 1296 on, the number part grows to three characters.
            return string.Format("{0}{1}{2}.{3}{4}", 
                _fromInfo.KodUBP.Crop(5),
                GetNumberIn36(dt.Day),
                GetNumberIn36(number).PadLeft(2, '0'),
                GetReportType(),
                GetNumberIn36(dt.Month)
            );
        }

        /// <summary>
        /// Converts to base 36, most significant digit first. Examples: 0 gives "0", 40 gives "14",
        /// 1296 gives "100".
        /// </summary>
        private string GetNumberIn36(int Number)
        {
            string retVal = string.Empty;

            int i;
            for (i = Number; i >= 36; i /= 36)
            {
                retVal = GetNumber36Digit(i % 36) + retVal;
            }
            retVal = GetNumber36Digit(i) + retVal;

            return retVal;
        }

        /// <summary>
        /// Values 0–9 map to '0'–'9' and values 10–35 map to 'A'–'Z'. Callers pass only values
        /// below 36.
        /// </summary>
        private char GetNumber36Digit(int Number)
        {
            char zero_add = 'A';
            if (Number < Y_COUNT)
            {
                zero_add = '0';
            }
            else
            {
                Number -= Y_COUNT;
            }

            return (char)(zero_add + Number);
        }
    }
}

using System;

namespace Velvotra.RegionDLL
{
    public class CatalogCode
    {
        public CatalogCode()
        {
        }

        /// <summary>
        /// Создание кода для компонента или типового решения
        /// </summary>
        /// <param name="parentCode">Код категории, в которую вложен объект</param>
        /// <param name="lastCode">Код последнего добавленного объекта, может быть меньше чем код категории (если компонент в категории первый)</param>
        /// <returns></returns>
        public string CreateCompCode(string parentCode, string lastCode)
        {
            // A blank category code makes the method return an empty string.
            if (parentCode.Trim() == "") return ""; //Если код категории вставки нулевой - выходим
            else
            {
                //Здесь все обрабатывается как число, код переводится в "десятичную систему счисления"
                string newCode = ""; //Новый код
                string firstPartCode = ""; //0000000000
                string lastPartCode = ""; //00000
                string[] strCode = new string[5]; //Массив из пар цифр в коде
                int retCode = 0; //Новая последовательность чисел
                //Количество нулей (старших разрядов) в lastCode всегда должен быть меньше или равен количеству нулей в parentCode 

                if (lastCode.Trim() != "") //Если в категории уже есть компоненты - вставляем после последнего
                {
                    // Codes have the shape "0000000000-00000": ten digits as five two-digit pairs,
                    // a dash at index 10, then five digits.
                    firstPartCode = lastCode.Substring(0, 10);
                    lastPartCode = lastCode.Substring(11, 5);
                    // If the last code has a nonzero tail, the next code continues from that tail;
                    // otherwise it continues from the lowest nonzero pair. With lastCode
                    // "0102030000-00000" that pair is 03, giving 04.
                    if (int.Parse(lastPartCode) > 0)
                    {
                        retCode = int.Parse(lastPartCode);
                    }
                    else
                    {
                        strCode[0] = firstPartCode.Substring(0, 2);
                        strCode[1] = firstPartCode.Substring(2, 2);
                        strCode[2] = firstPartCode.Substring(4, 2);
                        strCode[3] = firstPartCode.Substring(6, 2);
                        strCode[4] = firstPartCode.Substring(8, 2);
                        for (int i = 4; i >= 0; i--) //обходим массив с конца
                        {
                            if (int.Parse(strCode[i]) != 0)
                            {
                                if (int.Parse(parentCode.Substring(i * 2, 2)) == 0) retCode = int.Parse(strCode[i]);
                                break;
                            }
                        }
                    }
                }

                // Without a lastCode, retCode is 0 here and becomes 1, so the first child is
                // numbered 01 or 00001.
                retCode = retCode + 1;

                firstPartCode = parentCode.Substring(0, 10);
                lastPartCode = parentCode.Substring(11, 5);
                // A category whose five-digit tail is nonzero cannot have children, and the return
                // is a message instead of a code.
                if (int.Parse(lastPartCode) > 0)
                {
                    return "Достигнут нижний уровень, автоформирование кода невозможно";
                }
                strCode[0] = firstPartCode.Substring(0, 2);
                strCode[1] = firstPartCode.Substring(2, 2);
                strCode[2] = firstPartCode.Substring(4, 2);
                strCode[3] = firstPartCode.Substring(6, 2);
                strCode[4] = firstPartCode.Substring(8, 2);
                int LastZeroPart = 4;
                for (; LastZeroPart >= 0; LastZeroPart--) //Находим последний ненулевой элемент
                {
                    if (int.Parse(strCode[LastZeroPart]) != 0)
                    {
                        break;
                    }
                }
                // When all five pairs are filled, the new number goes into the tail, e.g. parent
                // "0102030405-00000" with retCode 7 gives "0102030405-00007".
                if (LastZeroPart == 4)
                {
                    newCode = firstPartCode + "-" + retCode.ToString().PadLeft(5, '0');
                }
                else
                {
                    for (int i = 0; i <= LastZeroPart; i++)
                    {
                        newCode = newCode + strCode[i];
                    }
                    // In the other case the number fills the next pair and the rest is padded with
                    // zeros: parent "0102000000-00000" with retCode 3 gives "0102030000-00000". A
                    // retCode of 100 or more does not fit in the pair, and the return is a message instead of a code.
                    if (retCode > 99) return "Достигнут предел нумерации, автоформирование кода невозможно";
                    newCode = newCode + retCode.ToString().PadLeft(2, '0');
                    newCode = newCode.PadRight(10, '0') + "-" + lastPartCode;
                }

                return newCode;
            }

        }

    }
}

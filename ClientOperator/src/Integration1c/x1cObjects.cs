// Written from its callers: object model of the 1C exchange file ("ФайлОбмена").
using System.Collections.Generic;

namespace Velvotra.Client.Operator.Integration1с
{
    /// <summary>
    /// Свойство объекта 1С ("Свойство" с атрибутами Имя и Тип): либо значение, либо ссылка на другой объект.
    /// </summary>
    public class x1cProp
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string Value { get; set; }
        public x1cLink Link { get; set; }

        public x1cProp()
        {
        }

        public x1cProp(string name, string type, string value)
        {
            Name = name;
            Type = type;
            Value = value;
        }
    }

    /// <summary>
    /// Ссылка на объект 1С ("Ссылка" с атрибутом Нпп) и её ключевые свойства.
    /// </summary>
    public class x1cLink
    {
        public string Npp { get; set; }
        public List<x1cProp> Props { get; set; } = new List<x1cProp>();
    }

    /// <summary>
    /// Одна запись набора записей регистра ("НаборЗаписей" с атрибутом Имя).
    /// </summary>
    public class x1cRecordsSet
    {
        public string Name { get; set; }
        public List<x1cProp> Records { get; set; }

        public x1cRecordsSet(string name, List<x1cProp> records)
        {
            Name = name;
            Records = records;
        }
    }

    /// <summary>
    /// Табличная часть документа ("ТабличнаяЧасть" с атрибутом Имя): одна запись (Records) или строки (RecordSet).
    /// </summary>
    public class x1cTablePart
    {
        public string Name { get; set; }
        public List<x1cProp> Records { get; set; }
        public List<List<x1cProp>> RecordSet { get; set; }

        public x1cTablePart(string name, List<x1cProp> records)
        {
            Name = name;
            Records = records;
            RecordSet = new List<List<x1cProp>>();
        }

        public x1cTablePart(string name, List<List<x1cProp>> recordSet)
        {
            Name = name;
            Records = new List<x1cProp>();
            RecordSet = recordSet;
        }
    }

    /// <summary>
    /// Объект файла обмена ("Объект" с атрибутами Нпп, Тип, ИмяПравила).
    /// </summary>
    public class x1cObj
    {
        public string Npp { get; set; }
        public string Type { get; set; }
        public string PravName { get; set; }
        public x1cLink Link { get; set; }
        public List<x1cProp> Elements { get; set; } = new List<x1cProp>();
        public List<x1cRecordsSet> RecordsSet { get; set; }
        public List<x1cTablePart> TablePart { get; set; }
    }
}

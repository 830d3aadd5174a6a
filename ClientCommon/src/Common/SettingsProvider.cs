using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using TDataSet = System.Data.DataSet;

namespace Velvotra.Common
{
  /// <summary>
  /// Класс представляет структуру настройки
  /// </summary>
  public class Setting
  {
    public int Id { get; set; }

    public List<Setting> Childs
    {
      get { return _childs; }
    }
    private List<Setting> _childs = new List<Setting>(); 

    public string ViewName { get; set; }

    public string Name { get; set; }

    public string Value { get; set; }

    public string DefaultValue { get; set; }

    /// <summary>
    /// Конструктор по умолчанию
    /// </summary>
    public Setting() { }

    /// <summary>
    /// Конструктор создает структуру из строки
    /// </summary>
    /// <param name="row">Строка таблицы параметров</param>
    public Setting(DataRow row)
    {
      // The cast throws unless Setting_Id holds a non-null Int32. Null text columns become empty
      // strings.
      Id = (int)row["Setting_Id"];
      Name = row.IsNull("ParametrName") ? string.Empty : (string)row["ParametrName"];
      Value = row.IsNull("ParametrValue") ? string.Empty : (string)row["ParametrValue"];
      DefaultValue = row.IsNull("DefaultValue") ? string.Empty : (string)row["DefaultValue"]; 
    }
  }
  /// <summary>
  /// Класс предоставляет гибкий доступ к параметрам, риходящим из сервера.
  /// </summary>
  public class Settings
  {
    private static object Lock = new object();
    private static Settings init = null;

    public static Settings Instance
    {
      get {
        // The lock keeps concurrent first calls from creating two instances.
        lock (Lock)
        {
          if (init == null)
            init = new Settings();
          return init;
        }
      }
    }

    /// <summary>
    /// Конструктор инициализирует список
    /// </summary>
    public Settings() { }

    private static DataTable _settings;
    /// <summary>
    /// список параметров
    /// </summary>
    public static DataTable SettingsTable
    {
      get { return _settings; }
      set 
      { 
        _settings = value;
        // A primary key already on the incoming table is kept; otherwise Setting_Id becomes the
        // key.
        if (_settings.PrimaryKey.Length == 0)
          _settings.PrimaryKey = new[] { _settings.Columns["Setting_Id"] };
      }
    }

    /// <summary>
    /// Экранирует кавычки в значении для выражения фильтра
    /// </summary>
    private static string EscapeFilterValue(string value)
    {
      // Doubles single quotes so the name stays inside the quoted literal of the filter
      // expression, e.g. it's becomes it''s.
      return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// Метод ищет строку таблицы по условию вхождения строки в имя параметра
    /// </summary>
    public static DataRow Find(string settingName)
    {
      // Matches any name containing the text. With several matches the first returned row is used;
      // no match gives null.
      DataRow[] ret =_settings.Select(string.Format("ParametrName like '%{0}%'", EscapeFilterValue(settingName)));
      if (ret.Length > 0)
        return ret[0];
      return null;
    }

    /// <summary>
    /// Метод ищет первую подходящую строку таблицы по полному соответствию имени параметра
    /// </summary>
    public static DataRow FindFirstExact(string settingName)
    {
      DataRow[] ret = _settings.Select(string.Format("ParametrName = '{0}'", EscapeFilterValue(settingName)));
      if (ret.Length > 0)
        return ret[0];
      return null;
    }    

    /// <summary>
    /// Возвращает коллекцию подходящих строк таблицы
    /// </summary>
    public static DataRow[] FindAll(string settingName)
    {
      return _settings.Select(string.Format("ParametrName like '%{0}%'", EscapeFilterValue(settingName)));
    }

    /// <summary>
    /// Метод заполняет иерархическую структуру параметра
    /// </summary>
    public static Setting GetSettingStructure(string filter)
    {
      // Goes through the contains-match of Find, so a filter can resolve to a longer name that
      // includes it.
      DataRow r = Find(filter);
      if (r == null)
        return null;
      Setting setting = new Setting(r);
      setting.Childs.AddRange(GetChildSettings(setting.Id));
      return setting;
    }

    /// <summary>
    /// Метод ищет всех детей настройки
    /// </summary>
    private static List<Setting> GetChildSettings(int parent)
    {
      List<Setting> childs = new List<Setting>();
      // Recurses over rows whose Parent equals this Id. Parent links must form a tree; a row that
      // is its own ancestor recurses until the stack overflows. A null Parent never matches.
      DataRow[] items = _settings.Select(string.Format("[Parent] = {0}", parent));
      foreach (var item in items)
      {
        Setting setting = new Setting(item);
        setting.Childs.AddRange(GetChildSettings(setting.Id));
        childs.Add(setting);
      }
      return childs;
    }

    
  }
}

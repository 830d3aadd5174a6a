using System.ComponentModel;

namespace Velvotra.Common.WPF.PriceSubstantiations.Models
{
    /// <summary>
    /// Свойства, необходимые для реализации методов обоснования по документам и интернет-ресурсам
    /// </summary>
    public interface IHasExternalReferenceSubstantiation : INotifyPropertyChanged
    {
        /// <summary>
        /// Флаг на то, что файл был успешно загружен
        /// </summary>
        bool IsFileLoaded { get; set; }

        /// <summary>
        /// Источник
        /// </summary>
        string SourceAddress { get; set; }

        /// <summary>
        /// Адрес интернет-ресурса
        /// </summary>
        string WebAddress { get; set; }

        /// <summary>
        /// Наименование источника
        /// </summary>
        string SourceName { get; set; }
        
        /// <summary>
        /// Доступно ли редактирование
        /// </summary>
        bool AllowEdit { get; set; }
        
        /// <summary>
        /// Полный путь к файлу
        /// </summary>
        string FilePathName { get; set; }
    }
}

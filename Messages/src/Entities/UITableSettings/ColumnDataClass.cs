using System.IO;

namespace Velvotra.Messages.Entities.UITableSettings
{
    /// <summary>
    /// Класс данных колонки таблицы UI
    /// </summary>
    public class ColumnDataClass : BaseDataClass
    {
        /// <summary>
        /// Наименование
        /// </summary>
        public string Header { get; set; }
        /// <summary>
        /// Имя поля в запросе
        /// </summary>
        public string FieldName { get; set; }
        /// <summary>
        /// Имя поля в запросе для сортировки
        /// </summary>
        public string SortingFieldName { get; set; }
        /// <summary>
        /// Ключ ресурса в запросе
        /// </summary>
        public string ResourceKey { get; set; }
        /// <summary>
        /// Формат представления в запросе
        /// </summary>
        public string DisplayFormat { get; set; }
        /// <summary>
        /// Имя пользовательского шаблона ячейки в запросе
        /// </summary>
        public string CellTemplate { get; set; }
        /// <summary>
        /// Разрешить сортировку и фильтр колонки
        /// </summary>
        public bool AllowFilterSort { get; set; } = true;
        /// <summary>
        /// Имя справочника для фильтра
        /// </summary>
        public string CatalogName { get; set; }
        /// <summary>
        /// Имя поля отображения для фильтра
        /// </summary>
        public string CatalogDisplayMember { get; set; }
        /// <summary>
        /// Имя поля значения для фильтра
        /// </summary>
        public string CatalogValueMember { get; set; }

        /// <summary>
        /// Индекс порядка отображения колонки в таблице
        /// </summary>
        public int VisibleIndex { get; set; }

        /// <summary>
        /// Id контрола для фильтра
        /// </summary>
        public int FilterControlTypeId { get; set; }

        /// <summary>
        /// Отображать в выборе колонок
        /// </summary>
        public bool ShowInColumnChooser { get; set; }

        /// <summary>
        /// Создает экземпляр
        /// </summary>
        public ColumnDataClass()
        {
        }

        /// <summary>
        /// Создает экземпляр из потока
        /// </summary>
        public ColumnDataClass(Stream stream) : base(stream)
        {
        }

        /// <summary>
        /// Чтение из потока
        /// </summary>
        /// <param name="stream"></param>
        public override void Read(Stream stream)
        {
            // The base class reads its part first and sets up _reader. The fields below must
            // follow in exactly the order Write uses.
            base.Read(stream);
            Header = _reader.ReadString();
            FieldName = _reader.ReadString();
            SortingFieldName = _reader.ReadString();
            ResourceKey = _reader.ReadString();
            DisplayFormat = _reader.ReadString();
            CellTemplate = _reader.ReadString();
            // AllowFilterSort defaults to true, but the value read here always replaces that
            // default.
            AllowFilterSort = _reader.ReadBoolean();
            CatalogName = _reader.ReadString();
            CatalogDisplayMember = _reader.ReadString();
            CatalogValueMember = _reader.ReadString();
            VisibleIndex = _reader.ReadInt32();
            FilterControlTypeId = _reader.ReadInt32();
            ShowInColumnChooser = _reader.ReadBoolean();
        }

        /// <summary>
        /// Запись в поток
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(Stream stream)
        {
            // The base part is written first, and _writer is then expected to be set by the base
            // class. Null strings are sent as empty strings.
            base.Write(stream);
            _writer.Write(Header ?? string.Empty);
            _writer.Write(FieldName ?? string.Empty);
            _writer.Write(SortingFieldName ?? string.Empty);
            _writer.Write(ResourceKey ?? string.Empty);
            _writer.Write(DisplayFormat ?? string.Empty);
            _writer.Write(CellTemplate ?? string.Empty);
            _writer.Write(AllowFilterSort);
            _writer.Write(CatalogName ?? string.Empty);
            _writer.Write(CatalogDisplayMember ?? string.Empty);
            _writer.Write(CatalogValueMember ?? string.Empty);
            _writer.Write(VisibleIndex);
            _writer.Write(FilterControlTypeId);
            _writer.Write(ShowInColumnChooser);
        }
    }
}

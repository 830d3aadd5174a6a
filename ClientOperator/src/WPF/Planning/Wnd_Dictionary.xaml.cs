using System.Windows;
using DevExpress.Xpf.Core;

namespace Velvotra.Client.Operator.WPF
{
    /// <summary>
    /// Список пар "ключ - значение" из словаря или DataView; поля и заголовки колонок задаёт вызывающий
    /// </summary>
    public partial class Wnd_Dictionary : DXWindow
    {
        public Wnd_Dictionary()
        {
            InitializeComponent();
        }

        /// <summary>Поле ключа в элементах ItemsSourceCollections</summary>
        public string KeyText { get { return colKey.FieldName; } set { colKey.FieldName = value; } }

        public string KeyTitle { get { return colKey.Header as string; } set { colKey.Header = value; } }

        public bool ShowKey { get { return colKey.Visible; } set { colKey.Visible = value; } }

        /// <summary>Поле значения в элементах ItemsSourceCollections</summary>
        public string ValueText { get { return colValue.FieldName; } set { colValue.FieldName = value; } }

        public string ValueTitle { get { return colValue.Header as string; } set { colValue.Header = value; } }

        /// <summary>Режим выбора: есть кнопка "Выбрать", выбранная запись - в SelectedItem</summary>
        public bool ToSelection
        {
            get { return btnSelect.Visibility == Visibility.Visible; }
            set { btnSelect.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public object ItemsSourceCollections { get { return gcItems.ItemsSource; } set { gcItems.ItemsSource = value; } }

        /// <summary>Выбранный элемент источника (для словаря - KeyValuePair)</summary>
        public dynamic SelectedItem { get; private set; }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            if (gcItems.SelectedItem == null)
                return;
            SelectedItem = gcItems.SelectedItem;
            DialogResult = true;
        }
    }
}

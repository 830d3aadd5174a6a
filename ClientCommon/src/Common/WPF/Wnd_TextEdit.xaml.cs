using System.Windows;

namespace Velvotra.Common.WPF.Tools
{
    /// <summary>
    /// Окно просмотра и ввода текста. Текст возвращается в SavedTextValue только по кнопке «Сохранить»
    /// </summary>
    public partial class Wnd_TextEdit : Window
    {
        private string _savedTextValue;

        public Wnd_TextEdit()
        {
            InitializeComponent();
        }

        public Wnd_TextEdit(string title) : this()
        {
            Title = title;
        }

        public Wnd_TextEdit(bool readOnly) : this()
        {
            AllowEdit = !readOnly;
        }

        /// <summary>
        /// Текст: начальный для показа, после сохранения - введённый
        /// </summary>
        public string SavedTextValue
        {
            get { return _savedTextValue; }
            set
            {
                _savedTextValue = value;
                tbText.Text = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Без права правки текст только для чтения и сохранить нельзя
        /// </summary>
        public bool AllowEdit
        {
            get { return !tbText.IsReadOnly; }
            set
            {
                tbText.IsReadOnly = !value;
                btnSave.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Наибольшая длина текста (0 - без ограничения)
        /// </summary>
        public int TextAmount
        {
            get { return tbText.MaxLength; }
            set { tbText.MaxLength = value; }
        }

        private void BtnSave_OnClick(object sender, RoutedEventArgs e)
        {
            _savedTextValue = tbText.Text;
            DialogResult = true;
        }
    }
}

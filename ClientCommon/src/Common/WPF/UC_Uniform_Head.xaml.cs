using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Логика взаимодействия для UC_Uniform_Head.xaml: атрибуты (Uniform_Head) заявки, закупки или шаблона
    /// </summary>
    public partial class UC_Uniform_Head : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Нажата кнопка "Открыть шаблон"
        /// </summary>
        public event RoutedEventHandler btnCoopTemplateOpen_Click_Event;

        public bool AllowEdit { get; set; }

        private Uniform_Head.TypeEnum type;

        private List<Uniform_Head> _items;
        public List<Uniform_Head> Items => _items;

        public Uniform_Head[] ItemsNonDeleted => _items?.Where(x => !x.IsDeletedOrDetachedState()).ToArray();

        public UC_Uniform_Head()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Список хранится по ссылке: правки значений идут в список вызывающего.
        /// </summary>
        public void Initialize(bool allowEdit, Uniform_Head.TypeEnum type, List<Uniform_Head> heads)
        {
            AllowEdit = allowEdit;
            this.type = type;
            _items = heads;
            OnPropertyChanged(nameof(AllowEdit));
            OnPropertyChanged(nameof(Items));
            OnPropertyChanged(nameof(ItemsNonDeleted));
        }

        /// <summary>
        /// Находит атрибут fieldName в списке, а если его нет - добавляет новую строку по атрибуту шаблона
        /// организации authorizedAgencyId. Непустые значения записываются в строку.
        /// Возвращает null, если такого атрибута нет в справочнике.
        /// </summary>
        public static Uniform_Head AddNewHead(List<Uniform_Head> heads, int authorizedAgencyId, string fieldName, bool? boolValue = null, string textValue = null)
        {
            var head = heads.FirstOrDefault(x => !x.IsDeletedOrDetachedState() && x.Document_Attrib_FieldName == fieldName);
            if (head == null)
            {
                var attrib = Catalogs.AttribTemplate(authorizedAgencyId)?.Attrib.FirstOrDefault(x => x.FieldName == fieldName);
                if (attrib == null) return null;
                head = AddHead(heads, attrib);
            }
            if (boolValue.HasValue)
            {
                head.Attrib_BoolValue = boolValue.Value;
                head.SetModify();
            }
            if (textValue != null)
            {
                head.Attrib_TextValue = textValue;
                head.SetModify();
            }
            return head;
        }

        /// <summary>
        /// Добавляет в список строки для атрибутов шаблона, которых в нем еще нет.
        /// </summary>
        public static void FillByTemplate(List<Uniform_Head> heads, Template template)
        {
            if (template == null) return;
            foreach (var attrib in template.GetAttributes())
            {
                if (!heads.Any(x => !x.IsDeletedOrDetachedState() && x.DocumentAttrib_Id == attrib.AttributeId))
                    AddHead(heads, attrib);
            }
        }

        private static Uniform_Head AddHead(List<Uniform_Head> heads, Attributes attrib)
        {
            var head = new Uniform_Head
            {
                Id = -1,
                DocumentAttrib_Id = attrib.AttributeId,
                Document_Attrib_FieldName = attrib.FieldName,
                Document_Attrib_Name = attrib.Name,
                Document_Attrib_Type = attrib.Type,
                ReadOnly = attrib.ReadOnly
            };
            head.SetAddedState();
            heads.Add(head);
            return head;
        }

        /// <summary>
        /// Шаблон атрибутов, подобранный последним Refresh_TemplateList
        /// </summary>
        public Template CurrentTemplate { get; private set; }

        /// <summary>
        /// Подбирает видимый шаблон атрибутов организации authorizedAgencyId, подходящий к способу размещения
        /// и виду поставки (у шаблона нет привязок такого рода или есть привязка к выбранному значению).
        /// </summary>
        public void Refresh_TemplateList(int? authorizedAgencyId, int? compType, PlacingWay placingWay, int? deliveryWorksId,
            bool drugPurchase, bool medicalProduct, int? tradePlatformId)
        {
            var attribTemplate = authorizedAgencyId.HasValue ? Catalogs.AttribTemplate(authorizedAgencyId.Value) : null;
            CurrentTemplate = attribTemplate?.Template?.FirstOrDefault(t => t.Visible && !t.IsDeleted
                && Fits(attribTemplate.TemplatePW?.Where(x => !x.IsDeleted && x.TemplateID == t.ID_template).Select(x => x.PlacingWayCode), placingWay?.Code)
                && Fits(attribTemplate.TemplateDW?.Where(x => !x.IsDeleted && x.TemplateID == t.ID_template).Select(x => (int?)x.DeliveryWorks), deliveryWorksId));
            OnPropertyChanged(nameof(CurrentTemplate));
        }

        private static bool Fits<T>(IEnumerable<T> links, T value)
        {
            return links == null || !links.Any() || links.Contains(value);
        }

        private void btnCoopTemplateOpen_Click(object sender, RoutedEventArgs e)
        {
            btnCoopTemplateOpen_Click_Event?.Invoke(this, e);
        }

        /// <summary>
        /// Правка значения в ячейке помечает строку измененной.
        /// </summary>
        private void AttribEditor_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            ((((FrameworkElement)sender).DataContext as GridCellData)?.RowData?.Row as Uniform_Head)?.SetModify();
        }
    }
}

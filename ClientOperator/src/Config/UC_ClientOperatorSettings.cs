// Written from its callers: the operator client's own page of the settings window.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Velvotra.Config;
using Velvotra.XmlConfig;

namespace Velvotra.ClientOperator.Config
{
    /// <summary>
    /// Страница настроек клиента оператора. tabControlItems - вкладки главного окна (имя, заголовок)
    /// для выбора стартовой страницы; при настройке до запуска (configure) их нет (null), и стартовая
    /// страница вводится именем вкладки.
    /// </summary>
    public class UC_ClientOperatorSettings : UC_ConfigPage
    {
        private readonly IDictionary<string, string> _tabControlItems;

        public UC_ClientOperatorSettings(IDictionary<string, string> tabControlItems)
        {
            _tabControlItems = tabControlItems;
        }

        protected override Control CreateEditor(PropertyInfo property, object value)
        {
            if (property.Name != "StartupPage" || _tabControlItems == null)
                return base.CreateEditor(property, value);

            // в списке заголовки вкладок, в настройку пишется имя выбранной
            var comboBox = new ComboBox { Width = 300, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Value" };
            foreach (var item in _tabControlItems)
                comboBox.Items.Add(item);
            // где настройка не называет вкладку (новая настройка, вкладки больше нет) - первая, «Последняя открытая»
            comboBox.SelectedItem = _tabControlItems.Where(item => item.Key == (string)value).DefaultIfEmpty(_tabControlItems.First()).First();
            return comboBox;
        }

        protected override void ApplyEditor(XConfig config, PropertyInfo property, Control editor)
        {
            var comboBox = editor as ComboBox;
            if (comboBox == null)
            {
                base.ApplyEditor(config, property, editor);
                return;
            }

            if (comboBox.SelectedItem != null)
                property.SetValue(config, ((KeyValuePair<string, string>)comboBox.SelectedItem).Key, null);
        }
    }
}

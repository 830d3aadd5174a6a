// Written from its callers (missing in the first commit): the operator client's own page of the settings window.
using System.Collections.Generic;
using Velvotra.Config;

namespace Velvotra.ClientOperator.Config
{
    /// <summary>
    /// Страница настроек клиента оператора. tabControlItems - вкладки главного окна (имя, заголовок)
    /// для выбора стартовой страницы; при настройке до запуска (configure) их нет (null).
    /// </summary>
    public class UC_ClientOperatorSettings : UC_ConfigPage
    {
        public UC_ClientOperatorSettings(IDictionary<string, string> tabControlItems)
        {
            // Свойства раздела (в т.ч. стартовая страница) выводит UC_ConfigPage; список вкладок отдельного редактора не требует.
        }
    }
}

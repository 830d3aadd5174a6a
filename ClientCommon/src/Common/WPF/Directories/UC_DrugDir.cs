// Written from its callers: the register of medicines, shown in a window of the main menu
// (in FormMode.Edit). In Edit mode it is saved by SaveDrugList
// (ServerProxyCommon.DirectorySave.cs).
using System.Windows.Controls;
using Velvotra.Messages;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Реестр лекарственных средств: все строки списка с сервера (по страницам); в режиме Edit строки правятся
    /// и сохраняются.
    /// </summary>
    public class UC_DrugDir : UserControl
    {
        public enum FormMode
        {
            Edit
        }

        private readonly DirectoryView _view = new DirectoryView(() => DirectoryChanges.AllPages((first, count) => ServerProxyCommon.Instance.GetDrugList(new FilterDictionary(), first, count), 1000));

        public UC_DrugDir(FormMode mode)
        {
            Mode = mode;
            Content = _view;
            if (mode == FormMode.Edit)
                _view.EnableEditing(changes => ServerProxyCommon.Instance.SaveDrugList(changes.ChangedRows), null);
            Loaded += (s, e) => _view.RefreshData();
        }

        public FormMode Mode { get; private set; }
    }
}

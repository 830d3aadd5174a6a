/*
 * Loads one public discussion and the decision dictionary from the server, lets binding follow the
 * AllowEdit flag, and on save sends the discussion back and closes the dialog with a true result.
 * Both loads happen before InitializeComponent.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Velvotra.Common;
using Velvotra.Messages.Entities.PublicDiscussion;

namespace Velvotra.Client.Operator.WPF.PublicDiscussions
{
    /// <summary>
    /// Карточка общественного обсуждения: реквизиты, решение, замечания с ответами.
    /// Изменения сохраняются на сервере, только если разрешено редактирование (AllowEdit).
    /// </summary>
    public partial class Wnd_PublicDiscussionEdit : INotifyPropertyChanged
    {
        private bool _allowEdit;

        public Wnd_PublicDiscussionEdit(int publicDiscussionId)
        {
            // Filled before InitializeComponent because these setters raise no PropertyChanged, so
            // bindings must find the values already set.
            PublicDiscussion = ServerProxyCommon.Instance.GetPublicDiscussion(publicDiscussionId);
            Decisions = ServerProxyCommon.Instance.GetPublicDiscussionDecisionDictionary();
            InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public PublicDiscussion PublicDiscussion { get; private set; }

        /// <summary>
        /// [ID решения] = [Название решения]
        /// </summary>
        public Dictionary<int, string> Decisions { get; private set; }

        public bool AllowEdit
        {
            get { return _allowEdit; }
            set
            {
                _allowEdit = value;
                // The name must match the property so bound controls refresh.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AllowEdit"));
            }
        }

        private void btnSave_OnClick(object sender, RoutedEventArgs e)
        {
            // Otherwise the click does nothing and the window stays open.
            if (!AllowEdit || PublicDiscussion == null)
                return;
            // Обсуждение, полученное с сервера, помечается изменённым; новое остаётся новым.
            if (PublicDiscussion.State == UnitState.Unchanged)
                PublicDiscussion.State = UnitState.Changed;
            ServerProxyCommon.Instance.SavePublicDiscussion(PublicDiscussion);
            // Closes the dialog, making ShowDialog return true to the caller.
            DialogResult = true;
        }
    }
}

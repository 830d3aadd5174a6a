/*
 * Edit view model for a single entity that hides the Accept command, which returns null here, and
 * keeps following the Source when it reports an update.
 */
using Velvotra.Common.WPF.ListGWS.DataModel;
using Velvotra.Common.WPF.Tools.PropertyAttribute;
using System.Windows;
using System.Windows.Input;

namespace Velvotra.Common.WPF.ListGWS.ViewModel
{
    /// <summary>
    /// Состояния для одиночного формата
    /// </summary>
    public class VmListGWSDesignerEditForAlone : VmListGWSDesignerEditCustom
    {
        /// <summary>Конструктор</summary>
        public VmListGWSDesignerEditForAlone(ListGWSEntity source, AccessToMethodEdit accesses, bool isReadOnly = false) : base(source, accesses, isReadOnly) { }

        /// <summary>
        /// Подтвердить
        /// </summary>
        [Visibility(System.Windows.Visibility.Hidden)]
        public override ICommand ClickAccept { get; }

        /// <summary>
        /// Moves the UpdateSource subscription from the old Source to the new one around the base
        /// re-cloning, then asks the clone to notify its properties.
        /// </summary>
        protected override void RefreshSource(ListGWSEntity newValue)
        {
            if (Source != null) { Source.UpdateSource -= Source_UpdateSource; }
            base.RefreshSource(newValue);
            if (Source != null) { Source.UpdateSource += Source_UpdateSource; }
            CloneSource?.NotifyPropertyChange();
        }

        /// <summary>
        /// Re-clones from the entity that raised the update, bypassing the Source setter's equality
        /// check, so the same instance is cloned again.
        /// </summary>
        void Source_UpdateSource(object sender, System.EventArgs e)
        {
            RefreshSource(sender as ListGWSEntity);
            OnPropertyChanged(nameof(CrossCustomers));
        }
    }
}

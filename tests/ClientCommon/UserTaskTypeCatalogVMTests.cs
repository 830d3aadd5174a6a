/*
 * Checks that SetData(null) on a new UserTaskTypeCatalogVM leaves its SaveCommand unable to run.
 */
using DevExpress.Mvvm;
using Velvotra.Common.WPF.UserTaskTypes;
using Xunit;

namespace Velvotra.Tests.ClientCommon
{
    /// <summary>
    /// Справочник типов задач: первая загрузка без данных с сервера.
    /// </summary>
    public class UserTaskTypeCatalogVMTests
    {
        /// <summary>
        /// The subclass makes the protected SetData callable and answers null for the message box
        /// service, so the view model is built without a UI service.
        /// </summary>
        private class CatalogVM : UserTaskTypeCatalogVM
        {
            protected override IMessageBoxService MessageBoxService => null;

            public void Load() => SetData(null);
        }

        [Fact]
        public void A_first_load_without_data_leaves_save_disabled()
        {
            var vm = new CatalogVM();

            vm.Load();

            Assert.False(vm.SaveCommand.CanExecute(null));
        }
    }
}

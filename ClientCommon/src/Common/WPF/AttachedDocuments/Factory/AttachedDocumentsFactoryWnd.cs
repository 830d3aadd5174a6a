/*
 * Opens the two attached-document windows through one shared WindowFactory. One is the document
 * list designer and the other is the single-document editor. Each window gets a newly built view
 * model and a title.
 */
using Velvotra.Common.WPF.AttachedDocuments.DataModel;
using Velvotra.Common.WPF.AttachedDocuments.Form;
using Velvotra.Common.WPF.AttachedDocuments.ViewModel;
using Velvotra.Common.WPF.Tools.Factory;

namespace Velvotra.Common.WPF.AttachedDocuments.Factory
{
    /// <summary>
    /// Фабрика окон прикрепленных документов
    /// </summary>
    public static class AttachedDocumentsFactoryWnd
    {
        /// <summary>
        /// Static, so both show methods use one factory instance for as long as the class is
        /// loaded.
        /// </summary>
        static WindowFactory factory = new WindowFactory();

        /// <summary>
        /// Показать окно списка документов
        /// </summary>
        public static void ShowDesigner(AttachedDocumentsEntity documents, ContractMethods contract, AccessToMethod accesses, bool isReadOnly = false, System.Windows.Window owner = null)
        {
            // An entity with no Control is wrapped by MakeControl before the designer view model
            // receives it; an entity that already has a control is passed as is.
            factory.OpenWnd<Wnd_AttachedDocumentsDesigner>(
                new VmAttachedDocumentsDesigner(contract, documents.Control == null ? documents.MakeControl(contract) : documents, isReadOnly, accesses),
                "Документы", owner, true);
        }

        /// <summary>
        /// Показать окно редактора документов
        /// </summary>
        public static void ShowDesignerEdit(AttachedDocumentsEntity entity, bool isReadOnly = false, System.Windows.Window owner = null)
        {
            // A null entity makes the view model constructor throw before the window opens, so the
            // null-conditional in the title never decides anything.
            factory.OpenWnd<Wnd_AttachedDocumentsDesignerEdit>(
                new VmAttachedDocumentsDesignerEdit(entity, isReadOnly),
                "Документ: " + entity?.DocumentName, owner, true);
        }
    }
}

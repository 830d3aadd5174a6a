using Velvotra.Common.WPF.AttachedDocuments.DataModel;
using Velvotra.Common.WPF.AttachedDocuments.ViewModel;
using Velvotra.Common.WPF.Tools.Factory;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.AttachedDocuments.Factory
{
    /// <summary>
    /// Фабрика моделей контролов AttachedDocuments
    /// </summary>
    public static class AttachedDocumentsFactoryEntity
    {
        /// <summary>
        /// Создать контрол
        /// </summary>
        public static AttachedDocumentsEntity MakeControl(this AttachedDocument[] documents, ContractMethods contract)
        {
            // Incoming documents are loaded in cached mode, so they become the entity's starting
            // state.
            AttachedDocumentsEntity entity = new AttachedDocumentsEntity();
            //все то что пришло переносим в кеш полностью
            entity.ReloadRange(documents, Tools.DataSource.EntitySettings.LoadCached);

            return entity.MakeControl(contract);
        }

        /// <summary>
        /// Создать контрол
        /// </summary>
        public static AttachedDocumentsEntity MakeControl(this AttachedDocumentsEntity documents, ContractMethods contract)
        {
            // The control object owns the entity; callers receive the entity with its Control
            // attached.
            return new AttachedDocumentsAll(contract, documents).Entity;
        }
    }
}

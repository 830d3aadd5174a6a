namespace Velvotra.Common.WPF.AttachedDocuments {
    /// <summary>
    /// Набор методов клиент - клиент модуля ClientAttachedDocuments
    /// ВНИМАНИЕ!!!
    /// Полагается, что данный интерфейс реализовывают представления,
    /// которые таким образом взаимодействуют с подмодулями;
    /// при этом вызовы методов обусловлены деятельностью пользователя
    /// - никаких дополнительных проверок на null не выполняется
    /// </summary>
    public interface IContractWindowFactoryMethods {
        /// <summary>
        /// Открыть диалог управления подписями
        /// </summary>
        MethodOfShowSignManager ShowSignManager {
            // Implementations are views; callers invoke these delegates without a null check, so
            // every member must return a delegate.
            get;
        }
        /// <summary>
        /// Открыть разбивку по процедурам для комиссионной сессии
        /// </summary>
        MethodOfDocumentViewComissionSession DocumentViewComissionSession {
            // Receives the document id whose commission session breakdown should open.
            get;
        }
    }
}

using System.Collections.Generic;
using Velvotra.Messages;
using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.DatabaseAdapters
{
    /// <summary>
    /// Storage operations used by the background tasks. A false result means failure: some tasks
    /// then throw, and others skip the on-screen update.
    /// </summary>
    public interface IDatabaseAdapter
    {
        /// <summary>
        /// Совершает подключение адаптера к используемой базе данных
        /// </summary>
        bool Connect();

        /// <summary>
        /// Совершает отключение адаптера от используемой базы данных
        /// </summary>
        bool Disconnect();

        /// <summary>
		/// Осуществляет вход в базу данных пользователя с определеннным именем
        /// </summary>
        bool LogIn(string name);

        /// <summary>
        /// Осуществляет выход из базы данных
        /// </summary>
        bool LogOut();

        /// <summary>
        /// Получает список папок с сообщениями
        /// </summary>
        IEnumerable<MessagesFolder> GetFolders();

        /// <summary>
        /// Получает экземпляр папки с сообщениями по ее идентификатору
        /// </summary>
        /// <param name="id">Целочисленный идентификатор папки</param>
        MessagesFolder GetFolder(long id);

        /// <summary>
        /// Получает целочисленный идентификатор папки "Входящие"
        /// </summary>
        long GetIncomingFolderID { get; }

        /// <summary>
        /// Получает целочисленный идентификатор системной папки "Входящие"
        /// </summary>
        long GetIncomingSystemFolderID { get; }

        /// <summary>
        /// Получает целочисленный идентификатор папки "Исходящие"
        /// </summary>
        long GetOutgoingFolderID { get; }

        /// <summary>
        /// Получает целочисленный идентификатор папки "Черновики"
        /// </summary>
        long GetDraftFolderID { get; }

        /// <summary>
        /// Получает целочисленный идентификатор папки "Удаленные"
        /// </summary>
        long GetDeletedFolderID { get; }

        /// <summary>
        /// Получает коллекцию заголовков сообщений, содержащихся в заданной папке
        /// </summary>
        /// <param name="folderID">Целочисленный идентификатор папки, содержащей сообщения</param>
        IEnumerable<Message> GetHeaders(long folderID);

        /// <summary>
        /// Получает сообщение по его деентификатору
        /// </summary>
        /// <param name="messageID">Идентификатор сообщения</param>
        Message GetMessage(long messageID);

        /// <summary>
        /// Обновляет сообщения в заданной папке
        /// </summary>
        /// <param name="msgs">Сообщения, подлежащие обновлению</param>
        bool UpdateMessages(IEnumerable<Message> msgs);

        /// <summary>
        /// Добавляет сообщения в заданную папку 
        /// </summary>
        /// <param name="msgs">Добавляемые сообщения</param>
        bool AddNewMessages(IEnumerable<Message> msgs);

        /// <summary>
        /// Удаляет сообщения из заданной папки 
        /// </summary>
        /// <param name="msgs">Удаляемые сообщения</param>
        bool RemoveMessages(IEnumerable<Message> msgs);

        /// <summary>
        /// Переносит сообщения из одной заданной папке в другую
        /// </summary>
        /// <param name="msgs">Переносимые сообщения</param>
        /// <param name="destinationFolderID">Идентификатор папки, находящейся в хранилище данных</param>
        bool MoveMessages(IEnumerable<Message> msgs, long destinationFolderID);

        /// <summary>
        /// Копирует сообщения из одной заданной папке в другую
        /// </summary>
        /// <param name="msgs">Копируемые сообщения</param>
        /// <param name="destinationFolderID">Идентификатор папки, находящейся в хранилище данных</param>
        /// <returns>Целочисленные идентификаторы скопированных сообщений</returns>
        IEnumerable<long> CopyMessages(IEnumerable<Message> msgs, long destinationFolderID);

        /// <summary>
        /// Отправляет сообщения из заданной папки в другую 
        /// </summary>
        /// <param name="msgs">Отправляемые сообщения</param>
        bool SendMessages(IEnumerable<Message> msgs);

        /// <summary>
        /// Добавляет вложения для заданного сообщения
        /// </summary>
        /// <param name="attachments">Вложения, подлежащие добавлению</param>
        /// <param name="messageID">Идентификатор сообщения в базе данных, к которому будут добавлены вложения</param>
        bool AddAttachments(IEnumerable<Attachment> attachments, long messageID);

        /// <summary>
        /// Удаляет вложения
        /// </summary>
        /// <param name="attachments">Вложения, подлежащие удалению</param>
        bool RemoveAttachments(IEnumerable<Attachment> attachments);

        /// <summary>
        /// Добавляет подписи для заданного сообщения
        /// </summary>
        /// <param name="signatures">Подписи, подлежащие добавлению</param>
        /// <param name="messageID">Идентификатор сообщения в базе данных, к которому будут добавлены подписи</param>
        bool AddSignatures(IEnumerable<Signature> signatures, long messageID);

        /// <summary>
        /// Добавляет подписи для вложений сообщения
        /// </summary>
        /// <param name="attachments">Вложения, к которым будут добавлены подписи, подлежащие добавлению</param>
        /// <param name="messageID">Идентификатор сообщения в базе данных, к которому будут добавлены подписи</param>
        bool AddDocSignatures(IEnumerable<Attachment> attachments, long messageID);

        /// <summary>
        /// Удаляет подписи
        /// </summary>
        /// <param name="signatures">Подписи, подлежащие удалению</param>
        bool RemoveSignatures(IEnumerable<Signature> signatures);

        /// <summary>
        /// Удаляет заданные папки
        /// </summary>
        /// <param name="folders">Папки, подлежащие удалению</param>
        bool RemoveFolders(IEnumerable<MessagesFolder> folders);

        /// <summary>
        /// Добавляет заданные папки
        /// </summary>
        /// <param name="folders">Добавляемые папки</param>
        bool AddFolders(IEnumerable<MessagesFolder> folders);

        /// <summary>
        /// Обновляет папки по данным, содержащимся в переданных экземплярах папок
        /// </summary>
        /// <param name="folders">Экземпляры папок, содержащие обновленные данные</param>
        bool UpdateMessagesFolders(IEnumerable<MessagesFolder> folders);

        /// <summary>
        /// Загружает адресную книгу и возвращает результат
        /// </summary>
        AddressBook LoadAddressBook();

        /// <summary>
        /// Добавляет заданный контакт в заданную группу контактов
        /// </summary>
        /// <param name="contact">Добавляемый контакт</param>
        /// <param name="contactsGroup">Группа контактов, в которую будет добавлен контакт</param>
        bool AddContacts(IEnumerable<Contact> contact, ContactsGroup contactsGroup);

        /// <summary>
        /// Обновляет заданный контакт в адресной книге
        /// </summary>
        /// <param name="contact">Обновляемый контакт</param>
        bool UpdateContact(Contact contact);

        /// <summary>
        /// Удаляет коллекцию заданных контактов из адресной книги
        /// </summary>
        /// <param name="contacts">Коллекция удаляемых контактов</param>
        /// <param name="contactsGroup">Группа контактов, из которой будут удалены контакты</param>
        bool RemoveContacts(IEnumerable<Contact> contacts, ContactsGroup contactsGroup);

        /// <summary>
        /// Перемещает коллекцию заданных контактов из одной группы в другую группу
        /// </summary>
        /// <param name="contacts">Коллекция перемешаемых контактов</param>
        /// <param name="currentContactsGroup">Группа контактов, в которой располагются перемещаемые контакты</param>
        /// <param name="destinationContactsGroup">Группа контактов, в которую будут перемещены контакты</param>
        bool MoveContacts(IEnumerable<Contact> contacts, ContactsGroup currentContactsGroup, ContactsGroup destinationContactsGroup);

        /// <summary>
        /// Добавляет новую группу контактов в адресную книгу
        /// </summary>
        /// <param name="contactsGroup">Добавляемая группа контактов</param>
        bool AddContactsGroup(ContactsGroup contactsGroup);

        /// <summary>
        /// Удаляет заданную группу контаков из адресной книги
        /// </summary>
        /// <param name="contactsGroupToRemove">Удаляемая группа контактов</param>
        bool RemoveContactsGroup(ContactsGroup contactsGroupToRemove);

        /// <summary>
        /// Обновляет группу контактов по данным экземпляра группы контактов
        /// </summary>
        /// <param name="contactsGroupToUpdate">Экземпляр группы контактов, содержащий обновленные данные</param>
        bool UpdateContactsGroup(ContactsGroup contactsGroupToUpdate);
        
        /// <summary>
        /// Получает коллекцию сообщений, являющихся составными частями сообщения с переданным идентификатором
        /// </summary>
        /// <param name="id">Идентификатор сообщения, составных частей которого нужно получить</param>
        IEnumerable<Message> GetSubMessages(long id);

        /// <summary>
        /// Получает сообщение, для которого заданное сообщение является составной частью
        /// </summary>
        /// <param name="id">Идентификатор сообщения, для которого нужно получить родительское сообщение</param>
        Message GetParentMessage(long id);

        /// <summary>
        /// Получает информацию о состоянии подключения адаптера к хранилищу данных
        /// </summary>
        bool Connected { get; }

        /// <summary>
        /// Получает информацию о том, осуществлен ли вход в базу данных с каким-либо именем
        /// </summary>
        bool LoggedIn { get; }

        /// <summary>
        /// Получает имя для входа в базу данных
        /// </summary>
        string UserLogin { get; }

        /// <summary>
        /// Получает фамилию и имя пользователя
        /// </summary>
        string UserName { get; }

        /// <summary>
        /// Получает наименование организации в которой работает пользователь
        /// </summary>
        string UserOrganization { get; }

        /// <summary>
        /// Получает роль пользователя в организации
        /// </summary>
        string UserRole { get; }
    }
}

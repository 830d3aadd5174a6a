/*
 * Implements IDatabaseAdapter for the mail program by forwarding every method to the shared
 * ServerProxyCommon instance, adding the current login and other cached user data where the server
 * calls take them. Connect only checks the server connection; LogIn then stores the login, fetches
 * the IDs of the user's standard folders and the user's name, organization and role, and keeps
 * them in fields for later calls. Many folder and message calls pass _login or the cached drafts
 * folder ID, so they rely on a successful LogIn having run first. The Add methods write the
 * server-assigned IDs back onto the objects passed in, and LogOut and Disconnect reset the cached
 * folder IDs to -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Messages.Entities.MailObjects;
using Velvotra.Common;

namespace Velvotra.Mail.DatabaseAdapters
{
    /// <summary>
    /// VelvotraDBAdapter класс (Mail.VelvotraDBAdapter)
    /// </summary>
    internal class VelvotraDBAdapter : IDatabaseAdapter
    {
        /// <summary>
        /// Login given to the last LogIn call, kept even if that login failed; it is passed to the
        /// server by many folder, message and attachment operations and is exposed as UserLogin.
        /// </summary>
        private string _login;
        private string _userName;
        private string _userOrganization;
        private string _userRole;
        private bool _loggedIn = false;
        private bool _connected = false;

        /// <summary>
        /// променливи за пазене идентификаторите на стандартните папки на потребителя    
        /// идентификаторите се пазят за да се ускори работата с БД
        /// </summary>
        private long _incomingId;
        /// <summary>
        /// Like _incomingId, these hold 0 until the first successful LogIn, the server-supplied IDs
        /// after it, and -1 after a successful LogOut or any Disconnect.
        /// </summary>
        private long _outgoingId;
        private long _draftId;
        private long _deletedId;
        private long _incomingSystemId;

        public VelvotraDBAdapter()
        {
        }

        public bool Connect()
        {
            #region
                // Only records and returns the server's connection state; it does not log in.
                _connected = Velvotra.Common.ServerProxyCommon.Instance.MailGetConnected();
            return _connected;
            #endregion
        }

        public bool Disconnect()
        {
            #region
                //занулява кеширани по-често употребявани данни
                _incomingId = -1;
                _outgoingId = -1;
                _draftId = -1;
                _deletedId = -1;
                _incomingSystemId = -1;

                Velvotra.Common.ServerProxyCommon.Instance.MailLogOut();// при излизане прекъсва потребителската връзка
                // The state is read back after logging out, so the return value is true when the
                // server still reports a connection, not when disconnecting succeeded.
                _connected = Velvotra.Common.ServerProxyCommon.Instance.MailGetConnected();
            return _connected;
            #endregion
        }

        public bool LogIn(string login)
        {
            #region
                _login = login;
                // The cached folder IDs and the user's name, organization and role are refreshed
                // only when the login succeeds; on failure they keep their earlier values.
                _loggedIn = Velvotra.Common.ServerProxyCommon.Instance.MailLogIn(_login);

                // зарежда идентификаторите на стандартните папки
                if(_loggedIn)
                {
                    long[] standartFoldersIDs = Velvotra.Common.ServerProxyCommon.Instance.MailGetStandartFoldersIDs(_login);
                    // The server's array is read by position: 0 incoming, 1 outgoing, 2 drafts, 3
                    // deleted, 4 incoming system; fewer than five entries throws
                    // IndexOutOfRangeException.
                    _incomingId = standartFoldersIDs[0];
                    _outgoingId = standartFoldersIDs[1];
                    _draftId = standartFoldersIDs[2];
                    _deletedId = standartFoldersIDs[3];
                    _incomingSystemId = standartFoldersIDs[4];

                    // зареждане на информация за този, който е потребил програмата mail 
                    string[] sa = Velvotra.Common.ServerProxyCommon.Instance.MailGetUserNameOrganizationRole(login);
                    // Positions 0, 1 and 2 are the user's name, organization and role, which
                    // SendMessages forwards with every send.
                    _userName = sa[0];
                    _userOrganization = sa[1];
                    _userRole = sa[2];
                }

            return _loggedIn;
            #endregion
        }

        public bool LogOut()
        {
            #region
                bool result = Velvotra.Common.ServerProxyCommon.Instance.MailLogOut();
                // The server's result says whether the logout succeeded, so the adapter counts as
                // logged in only when it failed, and a failed logout leaves the cached IDs
                // unchanged.
                _loggedIn = !result;

                // занулява сохранените идентификатори на стандартните папки, защото вече няма да ги ползваме
                if (!_loggedIn)
                {
                    //занулява кеширани по-често употребявани данни
                    _incomingId = -1;
                    _outgoingId = -1;
                    _draftId = -1;
                    _deletedId = -1;
                    _incomingSystemId = -1;
                }
            return result;
            #endregion
        }

        public IEnumerable<MessagesFolder> GetFolders()
        {
                // GetFolders and GetFolder are both scoped to the stored login.
                return Velvotra.Common.ServerProxyCommon.Instance.MailGetFolders(_login);
        }

        public MessagesFolder GetFolder(long id)
        {
                return Velvotra.Common.ServerProxyCommon.Instance.MailGetFolder(id, _login);
        }

        /// <summary>
        /// стойностите на тези идентификатори се сетват веднъж при log-on
        /// </summary>
        public long GetIncomingFolderID   { get { return _incomingId; } }
        public long GetIncomingSystemFolderID { get { return _incomingSystemId; } }        
        public long GetOutgoingFolderID { get { return _outgoingId; } }
        /// <summary>
        /// GetDraftFolderID is also what SendMessages passes to the server.
        /// </summary>
        public long GetDraftFolderID   { get { return _draftId; } }
        public long GetDeletedFolderID { get { return _deletedId; } }

        public IEnumerable<Message> GetHeaders(long folderID)
        {
                // Headers and full messages are fetched by ID alone, without the login.
                return Velvotra.Common.ServerProxyCommon.Instance.MailGetHeaders(folderID);
        }

        public Message GetMessage(long messageID)
        {
                return Velvotra.Common.ServerProxyCommon.Instance.MailGetMessage(messageID);
        }

        public bool UpdateMessages(IEnumerable<Message> msgs)
        {
                // The sequence is copied to an array because the proxy takes arrays; the other
                // collection methods below do the same.
                return Velvotra.Common.ServerProxyCommon.Instance.MailUpdateMessages(msgs.ToArray(), _login);
        }

        public bool AddNewMessages(IEnumerable<Message> msgs)
        {
                bool result = false;

                // New messages are stored using the drafts folder ID cached at LogIn.
                long[] ids = Velvotra.Common.ServerProxyCommon.Instance.MailAddNewMessages(msgs.ToArray(), _draftId, _login);

                // IDs are paired with messages by position, so the server must return exactly one
                // ID per message: for three messages and IDs {10, 11, 12}, the first message gets
                // 10, the second 11, the third 12; any other count assigns nothing and returns
                // false.
                if (ids.Length == msgs.Count())
                {
                    for (int i = 0; i < ids.Length; i++)
                    {
                        msgs.ElementAt(i).ID = ids[i];
                    }
                    result = true;
                }

                return result;
        }

        public bool RemoveMessages(IEnumerable<Message> msgs)
        {
                return Velvotra.Common.ServerProxyCommon.Instance.MailRemoveMessages(msgs.ToArray(), _login);
        }

        public bool MoveMessages(IEnumerable<Message> msgs, long destinationFolderID)
        {
                // The cached drafts folder ID is passed in addition to the destination folder.
                return Velvotra.Common.ServerProxyCommon.Instance.MailMoveMessages(msgs.ToArray(), destinationFolderID, _login, _draftId);
        }

        public IEnumerable<long> CopyMessages(IEnumerable<Message> msgs, long destinationFolderID)
        {
                // Unlike the Add methods, the new IDs are returned to the caller instead of being
                // written onto the messages.
                return Velvotra.Common.ServerProxyCommon.Instance.MailCopyMessages(msgs.ToArray(), destinationFolderID, _login);
        }

        public bool SendMessages(IEnumerable<Message> msgs)
        {
                // Sender name, organization and role come from the values cached at LogIn,
                // together with the drafts folder ID.
                return Velvotra.Common.ServerProxyCommon.Instance.MailSendMessages(msgs.ToArray(), _login, _userName, _userOrganization, _userRole, GetDraftFolderID);
        }

        public bool AddAttachments(IEnumerable<Attachment> attachments, long messageID)
        {
                return Velvotra.Common.ServerProxyCommon.Instance.MailAddAttachments(attachments.ToArray(), messageID, _login);
        }

        public bool RemoveAttachments(IEnumerable<Attachment> attachments)
        {
                // UserLogin returns _login, so this is the same value the other calls pass.
                return Velvotra.Common.ServerProxyCommon.Instance.MailRemoveAttachments(attachments.ToArray(), UserLogin);
        }

        public bool AddDocSignatures(IEnumerable<Attachment> attachments, long messageID)
        {
                return Velvotra.Common.ServerProxyCommon.Instance.MailAddDocSignatures(attachments.ToArray(), messageID, UserLogin);
        }

        public bool AddSignatures(IEnumerable<Signature> signatures, long messageID)
        {
                // The signature calls, like the contact calls and UpdateMessagesFolders, send no
                // login; among the contacts group calls only AddContactsGroup and
                // RemoveContactsGroup pass it.
                return Velvotra.Common.ServerProxyCommon.Instance.MailAddSignatures(signatures.ToArray(), messageID);
        }

        public bool RemoveSignatures(IEnumerable<Signature> signatures)
        {
                return Velvotra.Common.ServerProxyCommon.Instance.MailRemoveSignatures(signatures.ToArray());
        }

        public bool RemoveFolders(IEnumerable<MessagesFolder> folders)
        {
                return Velvotra.Common.ServerProxyCommon.Instance.MailRemoveFolders(folders.ToArray(), _login);
        }

        public bool AddFolders(IEnumerable<MessagesFolder> folders)
        {
                bool result = false;

                long[] ids = Velvotra.Common.ServerProxyCommon.Instance.MailAddFolders(folders.ToArray(), _login);

                // Same positional ID write-back as AddNewMessages: a count mismatch assigns
                // nothing and returns false.
                if (ids.Length == folders.Count())
                {
                    for (int i = 0; i < ids.Length; i++)
                    {
                        folders.ElementAt(i).ID = ids[i];
                    }
                    result = true;
                }

                return result;
        }

        public bool UpdateMessagesFolders(IEnumerable<MessagesFolder> folders)
        {
                return Velvotra.Common.ServerProxyCommon.Instance.MailUpdateMessagesFolders(folders.ToArray());
        }

        public AddressBook LoadAddressBook()
        {
                return Velvotra.Common.ServerProxyCommon.Instance.MailLoadAddressBook(_login);
        }

        public bool AddContacts(IEnumerable<Contact> contacts, ContactsGroup contactsGroup)
        {
                bool result = false;

                // The target group is passed to the server whole, and the returned IDs are written
                // back onto the contacts by position as for messages and folders.
                long[] ids = Velvotra.Common.ServerProxyCommon.Instance.MailAddContacts(contacts.ToArray(), contactsGroup);

                if (ids.Length == contacts.Count())
                {
                    for (int i = 0; i < ids.Length; i++)
                    {
                        contacts.ElementAt(i).ID = ids[i];
                    }
                    result = true;
                }

                return result;
        }

        public bool UpdateContact(Contact contact)
        {
                return Velvotra.Common.ServerProxyCommon.Instance.MailUpdateContact(contact);
        }

        public bool RemoveContacts(IEnumerable<Contact> contacts, ContactsGroup contactsGroup)
        {
                return Velvotra.Common.ServerProxyCommon.Instance.MailRemoveContacts(contacts.ToArray(), contactsGroup);
        }

        public bool MoveContacts(IEnumerable<Contact> contacts, ContactsGroup currentContactsGroup, ContactsGroup destinationContactsGroup)
        {
                return Velvotra.Common.ServerProxyCommon.Instance.MailMoveContacts(contacts.ToArray(), currentContactsGroup, destinationContactsGroup);
        }

        public bool AddContactsGroup(ContactsGroup contactsGroup)
        {
                bool result = false;

                long id = Velvotra.Common.ServerProxyCommon.Instance.MailAddContactsGroup(contactsGroup, _login);

                // The server signals failure with -1, in which case the group's ID is left as it
                // was.
                if (id != -1)
                {
                    contactsGroup.ID = id;
                    result = true;
                }

                return result;
        }

        public bool RemoveContactsGroup(ContactsGroup contactsGroupToRemove)
        {
                return Velvotra.Common.ServerProxyCommon.Instance.MailRemoveContactsGroup(contactsGroupToRemove, UserLogin);
        }

        public bool UpdateContactsGroup(ContactsGroup contactsGroupToUpdate)
        {
                return Velvotra.Common.ServerProxyCommon.Instance.MailUpdateContactsGroup(contactsGroupToUpdate);
        }

        public IEnumerable<Message> GetSubMessages(long id)
        {
                // Sub-messages and the parent message are looked up by message ID alone.
                return Velvotra.Common.ServerProxyCommon.Instance.MailGetSubMessages(id);
        }

        public Message GetParentMessage(long id)
        {
                return Velvotra.Common.ServerProxyCommon.Instance.MailGetParentMessage(id);
        }

        /// <summary>
        /// These properties report the state left by the last Connect, Disconnect, LogIn or LogOut;
        /// UserName, UserOrganization and UserRole stay null until a successful LogIn.
        /// </summary>
        public bool Connected     { get { return _connected; }   }
        public bool LoggedIn      { get { return _loggedIn; }   }	
        public string UserLogin   { get { return _login; }   }
        public string UserName    { get { return _userName; }  }
        public string UserOrganization { get { return _userOrganization; }}
        public string UserRole    { get { return _userRole; } }
    }
}

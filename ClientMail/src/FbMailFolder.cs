/*
 * Keeps a user's mail folder tree and message index in an embedded Firebird database, while the
 * message content itself is written to and read from a MailFolderStorage by offset and length. The
 * public constructor builds the connection to the user's database file. On first run it creates
 * that file with its generators, tables, procedure and standard folders, and then it opens the
 * connection. Child folders and looked-up folders are built with the internal constructor and
 * share that one connection and storage object. Trash has no Folders row: it is made in memory,
 * and messages show up in it through the deleted column rather than through folderId. Enumerating
 * a folder loads all of its rows into a list first and then hands that list to a private
 * enumerator.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using Velvotra.MailCore;
using Utils=Velvotra.Common.Utils;

namespace Velvotra.ClientMail
{
    public class FbMailFolder : IMailFolder
    {
        /// <summary>
        /// Walks a list that GetEnumerator has fully built, and whose readers it has disposed,
        /// before enumeration starts, so no database reader stays open while callers iterate.
        /// </summary>
        private class MessagesEnumerator : IEnumerator
        {
            private ArrayList _messages;
            /// <summary>
            /// Starts at -1 so that the first MoveNext lands on index 0; reading Current before
            /// that indexes -1 and the ArrayList throws.
            /// </summary>
            private int _current = -1;

            public MessagesEnumerator(ArrayList messages)
            {
                _messages = messages;
            }

            #region IEnumerator Members

            public void Reset()
            {
                _current = -1;
            }

            public object Current
            {
                get { return _messages[_current]; }
            }

            public bool MoveNext()
            {
                // With 3 messages, MoveNext returns true three times, for indices 0, 1 and 2, and
                // then returns false without advancing. With an empty list, Count - 1 is -1, so
                // the first call already returns false.
                if (_current < _messages.Count - 1)
                {
                    _current++;
                    return true;
                }
                else
                {
                    return false;
                }
            }

            #endregion
        }

        private string _id;
        private string _name;
        private string _userId;
        private string _connectionString;
        /// <summary>
        /// This is the same connection object that every folder built by Children, GetFolder,
        /// Parent and GetTrashFolder receives, so they all share its open or closed state.
        /// </summary>
        private FbConnection _connection;
        /// <summary>
        /// Cached parent. It is null for the root, and also for folders returned by _getFolder,
        /// until the Parent getter fills it lazily from the Folders table.
        /// </summary>
        private FbMailFolder _parent;
        private MailFolderStorage _storage;

        /// <summary>
        /// Builds the root folder for one user. Create must run before Open: Create closes the
        /// connection once the schema is built, so Open has to reopen it, and it also covers the
        /// case where the database file already existed.
        /// </summary>
        public FbMailFolder(string userId)
        {
            _id = MailSystemFolders.Root;
            _name = "Почта";
            _userId = userId;
            // The path is relative to the process's current directory, with userId inserted as
            // given. The server type is set to Embedded, so the database is opened in-process
            // rather than through a server.
            string database = string.Format(@".\mail\{0}\mail.fdb", _userId);
            FbConnectionStringBuilder csb = new FbConnectionStringBuilder();
            csb.UserID = "SYSDBA";
            csb.Password = "masterkey";
            csb.Database = database;
            csb.ServerType = FbServerType.Embedded;
            _connectionString = csb.ConnectionString;
            _connection = new FbConnection(_connectionString);
            _storage = new MailFolderStorage(userId);

            Create();
            Open();
        }

        /// <summary>
        /// Wraps an existing connection and storage without touching the database. In instances
        /// built here, _userId and _connectionString stay null.
        /// </summary>
        internal FbMailFolder(string id, string name, FbMailFolder parent, FbConnection connection,
                          MailFolderStorage storage)
        {
            _id = id;
            _name = name;
            _parent = parent;
            _connection = connection;
            _storage = storage;
        }

        #region IMailFolder Members

        public string Id
        {
            get { return _id; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public IMailFolder Parent
        {
            get
            {
                // Resolved only on first access; after a successful lookup the result is cached in
                // _parent and reused.
                if (_parent == null)
                {
                    // Trash has no row to look up, so a fresh root object with an empty name is
                    // returned. It is not cached, so each call builds a new one.
                    if (_id == MailSystemFolders.Trash)
                    {
                        // Мусорка является фейковой
                        return new FbMailFolder(MailSystemFolders.Root, string.Empty, null, _connection, _storage);
                    }

                    string parentId = null;

                    using (FbCommand cmd = _connection.CreateCommand())
                    {
                        cmd.CommandText = "SELECT Parent FROM Folders WHERE Id = @id";
                        cmd.Parameters.Add("@id", FbDbType.VarChar, 36);
                        cmd.Parameters["@id"].Value = _id;

                        using (FbDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                parentId = reader.GetString(0);
                            }
                        }
                    }

                    // No row matched this folder's id. The shown code never inserts a Folders row
                    // for the root, so asking the root for its Parent ends here.
                    if (parentId == null)
                    {
                        throw new Exception("folder does not exist");
                    }

                    // _getFolder needs a Folders row for the parent id. If that row is missing, it
                    // returns null and the check below throws.
                    _parent = _getFolder(parentId);

                    if (_parent == null)
                    {
                        throw new Exception("parent folder does not exist");
                    }

                }

                return _parent;
            }
        }

        public IMailFolder[] Children
        {
            get
            {
                // Each child is built with this as its parent, so reading Parent on a child does
                // not query the database again.
                ArrayList children = new ArrayList();

                using (FbCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT id, name FROM Folders WHERE Parent = @id";
                    cmd.Parameters.Add("@id", FbDbType.VarChar, 36);
                    cmd.Parameters["@id"].Value = _id;

                    using (FbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string id = reader.GetString(0);
                            string name = reader.GetString(1);
                            children.Add(new FbMailFolder(id, name, this, _connection, _storage));
                        }
                    }
                }

                // Trash has no row with Parent equal to the root id, so it is appended after the
                // database rows, making it the last entry of the root's children.
                if (_id == MailSystemFolders.Root)
                {
                    // Добавляем фейковую мусорку
                    children.Add(GetTrashFolder());
                }

                // Calling ToArray with the element type produces a real IMailFolder array, which
                // is what makes the cast valid.
                return (IMailFolder[])children.ToArray(typeof(IMailFolder));
            }
        }

        /// <summary>
        /// The new row takes this folder's id as its parent. Because id is the primary key, a
        /// duplicate id makes ExecuteNonQuery throw, and the transaction is then disposed without
        /// ever reaching Commit.
        /// </summary>
        public void AddChild(string id, string name)
        {
            using (FbTransaction transaction = _connection.BeginTransaction())
            {
                using (FbCommand cmd = _connection.CreateCommand())
                {
                    cmd.Transaction = transaction;
                    cmd.CommandText = "INSERT INTO Folders (id, name, parent) VALUES(@id, @name, @parent)";

                    cmd.Parameters.Add(new FbParameter("@id", FbDbType.VarChar, 36));
                    cmd.Parameters.Add(new FbParameter("@name", FbDbType.VarChar, 128));
                    cmd.Parameters.Add(new FbParameter("@parent", FbDbType.VarChar, 36));
                    cmd.Parameters["@id"].Value = id;
                    cmd.Parameters["@name"].Value = name;
                    cmd.Parameters["@parent"].Value = this.Id;

                    cmd.ExecuteNonQuery();

                    transaction.Commit();
                }
            }
        }

        public bool DeleteFolder(string id)
        {
            // The six system folder ids are refused before any database work is done.
            if (id == MailSystemFolders.Root ||
                id == MailSystemFolders.Sent ||
                id == MailSystemFolders.Trash ||
                id == MailSystemFolders.Inbox ||
                id == MailSystemFolders.Drafts ||
                id == MailSystemFolders.Outbox)
            {
                return false;
            }

            // The method returns true once the statement has run, even if no row matched. Messages
            // reference Folders through FK_FoldersMessages, so deleting a folder that still holds
            // messages makes the statement throw before Commit.
            using (FbTransaction transaction = _connection.BeginTransaction())
            {
                using (FbCommand cmd = _connection.CreateCommand())
                {
                    cmd.Transaction = transaction;
                    // Besides the id match, the SQL also skips any row whose parent column holds
                    // the literal string 'Root'.
                    cmd.CommandText = "DELETE FROM Folders\r\nWHERE id = @id AND parent <> 'Root';";

                    cmd.Parameters.Add(new FbParameter("@id", FbDbType.VarChar, 36));
                    cmd.Parameters["@id"].Value = id;

                    cmd.ExecuteNonQuery();

                    transaction.Commit();
                }
            }

            return true;
        }

        /// <summary>
        /// Trash is routed to the in-memory folder; any other id is looked up in the database and
        /// yields null when it has no row.
        /// </summary>
        public IMailFolder GetFolder(string id)
        {
            if (id == MailSystemFolders.Trash)
            {
                return GetTrashFolder();
            }
            else
            {
                return _getFolder(id);
            }
        }

        /// <summary>
        /// Returns a folder whose parent is null, or null when the id has no Folders row.
        /// GetFolder, Parent, MessageToTrash and MoveMessage all rely on that null to detect a
        /// missing folder.
        /// </summary>
        private FbMailFolder _getFolder(string id)
        {
            // Проверяем существование и получаем имя
            using (FbCommand command = _connection.CreateCommand())
            {
                command.CommandText = "SELECT name FROM Folders WHERE Id = @id";
                command.Parameters.Add("@id", FbDbType.VarChar, 36);
                command.Parameters["@id"].Value = id;

                using (FbDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        string name = reader.GetString(0);

                        // Кеширования ссылки на предка в этом случае не происходит
                        // Тоже нормально, т.к. используется только для перемеще-
                        // ения сообщений, когда предок никак не затрагивается
                        return new FbMailFolder(id, name, null, _connection, _storage);
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a path from folder ids, not names, with the root left out. For example, for
        /// folder B under A under the root, the path starts as "B". The first query returns A, so
        /// the path becomes "A\B" (with the platform's separator). The second query returns the
        /// root id, which ends the loop. Any id in the chain that has no row makes the method
        /// throw.
        /// </summary>
        public string GetFullPath()
        {
            if (_id == MailSystemFolders.Root)
            {
                return string.Empty;
            }

            StringBuilder path = new StringBuilder(_id);
            string parentId = _id;

            // A single command is reused for the whole walk; only the @id value changes on each
            // step up the tree.
            using (FbCommand getParentIdCommand = _connection.CreateCommand())
            {
                getParentIdCommand.CommandText = "SELECT parent FROM Folders WHERE Id = @id";
                getParentIdCommand.Parameters.Add("@id", FbDbType.VarChar, 36);

                while (parentId != MailSystemFolders.Root)
                {
                    getParentIdCommand.Parameters["@id"].Value = parentId;

                    using (FbDataReader reader = getParentIdCommand.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            parentId = reader.GetString(0);
                        }
                        else
                        {
                            throw new Exception(string.Format("mail folder '{0}' not found", parentId));
                        }
                    }

                    // The root is not a path component, so its id is never prepended.
                    if (parentId != MailSystemFolders.Root)
                    {
                        path.Insert(0, Path.DirectorySeparatorChar);
                        path.Insert(0, parentId);
                    }
                }
            }

            return path.ToString();
        }

        /// <summary>
        /// Only when called on the root does the Trash object get a cached parent; otherwise its
        /// Parent getter builds a root on demand.
        /// </summary>
        private FbMailFolder GetTrashFolder()
        {
            if (_id == MailSystemFolders.Root)
            {
                return new FbMailFolder(MailSystemFolders.Trash, "Удаленные", this, _connection, _storage);
            }
            else
            {
                return new FbMailFolder(MailSystemFolders.Trash, "Удаленные", null, _connection, _storage);
            }
        }

        /// <summary>
        /// true is stored as 1 and false as 0. The update runs without an explicit transaction, and
        /// it matches on the message's integer id.
        /// </summary>
        public void SetNotReadFlag(ShortMessage message, bool value)
        {
            using (FbCommand command = _connection.CreateCommand())
            {
                command.CommandText = "UPDATE Messages SET isNotRead = @notRead WHERE id = @id;";

                command.Parameters.Add("@notRead", FbDbType.Integer);
                command.Parameters["@notRead"].Value = value ? 1 : 0;

                command.Parameters.Add("@id", FbDbType.Integer);
                command.Parameters["@id"].Value = message.Id;

                command.ExecuteNonQuery();
            }
        }

        public bool CheckMessageExists(string headerMessageID)
        {
            // Messages carries UK_MessageId, so inserting a Message-ID that is already present
            // fails. This check lets a caller find that out before calling MessageToFolder.
            using (FbCommand checkCommand = _connection.CreateCommand())
            {
                checkCommand.CommandText = "SELECT COUNT(*) FROM Messages WHERE messageId = @messageId;";
                checkCommand.Parameters.Add(new FbParameter("@messageId", FbDbType.Char, 512));
                checkCommand.Parameters["@messageId"].Value = headerMessageID;
                // COUNT(*) is converted to int, whatever integer type the provider returns for
                // the count.
                int count = Convert.ToInt32(checkCommand.ExecuteScalar());

                return count > 0;
            }
        }

        /// <summary>
        /// The content lives in storage, not in the database, so the folder is resolved first. If
        /// it has no row, null is returned; otherwise the content is read back using the offset and
        /// length recorded in the message's row.
        /// </summary>
        public MailMessage GetFullMessage(ShortMessage message)
        {
            IMailFolder folder = GetFolder(message.Folder);

            if (folder == null)
            {
                return null;
            }

            return _storage.GetMessage(message.Offset, message.Length, folder);
        }

        public void MessageToFolder(MailMessage message, IMailFolder folder, bool newMessage)
        {
            long offset = 0;
            long length = 0;

            // Storage is written first because the offset and length it returns are columns of the
            // row inserted below.
            _storage.WriteMessage(message, folder, ref offset, ref length);

            using (FbTransaction transaction = _connection.BeginTransaction())
            {
                using (FbCommand command = _connection.CreateCommand())
                {
                    string body = string.Empty;
                    // When the message carries no Date, the current local time is used.
                    DateTime sentDate = DateTime.Now;

                    // The body is normalized and then cut to fit the varchar(8000) column; a
                    // 10000-character body keeps its first 8000 characters.
                    if (message.Body != string.Empty)
                    {
                        body = Velvotra.MailCore.Utils.NormalizeEOL(message.Body);
                        body = body.Substring(0, Math.Min(body.Length, 8000));
                    }

                    if (message.Date != null)
                    {
                        sentDate = Utils.ParseDateTime(message.Date.Value);
                    }

                    command.Transaction = transaction;
                    command.CommandText = "GEN_MESSAGE_ID";
                    command.CommandType = CommandType.StoredProcedure;
                    // The stored procedure advances gen_message_id by one and returns the new
                    // value. Because generators start at 0, the first message gets id 1.
                    int messageId = (int) command.ExecuteScalar();
                    string headerMessageID;

                    if (message.Headers.Contains("Message-ID"))
                    {
                        headerMessageID = ((Header)message.Headers["Message-ID"]).Value;
                    }
                    else
                    {
                        // Used when there is no Message-ID header; for example, message 42 gets
                        // "42@localhost". This keeps the unique messageId column filled with a
                        // value derived from the generated id.
                        headerMessageID = string.Format("{0}@localhost", messageId);
                    }

                    command.CommandText =
                        @"INSERT INTO Messages (id, messageId, fromHeader, toHeader, subject, sentDate, body, folderId, isNotRead, hasSignature, offset, len)
VALUES (@id, @messageId, @from, @to, @subj, @sentDate, @body, @folder, @isNotRead, @hasSignature, @offset, @len);";
                    // The same command object was just run as a stored procedure, so its
                    // CommandType has to go back to Text before the INSERT.
                    command.CommandType = CommandType.Text;

                    command.Parameters.Add(new FbParameter("@id", FbDbType.Integer));
                    command.Parameters.Add(new FbParameter("@messageId", FbDbType.Char, 512));
                    command.Parameters.Add(new FbParameter("@from", FbDbType.VarChar, 1024));
                    command.Parameters.Add(new FbParameter("@to", FbDbType.VarChar, 1024));
                    command.Parameters.Add(new FbParameter("@subj", FbDbType.VarChar, 1024));
                    command.Parameters.Add(new FbParameter("@sentDate", FbDbType.TimeStamp));
                    command.Parameters.Add(new FbParameter("@body", FbDbType.VarChar, 8000));
                    command.Parameters.Add(new FbParameter("@folder", FbDbType.VarChar, 36));
                    command.Parameters.Add(new FbParameter("@isNotRead", FbDbType.Integer));
                    command.Parameters.Add(new FbParameter("@hasSignature", FbDbType.Char, 1));
                    command.Parameters.Add(new FbParameter("@offset", FbDbType.Numeric, 18));
                    command.Parameters.Add(new FbParameter("@len", FbDbType.Numeric, 18));

                    command.Parameters["@id"].Value = messageId;
                    command.Parameters["@messageId"].Value = headerMessageID;
                    command.Parameters["@from"].Value = message.From.Value;
                    command.Parameters["@to"].Value = message.To.Value;
                    command.Parameters["@subj"].Value = message.Subject.Value;
                    command.Parameters["@sentDate"].Value = sentDate;
                    command.Parameters["@body"].Value = body;
                    command.Parameters["@folder"].Value = folder.Id;
                    command.Parameters["@isNotRead"].Value = newMessage;
                    command.Parameters["@hasSignature"].Value = message.IsSigned;
                    command.Parameters["@offset"].Value = offset;
                    command.Parameters["@len"].Value = length;

                    command.ExecuteNonQuery();

                    command.CommandText =
                        @"INSERT INTO Attaches (id, name, len, messageId)
VALUES(GEN_ID(gen_attach_id, 1), @name, @len, @messageId);";

                    // The attachment insert needs a different parameter set, so the old parameters
                    // are cleared. The statement is then prepared once and executed once per
                    // attachment, with each row's id taken from gen_attach_id.
                    command.Parameters.Clear();
                    command.Parameters.Add(new FbParameter("@name", FbDbType.VarChar, 1024));
                    command.Parameters.Add(new FbParameter("@len", FbDbType.Numeric, 18));
                    command.Parameters.Add(new FbParameter("@messageId", FbDbType.Integer));
                    command.Prepare();

                    // With no attachments this loop does nothing, and the message row is still
                    // committed.
                    foreach (Attachment a in message.Attachments)
                    {
                        command.Parameters["@name"].Value = a.Name;
                        command.Parameters["@len"].Value = a.Content.Length;
                        command.Parameters["@messageId"].Value = messageId;
                        command.ExecuteNonQuery();
                    }

                    // This one commit covers both the message row and all of its attachment rows.
                    transaction.Commit();
                }
            }
        }

        public void MessageToTrash(ShortMessage message)
        {
            // The lookup only confirms that the message's folder still has a row; if it does not,
            // the method throws before anything is updated.
            FbMailFolder folder = _getFolder(message.Folder);

            if (folder == null)
            {
                throw new Exception("mail folder not found");
            }

            // A message not yet in Trash gets deleted = 1, which makes it show up in the Trash
            // listing. A message already in Trash gets 2, which matches neither deleted = 0 nor
            // deleted = 1, so it drops out of every listing.
            int status = message.InTrash ? 2 : 1;

            using (FbTransaction transaction = _connection.BeginTransaction())
            {
                using (FbCommand command = new FbCommand())
                {
                    command.Connection = _connection;

                    command.CommandText = "UPDATE Messages SET deleted = @status WHERE id = @id;";

                    command.Parameters.Add(new FbParameter("@status", FbDbType.Integer));
                    command.Parameters.Add(new FbParameter("@id", FbDbType.Integer));

                    command.Parameters["@status"].Value = status;
                    command.Parameters["@id"].Value = message.Id;

                    command.Transaction = transaction;

                    command.ExecuteNonQuery();
                }

                transaction.Commit();
            }
        }

        /// <summary>
        /// Moving to the same folder is a no-op unless the message is in Trash. Moving to Trash
        /// marks the row as deleted, or does nothing if the message is already there. Any other
        /// move copies the content to the target folder and rewrites the row. For example, a
        /// message from Inbox with InTrash set, moved back to Inbox, skips the first check, is
        /// copied, and gets deleted reset to 0, which restores it.
        /// </summary>
        public void MoveMessage(ShortMessage message, IMailFolder folder)
        {
            FbMailFolder oldFolder = _getFolder(message.Folder);

            if (oldFolder == null)
            {
                throw new Exception("message folder not found");
            }

            if (oldFolder.Id == folder.Id && !message.InTrash)
            {
                return;
            }

            if (folder.Id == MailSystemFolders.Trash)
            {
                if (message.InTrash)
                {
                    return;
                }
                else
                {
                    this.MessageToTrash(message);
                    return;
                }
            }

            long offset = 0;
            long length = 0;

            // The storage copy runs first because the row update needs the new offset and length
            // that it returns.
            _storage.CopyMessage(oldFolder, message.Offset, message.Length, folder, ref offset, ref length);

            using (FbTransaction transaction = _connection.BeginTransaction())
            {
                using (FbCommand command = _connection.CreateCommand())
                {
                    command.CommandText =
                        @"UPDATE Messages
SET folderId = @folder,
    offset = @offset,
    len = @len,
    deleted = 0
WHERE id = @id;";

                    command.Parameters.Add(new FbParameter("@folder", FbDbType.VarChar, 36));
                    command.Parameters.Add(new FbParameter("@offset", FbDbType.Numeric, 18));
                    command.Parameters.Add(new FbParameter("@len", FbDbType.Numeric, 18));
                    command.Parameters.Add(new FbParameter("@id", FbDbType.Integer));

                    command.Parameters["@folder"].Value = folder.Id;
                    command.Parameters["@offset"].Value = offset;
                    command.Parameters["@len"].Value = length;
                    command.Parameters["@id"].Value = message.Id;
                    command.Transaction = transaction;

                    command.ExecuteNonQuery();
                }

                transaction.Commit();
            }
        }

        #endregion

        /// <summary>
        /// Runs only when the database file is missing. It creates the directory and the database,
        /// builds the generators, tables and procedure in one transaction, and commits that before
        /// AddChild inserts into Folders. The four standard folders get this.Id, the root id, as
        /// their parent, and the connection is closed at the end.
        /// </summary>
        private void Create()
        {
            // Database returns the file path taken from the connection string. Since that path is
            // relative, GetFullPath resolves it against the current directory.
            if (!File.Exists(_connection.Database))
            {
                string path = Path.GetDirectoryName(_connection.Database);
                string full = Path.GetFullPath(path);

                if (!Directory.Exists(full))
                {
                    Directory.CreateDirectory(full);
                }

                FbConnection.CreateDatabase(_connectionString);

                Open();

                using (FbTransaction transaction = _connection.BeginTransaction())
                {
                    using (FbCommand command = _connection.CreateCommand())
                    {
                        command.Transaction = transaction;
                        command.CommandText = "CREATE GENERATOR gen_message_id;";
                        command.ExecuteNonQuery();

                        // Setting the generator to 0 means the first GEN_ID(..., 1) call returns
                        // 1.
                        command.CommandText = "SET GENERATOR gen_message_id TO 0;";
                        command.ExecuteNonQuery();

                        command.CommandText = "CREATE GENERATOR gen_attach_id;";
                        command.ExecuteNonQuery();

                        command.CommandText = "SET GENERATOR gen_attach_id TO 0;";
                        command.ExecuteNonQuery();

                        command.CommandText =
                            @"CREATE TABLE Folders
(id varchar(36) NOT NULL,
name varchar(128) NOT NULL,
parent varchar(36),
PRIMARY KEY (id));";
                        command.ExecuteNonQuery();

                        // deleted defaults to 0, which makes a row visible in its folder, and
                        // isNotRead defaults to 1. The unique constraint on messageId rejects a
                        // second message with the same header id.
                        command.CommandText =
                            @"CREATE TABLE Messages
(id int NOT NULL,
messageId char(512) NOT NULL,
fromHeader varchar(1024) NOT NULL,
toHeader varchar(1024) NOT NULL,
subject varchar(1024) NOT NULL,
sentDate timestamp NOT NULL,
body varchar(8000) NOT NULL,
folderId varchar(36) NOT NULL,
deleted int DEFAULT 0,
isNotRead int DEFAULT 1,
hasSignature int NOT NULL,
offset NUMERIC(18) NOT NULL,
len NUMERIC(18) NOT NULL,
PRIMARY KEY (id),
CONSTRAINT FK_FoldersMessages FOREIGN KEY (folderId) REFERENCES Folders(id),
CONSTRAINT UK_MessageId UNIQUE(messageId));";
                        command.ExecuteNonQuery();

                        command.CommandText = 
                            @"CREATE TABLE Attaches
(id int NOT NULL,
name varchar(1024) NOT NULL,
len NUMERIC(18) NOT NULL,
messageId int NOT NULL,
PRIMARY KEY (id),
CONSTRAINT FK_MessagesAttaches FOREIGN KEY (messageId) REFERENCES Messages(id));";
                        command.ExecuteNonQuery();

                        command.CommandText =
                            @"CREATE OR ALTER PROCEDURE GEN_MESSAGE_ID
RETURNS (NEW_ID INTEGER)
AS
BEGIN
    NEW_ID = GEN_ID(gen_message_id, 1);
END";
                        command.ExecuteNonQuery();

                        transaction.Commit();
                    }
                }

                AddChild(MailSystemFolders.Inbox, "Входящие");
                AddChild(MailSystemFolders.Outbox, "Исходящие");
                AddChild(MailSystemFolders.Sent, "Отправленные");
                AddChild(MailSystemFolders.Drafts, "Черновики");

                Close();
            }
        }

        /// <summary>
        /// Opens the connection only when it is not already open. Any FbException raised while
        /// opening is replaced by an ApplicationException carrying a user-facing message, and the
        /// original exception is not attached.
        /// </summary>
        private void Open()
        {
            try
            {
                if (_connection.State != ConnectionState.Open)
                {
                    _connection.Open();
                }
            }
            catch (FbException)
            {
                throw new ApplicationException("Ошибка инициализации почтовой системы клиента. Возможно, программа уже запущена от данного пользователя. Закройте другие экземпляры программы и попробуйте снова.");
            }
        }

        private void Close()
        {
            if (_connection.State != ConnectionState.Closed)
            {
                _connection.Close();
            }
        }

        #region IEnumerable Members

        /// <summary>
        /// Outside Trash, this lists rows with deleted = 0 whose folderId matches this folder, then
        /// loads each message's attachment names with one prepared query per message. For Trash, it
        /// lists rows with deleted = 1 from every folder, marks them as in Trash, and runs no
        /// attachment query.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            ArrayList list = new ArrayList();

            if (_id != MailSystemFolders.Trash)
            {
                using (FbCommand command = new FbCommand())
                {
                    command.Connection = _connection;

                    command.CommandText =
                        @"SELECT id, toHeader, fromHeader, subject, sentDate, body, folderId, isNotRead, hasSignature, offset, len
FROM Messages
WHERE deleted = 0 AND folderId = @folder;";

                    command.Parameters.Add(new FbParameter("@folder", FbDbType.VarChar, 36));
                    command.Parameters["@folder"].Value = _id;

                    using (FbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            list.Add(new ShortMessage(
                                reader.GetInt32(0),
                                reader.GetString(1),
                                reader.GetString(2),
                                reader.GetString(3),
                                reader.GetDateTime(4),
                                reader.GetString(5),
                                reader.GetString(6),
                                false,
                                reader.GetBoolean(7),
                                reader.GetBoolean(8),
                                reader.GetInt64(9),
                                reader.GetInt64(10)));
                        }
                    }

                    // The first reader has been disposed by this point, which the command needs
                    // before it can be re-executed with new text and parameters.
                    command.CommandText = "SELECT name FROM Attaches WHERE messageId = @messageId;";
                    command.Parameters.Clear();
                    command.Parameters.Add(new FbParameter("@messageId", FbDbType.Integer));
                    command.Prepare();

                    foreach (ShortMessage msg in list)
                    {
                        command.Parameters["@messageId"].Value = msg.Id;

                        using (FbDataReader attReader = command.ExecuteReader())
                        {
                            while (attReader.Read())
                            {
                                msg.Attachments.Add(attReader.GetString(0));
                            }
                        }
                    }
                }
            }
            else
            {
                using (FbCommand command = new FbCommand())
                {
                    command.Connection = _connection;

                    command.CommandText = 
                        @"SELECT id, toHeader, fromHeader, subject, sentDate, body, folderId, isNotRead, hasSignature, offset, len
FROM Messages
WHERE deleted = 1";

                    using (FbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            list.Add(new ShortMessage(
                                reader.GetInt32(0),
                                reader.GetString(1),
                                reader.GetString(2),
                                reader.GetString(3),
                                reader.GetDateTime(4),
                                reader.GetString(5),
                                reader.GetString(6),
                                true,
                                reader.GetBoolean(7),
                                reader.GetBoolean(8),
                                reader.GetInt64(9),
                                reader.GetInt64(10)));
                        }
                    }
                }
            }

            return new MessagesEnumerator(list);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The connection is shared with every folder object built from this one, so closing it
        /// here closes it for them too. Nulling the field makes a second Dispose do nothing.
        /// </summary>
        public void Dispose()
        {
            if (_connection != null)
            {
                Close();
                _connection = null;
            }
        }

        #endregion
    }
}

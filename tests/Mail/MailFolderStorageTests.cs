/*
 * Checks MailFolderStorage for one user. Two messages are written into one folder and the first is
 * copied into another folder. Each is read back by the offset and length that the write or copy
 * handed out through ref parameters. The storage resolves its paths against the current directory,
 * so the test moves into a fresh temporary directory and afterwards restores the old one and
 * deletes the new one. Folder is a minimal IMailFolder whose only real answer is its path.
 */
using System;
using System.Collections;
using System.IO;
using Velvotra.ClientMail;
using Velvotra.MailCore;
using Xunit;

namespace Velvotra.Tests.Mail
{
    // The storage path is relative to the current directory, which the test changes: run it alone.
    [CollectionDefinition("CurrentDirectory", DisableParallelization = true)]
    public class CurrentDirectoryCollection { }

    [Collection("CurrentDirectory")]
    public class MailFolderStorageTests
    {
        /// <summary>
        /// Only the path-based members are implemented; the rest throw NotSupportedException, so
        /// any call to one of them during the test fails it.
        /// </summary>
        private class Folder : IMailFolder
        {
            private readonly string _path;
            public Folder(string path) { _path = path; }
            public string GetFullPath() { return _path; }
            public string Id { get { return _path; } }
            public string Name { get { return _path; } }
            public IMailFolder Parent { get { return null; } }
            public IMailFolder[] Children { get { return new IMailFolder[0]; } }
            public void AddChild(string id, string name) { throw new NotSupportedException(); }
            public bool DeleteFolder(string id) { throw new NotSupportedException(); }
            public IMailFolder GetFolder(string id) { throw new NotSupportedException(); }
            public void SetNotReadFlag(ShortMessage message, bool value) { throw new NotSupportedException(); }
            public bool CheckMessageExists(string headerMessageID) { throw new NotSupportedException(); }
            public MailMessage GetFullMessage(ShortMessage message) { throw new NotSupportedException(); }
            public void MessageToFolder(MailMessage message, IMailFolder folder, bool newMessage) { throw new NotSupportedException(); }
            public void MessageToTrash(ShortMessage message) { throw new NotSupportedException(); }
            public void MoveMessage(ShortMessage message, IMailFolder folder) { throw new NotSupportedException(); }
            public IEnumerator GetEnumerator() { throw new NotSupportedException(); }
            public void Dispose() { }
        }

        /// <summary>
        /// Builds a message whose body repeats the subject and that carries one two-byte
        /// attachment, so reads can be told apart and the attachment bytes checked.
        /// </summary>
        private static MailMessage Message(string subject)
        {
            var message = new MailMessage { Body = "body " + subject };
            message.Subject = new Header(subject);
            message.Attachments.Add(new Attachment("a.bin", new byte[] { 5, 6 }));
            return message;
        }

        [Fact]
        public void KeepsMessagesOfAFolderAndCopiesThem()
        {
            string oldDirectory = Environment.CurrentDirectory;
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
            try
            {
                var storage = new MailFolderStorage("user1");
                var inbox = new Folder("Root\\Inbox");
                var sent = new Folder("Root\\Sent");
                // All six start at zero, and WriteMessage and CopyMessage fill them with where
                // each message landed.
                long offset1 = 0, length1 = 0, offset2 = 0, length2 = 0, copyOffset = 0, copyLength = 0;

                storage.WriteMessage(Message("first"), inbox, ref offset1, ref length1);
                storage.WriteMessage(Message("second"), inbox, ref offset2, ref length2);
                storage.CopyMessage(inbox, offset1, length1, sent, ref copyOffset, ref copyLength);

                // The second message must start strictly after the end of the first, so the two
                // stored regions do not overlap.
                Assert.True(offset2 > offset1 + length1);
                Assert.Equal("second", storage.GetMessage(offset2, length2, inbox).Subject.Value);
                Assert.Equal("body first", storage.GetMessage(offset1, length1, inbox).Body);
                MailMessage copy = storage.GetMessage(copyOffset, copyLength, sent);
                Assert.Equal("first", copy.Subject.Value);
                Assert.Equal(new byte[] { 5, 6 }, copy.GetAttachment("a.bin").Content);
            }
            finally
            {
                // The old directory is restored before the delete, so the temporary directory is
                // no longer the current one when it is removed.
                Environment.CurrentDirectory = oldDirectory;
                Directory.Delete(dir, true);
            }
        }
    }
}

/*
 * Checks that receiving into memory, after an earlier receive into a file on the same receiver,
 * fills FileData only and leaves the file holding what was written the first time. The receiver
 * stub reports a single part and returns whatever Part holds at the moment.
 */
using System;
using System.IO;
using Velvotra.Common.WPF.Tools.FileReceiving;
using Xunit;

namespace Velvotra.Tests.Tools
{
    /// <summary>
    /// Шаблонный метод получения файла по частям (основа ServerMethodForFileReceiving).
    /// </summary>
    public class FileReceivingTemplateTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID in the name keeps test runs from sharing a temp file; Dispose deletes the
        /// file after each test.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), "transfer-" + Guid.NewGuid() + ".bin");

        public void Dispose()
        {
            File.Delete(_file);
        }

        private class Receiver : TemplateMethodForFileReceiving
        {
            public byte[] Part;
            protected override int ReceiveCountPart() => 1;
            protected override byte[] ReceiveNextPart(int part) => Part;
        }

        [Fact]
        public void Receiving_into_memory_after_a_file_fills_the_data_and_leaves_the_file_alone()
        {
            var receiver = new Receiver { Part = new byte[] { 7, 7 } };
            Assert.True(receiver.Execute(_file, 1));
            receiver.Part = new byte[] { 8 };

            Assert.True(receiver.Execute(new byte[0], 1));
            Assert.Equal(new byte[] { 8 }, receiver.FileData);
            Assert.Equal(new byte[] { 7, 7 }, File.ReadAllBytes(_file));
        }
    }
}

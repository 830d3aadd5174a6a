/*
 * Checks the part-by-part file sender. A file sent after a byte array is split into parts no
 * larger than the part size, and a later part that is refused cancels the transfer under its id
 * and makes Execute return Guid.Empty. The Sender stub records every part, returns a fixed
 * transport id for the first part and answers later parts from NextPartAccepted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velvotra.Common.WPF.Tools.FileSending;
using Xunit;

namespace Velvotra.Tests.Tools
{
    /// <summary>
    /// Шаблонный метод отправки файла по частям (основа ServerMethodForFileSending).
    /// </summary>
    public class FileSendingTemplateTests : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), "transfer-" + Guid.NewGuid() + ".bin");

        public void Dispose()
        {
            File.Delete(_file);
        }

        private class Sender : TemplateMethodForFileSending
        {
            public readonly Guid Transport = Guid.NewGuid();
            public readonly List<byte[]> Parts = new List<byte[]>();
            public bool NextPartAccepted = true;
            public Guid? Cancelled;
            protected override Guid SendFirstPart(byte[] partCurrent) { Parts.Add(partCurrent); return Transport; }
            protected override bool SendNextPart(Guid transportId, byte[] partCurrent) { Parts.Add(partCurrent); return NextPartAccepted; }
            protected override void SendCancel(Guid transportId) { Cancelled = transportId; }
        }

        [Fact]
        public void A_file_sent_after_bytes_goes_up_itself_in_parts_no_larger_than_the_part_size()
        {
            var sender = new Sender();
            // Sending a byte array first and then clearing the recorded parts shows that nothing
            // from the earlier source reaches the file send.
            sender.Execute(new byte[] { 9, 9, 9 }, 1000, 1);
            sender.Parts.Clear();
            File.WriteAllBytes(_file, Enumerable.Repeat((byte)1, 1500).ToArray());

            Assert.Equal(sender.Transport, sender.Execute(_file, 1000, 1));
            // 1500 bytes with a part size of 1000 give a first part of 1000 bytes and a last part
            // of 500, all of them ones.
            Assert.Equal(new[] { 1000, 500 }, sender.Parts.Select(p => p.Length));
            Assert.All(sender.Parts, p => Assert.All(p, b => Assert.Equal(1, b)));
        }

        [Fact]
        public void A_later_part_that_keeps_failing_cancels_the_transfer_and_fails_the_send()
        {
            var sender = new Sender { NextPartAccepted = false };

            // Since SendNextPart always returns false, the send fails with Guid.Empty, and
            // SendCancel receives the id that was returned for the first part.
            Assert.Equal(Guid.Empty, sender.Execute(new byte[2500], 1000, 2));
            Assert.Equal(sender.Transport, sender.Cancelled);
        }
    }
}

/*
 * Checks MailMessage parsing and MailCryptoProvider's sign removal on text that MailMessage itself
 * writes. SignedMessage builds a message with a Cyrillic subject, a two-line body and two
 * attachments. It then adds two signers, each with a message signature, a signature on every
 * attachment, and a certificate carrying a sign-date header. Feeding the output of ToString back
 * into the constructor is the round trip under test. Further tests cover folded headers, bodies
 * without encoding details, and text with no blank line after the header.
 */
using System;
using System.Linq;
using Velvotra.MailCore;
using Xunit;

namespace Velvotra.Tests.Mail
{
    // MailCryptoProvider.SignMessage needs a CryptoPro container (native CSP), and the wire format takes
    // 64-byte GOST signatures keyed by 20-char serials; the signatures are laid out here as SignMessage lays them.
    public class MailMessageTests
    {
        private const string Signer1 = "0123456789ABCDEF0001";
        private const string Signer2 = "0123456789ABCDEF0002";

        private static MailMessage SignedMessage()
        {
            var message = new MailMessage();
            message.From = new Header("Иван Петров <ivan@127.0.0.1>");
            message.To = new Header("Ann <ann@127.0.0.1>");
            message.Subject = new Header("Тема; с точкой");
            message.Body = "Строка 1\r\nСтрока 2";
            message.Attachments.Add(new Attachment("отчет.txt", new byte[] { 1, 2, 3 }));
            message.Attachments.Add(new Attachment("b.bin", Enumerable.Range(0, 300).Select(i => (byte)i).ToArray()));
            foreach (string signer in new[] { Signer1, Signer2 })
            {
                // Each signature is 64 copies of the signer's last character, so Signer2 gives
                // bytes of '2' and a read can tell whose signature it got.
                message.SetSignature(signer, Enumerable.Repeat((byte)signer[19], 64).ToArray());
                foreach (Attachment a in message.Attachments)
                    a.SetSignature(signer, Enumerable.Repeat((byte)a.Content.Length, 64).ToArray());
                message.SetCertificate(signer, new byte[] { 9, 8, 7 }).Headers.Add("X-SignDate", new Header("Wed, 03 Aug 2005 20:43:03 GMT"));
            }
            return message;
        }

        [Fact]
        public void SignedMessageWithAttachmentsIsReadBack()
        {
            var read = new MailMessage(SignedMessage().ToString());

            Assert.Equal("Строка 1\r\nСтрока 2", read.Body);
            Assert.Equal("Тема; с точкой", read.Subject.Value);
            Assert.Equal("Иван Петров <ivan@127.0.0.1>", read.From.Value);
            Assert.Equal(new byte[] { 1, 2, 3 }, read.GetAttachment("отчет.txt").Content);
            Assert.Equal(300, read.GetAttachment("b.bin").Content.Length);
            Assert.Equal((byte)'2', read.GetSignature(Signer2)[0]);
            Assert.Equal(2, read.GetAttachment("b.bin").Signatures.Count);
            Assert.Equal("Wed, 03 Aug 2005 20:43:03 GMT", ((Header)read.GetCertificate(Signer1).Headers["X-SignDate"]).Value);
        }

        [Fact]
        public void DeleteSignRemovesOnlyThatSigner()
        {
            var read = new MailMessage(SignedMessage().ToString());

            // DeleteSign is expected to drop Signer1 from the message signatures, from its
            // certificate and from every attachment, leaving Signer2 everywhere.
            MailCryptoProvider.DeleteSign(read, Signer1);

            Assert.Equal(new[] { Signer2 }, read.Signatures.Keys.Cast<string>());
            Assert.Null(read.GetCertificate(Signer1));
            Assert.All(read.Attachments.Cast<Attachment>(), a => Assert.Equal(new[] { Signer2 }, a.Signatures.Keys.Cast<string>()));
            MailCryptoProvider.ClearSigns(read);
            // After ClearSigns, the rewritten text, read back again, must carry no signature at
            // all.
            Assert.False(new MailMessage(read.ToString()).IsSigned);
        }

        [Fact]
        public void FoldedHeaderIsJoinedAndPlainBodyKept()
        {
            // The tab-started second line continues Subject and is joined with a single space, and
            // the charset option loses its quotes.
            var read = new MailMessage("Subject: first\r\n\tsecond\r\nContent-Type: text/plain; charset=\"x\"\r\n\r\nplain body");

            Assert.Equal("first second", read.Subject.Value);
            Assert.Equal("x", read.ContentType.Options["charset"]);
            Assert.Equal("plain body", read.Body);
        }

        // A message without Content-Type is one plain part; a first part without transfer encoding
        // or charset keeps its text as the body.
        [Theory]
        [InlineData("Subject: x\r\n\r\nplain body")]
        [InlineData("Content-Type: multipart/mixed; boundary=\"b\"\r\n\r\n--b\r\nContent-Type: text/plain\r\n\r\nplain body\r\n--b--")]
        public void BodyIsReadWithoutEncodingDetails(string text)
        {
            Assert.Equal("plain body", new MailMessage(text).Body);
        }

        [Fact]
        public void TextWithoutHeaderIsRejected()
        {
            // Without a blank line the header never ends, and the constructor is expected to throw
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => new MailMessage("Subject: x\r\nno blank line"));
        }
    }
}

/*
 * A signing-operation subclass whose cancellation check calls the optional delegate given to its
 * constructor and reports false when none was given. Its HasSatisfy asks the server whether the
 * certificate's NotBefore to NotAfter validity period passes the time check.
 */
namespace Velvotra.Common.WPF.AttachedDocuments.DataModel
{
    using System;
    using Velvotra.Common.WPF.Tools.FileSign;

    internal class ServerMethodForSigningAFile : TemplateMethodForSigningAFile
    {
        private Func<bool> isCancellationEx;

        public ServerMethodForSigningAFile()
            : base()
        {
        }

        public ServerMethodForSigningAFile(Func<bool> isCancellation)
            : this()
        {
            this.isCancellationEx = isCancellation;
        }

        public override bool IsCancellation
        {
            get { return this.isCancellationEx != null ? this.isCancellationEx() : false; }
        }

        protected override bool HasSatisfy()
        {
            return ServerProxyCommon.Instance.SatisfyCertificateTimeAction(this.Certificate.NotBefore, this.Certificate.NotAfter);
        }
    }
}

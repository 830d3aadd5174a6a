// Stands in for ServerProxyCommon.SatisfyCertificateTimeAction, which TransportClient (023) does not have yet;
// once ServerProxyCommon has it, its own method is called and this file goes.
using System;
using Velvotra.Common;

namespace Velvotra.Mail
{
    internal static class ServerProxyCommonExtensions
    {
        /// <summary>
        /// Время сервера входит в срок действия сертификата; без времени сервера - нет
        /// </summary>
        public static bool SatisfyCertificateTimeAction(this ServerProxyCommon proxy, DateTime notBefore, DateTime notAfter)
        {
            long ticks = proxy.GetServerDateTime();
            if (ticks < 0)
                return false;
            DateTime now = new DateTime(ticks);
            return now >= notBefore && now <= notAfter;
        }
    }
}

/*
 * Builds the signature caption for a commission protocol. value[0] is the list of protocol
 * signatures and value[1] the user whose work group is looked up; the result is formatted text, or
 * null when that work group has no signature.
 */
using Velvotra.Messages.Entities.CompetitionCommission;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Velvotra.Client.Common.WPF
{
    /// <summary>
    /// Информация о подписи протокола
    /// </summary>
    public class ComissionProtokolSignInfoConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var protocolSigned = value[0] as List<CompComProtokolSigned>;
            var user = value[1] as CompComUser;
            // The null check on user sits inside the lambda, so a null user makes Any false and
            // the method returns null; First then runs only with a non-null user and a known
            // match.
            if (protocolSigned != null && protocolSigned.Any(x => user != null && x.WorkGroupId == user.WorkGroupId))
            {
                var item = protocolSigned.First(x => x.WorkGroupId == user.WorkGroupId);
                return string.Format("Подписано {0} сертификатом номер {1}, выданным {2} и действующим с {3} по {4}", item.DateSigned, item.CertificateId, item.CertificateUserName, item.CertificateDateBegin, item.CertificateDateEnd);
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

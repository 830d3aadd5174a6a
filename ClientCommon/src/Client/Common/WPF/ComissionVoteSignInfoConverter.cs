/*
 * Produces one piece of text about a work group's vote on a cover. value[0] is the cover, value[1]
 * the user, and the converter parameter names which text is wanted. The vote used is the first
 * entry in the cover's CompComVoted whose WorkGroupId matches the user's.
 */
using Velvotra.Messages.Entities.CompetitionCommission;
using System;
using System.Linq;
using System.Windows.Data;

namespace Velvotra.Client.Common.WPF
{
    /// <summary>
    /// Информация о подписи результатов голосования
    /// </summary>
    public class ComissionVoteSignInfoConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var selectedItem = value[0] as CompComCover;
            var user = value[1] as CompComUser;
            if (selectedItem != null && user != null && selectedItem.CompComVoted.Any(x => x.WorkGroupId == user.WorkGroupId))
            {
                var item = selectedItem.CompComVoted.First(x => x.WorkGroupId == user.WorkGroupId);
                // Parameter values other than Signed, Rezult and Comment fall out of the switch
                // and yield null, as does a missing cover, user or vote.
                switch(parameter.ToString())
                {
                    case "Signed":
                        return string.Format("Подписано {0} сертификатом номер {1}, выданным {2} и действующим с {3} по {4}", item.DateSigned, item.CertificateId, item.CertificateUserName, item.CertificateDateBegin, item.CertificateDateEnd);
                    case "Rezult":
                        // Ignore takes precedence over Rezult: an abstained vote reads as abstain
                        // whatever Rezult holds, and otherwise only a false Rezult reads as
                        // against.
                        if (item.Ignore)
                            return "Воздержаться";
                        return item.Rezult == false ? "Против" : "За";
                    case "Comment":
                        return item.Comment;
                }
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Decides whether the current user may chat with the selected commission user; value[0] is the
 * current user and value[1] the selected one.
 */
using Velvotra.Messages.Entities.CompetitionCommission;
using System;
using System.Windows.Data;

namespace Velvotra.Client.Common.WPF
{
    /// <summary>
    /// Отображение чата в UI
    /// </summary>
    public class ChatViewConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var currentUser = value[0] as CompComUser;
            var selectedUser = value[1] as CompComUser;
            // With no selected user the result is null, not false. Otherwise the current user must
            // be connected, and either the selected user is a secretary who is a different member,
            // or the current user is a secretary and the selected user is not.
            if (selectedUser != null)
            {
                return currentUser != null && currentUser.Connected && 
                    ((selectedUser.ComMember.IsSecretary && currentUser.ComMember.Id != selectedUser.ComMember.Id) ||
                    (!selectedUser.ComMember.IsSecretary && currentUser.ComMember.IsSecretary));
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}

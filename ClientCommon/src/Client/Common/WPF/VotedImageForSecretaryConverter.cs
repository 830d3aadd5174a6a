/*
 * Tells whether the selected user's work group (value[0]) has voted on the cover whose id is in
 * value[2], looked up in the cover list in value[1]. The parameter picks the check: Voted uses the
 * cover with that id, and TakeEdit uses it only while its status is Opened.
 */
using Velvotra.Messages.Entities.CompetitionCommission;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Velvotra.Client.Common.WPF
{
    /// <summary>
    /// Показывает картиному о проголосовавших комисиионерах 
    /// </summary>
    public class VotedImageForSecretaryConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var selectedUser = value[0] as CompComUser;
            var selectedItem = value[1] as List<CompComCover>;
            // An unset third binding is answered with false before the int cast, which would throw
            // on it.
            if (value[2] == DependencyProperty.UnsetValue)
                return false;
            var coverId = (int)value[2];
        
            // A cover id or work group id of zero or below counts as no selection and gives null,
            // not false.
            if (coverId > 0 && selectedUser != null && selectedUser.WorkGroupId > 0)
            {
               
                switch (parameter.ToString())
                {
                    case "Voted":
                        if (selectedItem != null)
                        {
                            // Yields false if no cover in the list has this id.
                            var votedCover = selectedItem.FirstOrDefault(x => x.CompCoverId == coverId);
                            return votedCover != null && votedCover.CompComVoted.Any(x => x.WorkGroupId == selectedUser.WorkGroupId);
                        }
                        return false;
                    case "TakeEdit":
                        if (selectedItem != null)
                        {
                            // A cover with this id that is not Opened is handled like a missing
                            // one and yields false.
                            var votesComponent = selectedItem.FirstOrDefault(x => x.CompCoverId == coverId && x.CurrentStatus == CompComCover.Status.Opened);
                            if (votesComponent != null)
                            {
                                return votesComponent.CompComVoted.Any(x => x.WorkGroupId == selectedUser.WorkGroupId);
                            }
                            return false;
                        }
                        // With no cover list, TakeEdit leaves the switch and returns null, while
                        // Voted returns false in the same case. Unknown parameter values also end
                        // up null.
                        break;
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

using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using Velvotra.Messages.Votings;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Голосование по критериям оценки: конкурс, заседание и голосующие члены комиссии (из Wnd_VoitingResultsEdit).
    /// </summary>
    public class Wnd_EvalutionCriteria : DXWindow
    {
        public readonly UC_EvalutionCriteria ucEvalutionCriteria = new UC_EvalutionCriteria();

        public Wnd_EvalutionCriteria()
        {
            Title = "Голосование по критериям оценки";
            Width = 600;
            Height = 400;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Content = ucEvalutionCriteria;
        }
    }

    /// <summary>
    /// Члены комиссии, голосующие по критериям оценки заявок конкурса на заседании.
    /// </summary>
    public class UC_EvalutionCriteria : UserControl
    {
        private readonly DataGrid _dgMembers = new DataGrid { AutoGenerateColumns = false, IsReadOnly = true, Margin = new Thickness(4) };
        private List<ComissionMember> _members;

        public int CompetitionId { get; set; }

        public int SessionId { get; set; }

        public List<ComissionMember> Members
        {
            get { return _members; }
            set
            {
                _members = value;
                _dgMembers.ItemsSource = value;
            }
        }

        public UC_EvalutionCriteria()
        {
            _dgMembers.Columns.Add(new DataGridTextColumn { Header = "Член комиссии", Binding = new System.Windows.Data.Binding("Name"), Width = new DataGridLength(1, DataGridLengthUnitType.Star) });
            Content = _dgMembers;
        }
    }
}

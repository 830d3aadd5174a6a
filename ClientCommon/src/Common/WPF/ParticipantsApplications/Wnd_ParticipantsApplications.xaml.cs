// Written from its callers: the participants' applications window (UC_Competitions, UC_CompetitiveComissionSession) over ParticipantsApplicationsVm.
using System.Windows;
using Velvotra.Common.WPF.ParticipantsApplications.ViewModels;

namespace Velvotra.Common.WPF.ParticipantsApplications
{
    public partial class Wnd_ParticipantsApplications : Window
    {
        public Wnd_ParticipantsApplications(ParticipantsApplicationsVm vm)
        {
            InitializeComponent();
            DataContext = vm;
            Loaded += (s, e) => vm.LoadedCommand.Execute(null);
        }
    }
}

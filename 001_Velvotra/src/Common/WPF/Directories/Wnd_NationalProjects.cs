// Written from its callers (declared nowhere in the first commit): the national projects (main menu; picker of the order master and plan position).
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF
{
    public class Wnd_NationalProjects : DirectoryWindow
    {
        public Wnd_NationalProjects(bool selectMode, bool allowEdit = false)
            : base("Нацпроекты", selectMode, () => ServerProxyCommon.Instance.GetNationalProjects(new FilterDictionary()).NationalProjects)
        {
        }

        public NationalProject SelectedNationalProject
        {
            get { return SelectedItem as NationalProject; }
        }
    }
}

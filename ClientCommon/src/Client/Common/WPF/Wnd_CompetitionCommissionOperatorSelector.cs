// Written from its callers: picks the commission session that the operator's commission window opens
// ("Комиссия по закупке" of the main menu); a double click on a session closes it with DialogResult = true.
using System;
using System.Data;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Messages;

namespace Velvotra.Client.Common.WPF
{
    public class Wnd_CompetitionCommissionOperatorSelector : DirectoryWindow
    {
        public Wnd_CompetitionCommissionOperatorSelector()
            : base("Выбор заседания комиссии", true, AllPages((first, count) => ServerProxyCommon.Instance.GetCompetitiveComissionSessionList(new FilterDictionary(), GlobalOperatorInfo.SelectedAuthorizedAgencyId, first, count)))
        {
        }

        private DataRowView Session
        {
            get { return SelectedItem as DataRowView; }
        }

        public int SessionId
        {
            get { return Session == null ? 0 : Convert.ToInt32(Session["CompetitiveComissionSession_Id"]); }
        }

        public int CompId
        {
            get { return Session == null ? 0 : Convert.ToInt32(Session["Comp_Id"]); }
        }

        public string ReestrNumberOS
        {
            get { return Session == null ? string.Empty : Session["ReestrNumberOS"].ToString(); }
        }
    }
}

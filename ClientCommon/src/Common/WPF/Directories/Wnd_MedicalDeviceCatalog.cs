// Written from its callers: the catalogue of medical device kinds (main menu), edited
// and saved by SaveMedicalDevices (the added, changed and deleted kinds, told by their RowState).
using System;
using System.Linq;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF
{
    public class Wnd_MedicalDeviceCatalog : DirectoryWindow
    {
        public Wnd_MedicalDeviceCatalog(bool selectMode)
            : base("Коды видов медицинских изделий (перечень №2 ППРФ №102)", selectMode, () => ServerProxyCommon.Instance.GetMedicalDeviceCatalog())
        {
            if (!selectMode)
                EnableEditing(changes =>
                {
                    if (!ServerProxyCommon.Instance.SaveMedicalDevices(changes.Marked<MedicalDevice>(device => device.SetModify(), device => device.Delete()).ToList()))
                        throw new ApplicationException("Изделия медицинского назначения не сохранены.");
                }, () => new MedicalDevice());
        }
    }
}

// Written from its callers: "Каталог характеристик по ОКПД" of the main menu; with AllowEdit the rows
// can be changed, deleted and saved.
using System.Linq;
using Velvotra.Messages.Entities.Characteristic;

namespace Velvotra.Common.WPF.Characteristic
{
    public class Wnd_CharacteristicDirectory : DirectoryWindow
    {
        public Wnd_CharacteristicDirectory()
            : base("Каталог характеристик по ОКПД", false, () => ServerProxyCommon.Instance.GetOkpdCharacteristics())
        {
        }

        public bool AllowEdit
        {
            get { return !dgMain.IsReadOnly; }
            set
            {
                if (value)
                    EnableEditing(Save, null);
            }
        }

        /// <summary>
        /// Характеристики в таблице (измененные отмечены) и ОКПД (NodeId) удаленных из нее характеристик
        /// </summary>
        private static void Save(DirectoryChanges changes)
        {
            foreach (OkpdCharacteristic changed in changes.Changed)
                changed.SetChanged();
            var deletedOkpd = changes.Deleted.Cast<OkpdCharacteristic>().Select(x => x.Okpd.NodeId).ToList();
            ServerProxyCommon.Instance.SaveOkpdCharacteristics(changes.Items.Cast<OkpdCharacteristic>().ToList(), deletedOkpd);
        }
    }
}

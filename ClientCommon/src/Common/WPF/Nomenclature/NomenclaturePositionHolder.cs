using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Nomenclature
{
    /// <summary>
    /// Общие данные карточек позиций номенклатуры: справочники (догружаются по мере надобности) и режим только чтения
    /// </summary>
    public class NomenclaturePositionHolder
    {
        /// <summary>
        /// Карточки открываются только для просмотра (номенклатура открыта для выбора)
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Справочники позиций
        /// </summary>
        public PositionDirectories Directories { get; } = new PositionDirectories();

        /// <summary>
        /// Сохранение позиции из карточки: позиция номенклатуры сохраняется на сервере
        /// </summary>
        public virtual bool SavePosition(Position position)
        {
            return ServerProxyCommon.Instance.SaveNomenclaturePositionData(position) != null;
        }
    }
}

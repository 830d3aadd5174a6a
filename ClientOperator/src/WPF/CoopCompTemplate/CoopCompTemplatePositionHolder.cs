// Written from its callers: the shared state of the position cards opened from a purchase template.
using Velvotra.Common.WPF.Nomenclature;
using Velvotra.Messages.Entities.CoopCompTemplate;

namespace Velvotra.Client.Operator.WPF.CoopCompTemplate
{
    /// <summary>
    /// Общие данные карточек позиций шаблона: карточки только для чтения, когда шаблон не редактируется
    /// </summary>
    public class CoopCompTemplatePositionHolder : NomenclaturePositionHolder
    {
        public CoopCompTemplatePositionHolder(CoopCompTemplateData data, CoopCompTemplateDirectories directories, bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
        }

        /// <summary>
        /// Позиция шаблона сохраняется вместе с шаблоном: здесь она только помечается измененной
        /// </summary>
        public override bool SavePosition(Velvotra.Messages.Entities.Position position)
        {
            position.SetModify();
            return true;
        }
    }
}

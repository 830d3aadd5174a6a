using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Criteria.ViewModel
{
    /// <summary>
    /// Данные окна критериев лота: контекст с сервера (критерии лота и справочник критериев).
    /// </summary>
    public class Wnd_UniformLotCriteriaContextVM
    {
        private Wnd_UniformLotCriteriaContext _data;

        /// <summary>Торги опубликованы до изменений ЕИС (действуют прежние правила критериев).</summary>
        public bool IsPublicatedBeforeEisChanges { get; private set; }

        public void Initializate(Wnd_UniformLotCriteriaContext data, bool isPublicatedBeforeEisChanges)
        {
            _data = data;
            IsPublicatedBeforeEisChanges = isPublicatedBeforeEisChanges;
        }

        public Wnd_UniformLotCriteriaContext GetData()
        {
            return _data;
        }
    }
}

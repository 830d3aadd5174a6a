using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Criteria.ViewModel
{
    /// <summary>
    /// Данные окна справочника критериев: контекст с сервера и строки CriteriaVM над его критериями.
    /// </summary>
    public class Wnd_CatalogCriteriaContextVM
    {
        private readonly Wnd_CatalogCriteriaContext _data;

        public Wnd_CatalogCriteriaContextVM(Wnd_CatalogCriteriaContext data)
        {
            _data = data;
            // Связи родитель/потомок восстанавливаются по Parent после чтения с сервера.
            _data.RefreshLinks();
            Criterias = new ObservableCollection<CriteriaVM>(_data.Criterias.Select(x => new CriteriaVM(x)));
            AddNewRootUniformLotCriteriaCommand = new RelayCommand(x => AddNewCriteria(x as CriteriaVM));
        }

        public ObservableCollection<CriteriaVM> Criterias { get; }

        /// <summary>Новый критерий под parent (CriteriaVM); без родителя - корневой шаблон.</summary>
        public ICommand AddNewRootUniformLotCriteriaCommand { get; }

        public Wnd_CatalogCriteriaContext GetData()
        {
            return _data;
        }

        private void AddNewCriteria(CriteriaVM parent)
        {
            var criteria = new Velvotra.Messages.Entities.Criteria
            {
                Actual = true,
                Type = parent == null ? Velvotra.Messages.Entities.Criteria.Types.Folder : Velvotra.Messages.Entities.Criteria.Types.Cost
            };
            criteria.SetAddedStateAndGenerateId();
            criteria.SetCriteriaParent(parent?.GetData());
            _data.Criterias.Add(criteria);
            Criterias.Add(new CriteriaVM(criteria));
        }
    }
}

using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Velvotra.Common.WPF.Criteria.ViewModel
{
    /// <summary>
    /// Строка справочника критериев: обертка над Criteria; шаблон - тип Folder, показатель - Indicator.
    /// </summary>
    public class CriteriaVM : INotifyPropertyChanged
    {
        private readonly Velvotra.Messages.Entities.Criteria _data;

        public CriteriaVM(Velvotra.Messages.Entities.Criteria data)
        {
            _data = data;
        }

        public Velvotra.Messages.Entities.Criteria GetData()
        {
            return _data;
        }

        public int Id
        {
            get { return _data.Id; }
        }

        public int? Parent
        {
            get { return _data.Parent; }
        }

        public string Criteria_Name
        {
            get { return _data.Criteria_Name; }
            set
            {
                _data.Criteria_Name = value;
                OnPropertyChanged();
            }
        }

        public bool Actual
        {
            get { return _data.Actual; }
            set
            {
                _data.Actual = value;
                OnPropertyChanged();
            }
        }

        public bool IsFolder
        {
            get { return _data.Type == Velvotra.Messages.Entities.Criteria.Types.Folder; }
        }

        public bool IsIndicator
        {
            get { return _data.Type == Velvotra.Messages.Entities.Criteria.Types.Indicator; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

using System.ComponentModel;

namespace Velvotra.Mail.Objects
{
    /// <summary>
    /// Общий результат проверки всех подписей сообщения
    /// </summary>
    public class AllSignaturesVerification : INotifyPropertyChanged
    {
        private bool _allSignaturesVerificationResult;

        public bool AllSignaturesVerificationResult
        {
            get { return _allSignaturesVerificationResult; }
            // PropertyChanged is raised on every assignment, even when the value is unchanged, so
            // bound views refresh each time.
            set
            {
                _allSignaturesVerificationResult = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("AllSignaturesVerificationResult"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}

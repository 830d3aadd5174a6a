using System.ComponentModel;

namespace Velvotra.Mail.Objects
{
    /// <summary>
    /// Строка списка подписей: подписант, дата подписи и результат проверки
    /// </summary>
    public class SignatureInList : INotifyPropertyChanged
    {
        private string _verificationResult;

        public SignatureInList(string nameOfSubscriber, string dateTimeOfSubscription, string verificationResult)
        {
            NameOfSubscriber = nameOfSubscriber;
            DateTimeOfSubscription = dateTimeOfSubscription;
            // Sets the field directly, so no PropertyChanged is raised while constructing.
            _verificationResult = verificationResult;
        }

        public string NameOfSubscriber { get; private set; }

        public string DateTimeOfSubscription { get; private set; }

        public string VerificationResult
        {
            get { return _verificationResult; }
            // Only the verification result can change after the row is shown; it notifies on every
            // assignment, even an unchanged value.
            set
            {
                _verificationResult = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("VerificationResult"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}

/*
 * Holds the attachments of an explanation request for WPF windows and lets callers raise change
 * notifications. The list is a readonly field serialized as a DataContract member, and the
 * property only exposes that same list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Velvotra.Messages
{
    /// <summary>
    /// Запрос на разъяснение для WPF-окон: список вложений и уведомление об изменениях.
    /// </summary>
    [DataContract]
    public class ExplanationRequestWPF : INotifyPropertyChanged
    {
        [DataMember(Name = "Attachments")]
        private readonly List<ExplanationRequestAttachmentWPF> _attachments = new List<ExplanationRequestAttachmentWPF>();

        public List<ExplanationRequestAttachmentWPF> Attachments
        {
            get { return _attachments; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Removes only the first equal item and raises no notification; callers decide whether to
        /// call OnPropertyChanged.
        /// </summary>
        internal void RemoveAttachmentFromList(ExplanationRequestAttachmentWPF attachment)
        {
            _attachments.Remove(attachment);
        }

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

using System.Windows;

namespace Velvotra.Mail.Objects
{
    /// <summary>
    /// Строка списка вложений: имя, размер и видимость кнопок удаления и сохранения
    /// </summary>
    public class AttachmentInList
    {
        /// <summary>
        /// All values are fixed here and raise no change notifications, so showing a changed row
        /// means replacing the instance.
        /// </summary>
        public AttachmentInList(string name, string size, Visibility removeVisibility, Visibility downloadVisibility)
        {
            Name = name;
            Size = size;
            RemoveVisibility = removeVisibility;
            DownloadVisibility = downloadVisibility;
        }

        public string Name { get; private set; }

        public string Size { get; private set; }

        public Visibility RemoveVisibility { get; private set; }

        public Visibility DownloadVisibility { get; private set; }
    }
}

using System.IO;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Данные о текущем пользователе для его карточки (Wnd_UserEdit): ФИО, телефон, должность, почта - поля
    /// пользователя (User), которые он правит сам. В потоке: состояние строки, затем поля.
    /// </summary>
    public class UserData : BaseDataClass
    {
        public string UserName { get; set; }

        public string Telephone { get; set; }

        public string Post { get; set; }

        public string EMail { get; set; }

        public UserData()
        {
        }

        public UserData(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(UserName ?? string.Empty);
            _writer.Write(Telephone ?? string.Empty);
            _writer.Write(Post ?? string.Empty);
            _writer.Write(EMail ?? string.Empty);
        }

        public override void Read(Stream stream)
        {
            base.Read(stream);
            UserName = _reader.ReadString();
            Telephone = _reader.ReadString();
            Post = _reader.ReadString();
            EMail = _reader.ReadString();
        }
    }
}

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Данные о текущем пользователе, которые клиент получает с сервера и сохраняет обратно не разбирая.
    /// Клиент не читает ни одного поля, поэтому в потоке только состояние строки.
    /// </summary>
    public class UserData : BaseDataClass
    {
        public UserData()
        {
        }
    }
}

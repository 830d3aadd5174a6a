using Velvotra.Messages.Entities;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        /// <summary>Запрос на регистрацию по Id (карточка запроса)</summary>
        public RegistrationRequest GetRegistrationRequest(int id)
        {
            return (RegistrationRequest)CallMethod("GetRegistrationRequest", id);
        }

        /// <summary>Сохранение запроса на регистрацию; возвращает его Id</summary>
        public int? SaveRegistrationRequest(RegistrationRequest request)
        {
            return (int?)CallMethod("SaveRegistrationRequest", request);
        }
    }
}

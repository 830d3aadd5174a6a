using System;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages
{
    /// <summary>
    /// Логин и пароль организации для интеграции с площадкой (ParametrNamePart) в роли Role.
    /// Запись с IsConfigCredentials несёт в ConfigCredentials перечень площадок "код|наименование;...".
    /// В потоке: Role, ParametrNamePart, Login, Password, LoginChangeDate, LoginCheckResultDate, LoginCheckResult,
    /// IsConfigCredentials, ConfigCredentials. WasChanged — только у клиента (что отправить на сохранение).
    /// </summary>
    public class LoginPass : Velvotra.Serialization.ISerializable
    {
        /// <summary>Код площадки ЕИС (ООС).</summary>
        public const string OOS = "OOS";

        /// <summary>Пароль-метка: использовать логин и пароль ЕИС.</summary>
        public const string likeOOS = "likeOOS";

        public string Role { get; set; }

        public string ParametrNamePart { get; set; }

        public string Login { get; set; }

        public string Password { get; set; }

        public DateTime? LoginChangeDate { get; set; }

        public DateTime? LoginCheckResultDate { get; set; }

        public bool? LoginCheckResult { get; set; }

        public bool IsConfigCredentials { get; set; }

        public string ConfigCredentials { get; set; }

        public bool WasChanged { get; set; }

        public LoginPass()
        {
        }

        public LoginPass(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Role = reader.ReadNullableString();
            ParametrNamePart = reader.ReadNullableString();
            Login = reader.ReadNullableString();
            Password = reader.ReadNullableString();
            LoginChangeDate = reader.ReadNullableDateTime();
            LoginCheckResultDate = reader.ReadNullableDateTime();
            LoginCheckResult = reader.ReadNullableBoolean();
            IsConfigCredentials = reader.ReadBoolean();
            ConfigCredentials = reader.ReadNullableString();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.WriteNullable(Role);
            writer.WriteNullable(ParametrNamePart);
            writer.WriteNullable(Login);
            writer.WriteNullable(Password);
            writer.WriteNullable(LoginChangeDate);
            writer.WriteNullable(LoginCheckResultDate);
            writer.WriteNullable(LoginCheckResult);
            writer.Write(IsConfigCredentials);
            writer.WriteNullable(ConfigCredentials);
        }
    }
}

using System;

namespace Velvotra.Common
{
    /// <summary>
    /// Признаки системы (региона) по системному параметру "SystemUUID".
    /// GUID регионов — те, что приведены в коде (Velvotra.RegionDLL.Constants.SystemUUID, сравнения в клиенте);
    /// для регионов, GUID которых в коде не приведён, признак ложен.
    /// </summary>
    public static class SystemUUID
    {
        /// <summary>
        /// Бурятия
        /// </summary>
        public const string Buriat = "BE64BBC4-D4D7-6C72-C35682A544B9BD65";

        /// <summary>
        /// Кемерово
        /// </summary>
        public const string Kemerovo = "BE64BBA5-0158-8C77-1ACD4350151F1605";

        /// <summary>
        /// Хакасия
        /// </summary>
        public const string Khakasia = "BE64BBE3-9A7E-2AFE-BE2DB6952B377A22";

        private static bool Is(string uuid)
        {
            return string.Equals(Parameters.Instance.GetValue("SystemUUID"), uuid, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Работает по 223 фз
        /// </summary>
        public static bool Is223 => Parameters.Is.Is223FZ;

        /// <summary>
        /// Работает по 44 фз
        /// </summary>
        public static bool Is44 => !Is223;

        public static bool IsBuriatRepublic => Is(Buriat);

        public static bool IsKemerovo => Is(Kemerovo);

        public static bool IsKhakasia => Is(Khakasia);

        // GUID этих систем в коде не приведён
        public static bool IsAlritro => false;

        public static bool IsAltaiKrai => false;

        public static bool IsAltaiKrai223 => IsAltaiKrai && Is223;

        public static bool IsAltaiRepublic => false;

        public static bool IsDornenor => false;

        public static bool IsFenlador => false;

        public static bool IsIrkutsk => false;

        public static bool IsMidaLin => false;

        public static bool IsMivarel => false;

        public static bool IsRalrolioKrai => false;

        public static bool IsRalrolioKrai223 => IsRalrolioKrai && Is223;

        public static bool IsRalrolioRepublic => false;

        public static bool IsRalrorex => false;

        public static bool IsValdarixRepublic => false;

        public static bool IsValvatra => false;

        public static bool IsZalnoLor => false;

        public static bool IsZenmerioTender => false;

        public static bool IsZensaVia => false;

        public static bool IsZensaVia223 => IsZensaVia && Is223;
    }
}

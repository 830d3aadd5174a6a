using System;
using System.Collections.Generic;
using System.IO;

namespace Velvotra.Security
{
    /// <summary>
    /// Разрешения пользователя, подтверждённые сервером: пары (объект, действие).
    /// Разрешено только то, что есть в наборе; имена сравниваются без учёта регистра.
    /// В потоке: число пар, затем объект и действие каждой пары.
    /// </summary>
    public class PermissionSet : Velvotra.Serialization.ISerializable
    {
        private readonly HashSet<string> _permissions = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<KeyValuePair<string, string>> _pairs = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Разрешения текущего пользователя (задаются при запуске клиента).
        /// </summary>
        public static PermissionSet LocalPermissions { get; set; }

        /// <summary>
        /// Разрешения реестра соглашений с заказчиками текущего пользователя: действия объекта
        /// "CustomerAgreements" набора LocalPermissions.
        /// </summary>
        public static UnitPermissions LocalCustomerAgreementsPermissions
        {
            get { return new UnitPermissions(LocalPermissions, "CustomerAgreements"); }
        }

        public PermissionSet(IEnumerable<KeyValuePair<string, string>> permissions)
        {
            foreach (KeyValuePair<string, string> permission in permissions)
                Add(permission.Key, permission.Value);
        }

        public PermissionSet(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            int count = reader.ReadInt32();
            if (count < 0)
                throw new InvalidDataException();
            for (int i = 0; i < count; i++)
            {
                string unit = reader.ReadString();
                Add(unit, reader.ReadString());
            }
        }

        private void Add(string unit, string action)
        {
            if (_permissions.Add(Key(unit, action)))
                _pairs.Add(new KeyValuePair<string, string>(unit, action));
        }

        private static string Key(string unit, string action)
        {
            return unit + "\n" + action;
        }

        /// <summary>
        /// Разрешено ли действие action над объектом unit.
        /// </summary>
        public bool this[string unit, string action]
        {
            get { return unit != null && action != null && _permissions.Contains(Key(unit, action)); }
        }

        /// <summary>
        /// Разрешения одного объекта набора: по имени действия.
        /// </summary>
        public class UnitPermissions
        {
            private readonly PermissionSet _set;
            private readonly string _unit;

            public UnitPermissions(PermissionSet set, string unit)
            {
                _set = set;
                _unit = unit;
            }

            public bool this[string action]
            {
                get { return _set[_unit, action]; }
            }
        }

        void Velvotra.Serialization.ISerializable.Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_pairs.Count);
            foreach (KeyValuePair<string, string> pair in _pairs)
            {
                writer.Write(pair.Key);
                writer.Write(pair.Value);
            }
        }
    }
}

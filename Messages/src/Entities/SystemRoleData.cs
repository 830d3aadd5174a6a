/*
 * Holds system roles and user groups in two forms: data-contract attributes for contract
 * serializers, and a hand-written binary format built on BinaryReader and BinaryWriter.
 * SystemRoleData writes a count and then each SystemRole, followed by a count and then each
 * UserGroup. Each SystemRole in turn writes its scalars, its own group list and its state. The
 * stream constructors read everything back in exactly that order, so a field added to a Write
 * method must be added at the same position in the matching constructor. SystemRole also keeps an
 * edit state in UnitState, set by the Delete, SetUnchanged and SetChanged calls, by the
 * constructor for new roles, and by AcceptChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Velvotra.Serialization;
using System.IO;
using System.Security.Permissions;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class SystemRoleData : Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// Список системных ролей
        /// </summary>
        [DataMember(Name = "SystemRoles")]
        public List<SystemRole> SystemRoles { get; set; } = new List<SystemRole>();

        /// <summary>
        /// Список групп
        /// </summary>
        [DataMember(Name = "Groups")]
        public List<UserGroup> Groups { get; set; } = new List<UserGroup>();

        public SystemRoleData()
        {
        }

        /// <summary>
        /// Конструктор данных системной роли
        /// </summary>
        /// <param name="roles">Список системных ролей</param>
        /// <param name="groups">Список групп</param>
        public SystemRoleData(List<SystemRole> roles, List<UserGroup> groups)
        {
            // Null arguments become empty lists, so Write can take Count without a null check.
            SystemRoles = roles ?? new List<SystemRole>();
            Groups = groups ?? new List<UserGroup>();
        }

        public SystemRoleData(Stream stream)
        {
            // The reader is not disposed, because disposing it would close the stream that the
            // nested SystemRole and UserGroup constructors go on reading from.
            var reader = new BinaryReader(stream);

            // The layout is an Int32 role count, the roles, an Int32 group count, then the groups;
            // a count of 0 or a negative count skips the loop and leaves an empty list.
            var count = reader.ReadInt32();
            SystemRoles = new List<SystemRole>();
            for (int i = 0; i < count; i++)
            {
                // Each role reads from the stream itself rather than through this reader,
                // continuing at the position where the count ended.
                SystemRoles.Add(new SystemRole(stream));
            }

            count = reader.ReadInt32();
            Groups = new List<UserGroup>();
            for (int i = 0; i < count; i++)
            {
                Groups.Add(new UserGroup(stream));
            }
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            // Mirrors the stream constructor: the count comes before the items so the reader knows
            // how many to read.
            writer.Write(SystemRoles.Count);
            foreach (var role in SystemRoles)
            {
                role.Write(stream);
            }

            writer.Write(Groups.Count);
            foreach (var group in Groups)
            {
                group.Write(stream);
            }
        }
    }

    public class SystemRole : Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// Идентификатор роли
        /// </summary>
        [DataMember(Name = "SystemRoleId")]
        public int SystemRoleId { get; set; }

        /// <summary>
        /// Роли
        /// </summary>
        [DataMember(Name = "SystemRoleName")]
        public string SystemRoleName { get; set; }

        /// <summary>
        /// Действующая
        /// </summary>
        [DataMember(Name = "Actual")]
        public bool Actual { get; set; }

        /// <summary>
        /// Базовая
        /// </summary>
        [DataMember(Name = "IsBase")]
        public bool IsBase { get; set; }

        /// <summary>
        /// Список групп пользователей
        /// </summary>
        [DataMember(Name = "UserGroups")]
        public List<UserGroup> UserGroups { get; set; } = new List<UserGroup>();

        /// <summary>
        /// Признак, что необходимо провести проверку
        /// </summary>
        [DataMember(Name = "Checker")]
        public bool Checker { get; set; }


        /// <summary>
        /// Состояние сущности
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        /// <summary>
        /// Назначает состояние "удален"
        /// </summary>
        public void Delete()
        {
            State = UnitState.Deleted;
        }

        /// <summary>
        /// Назначает состояние "не изменено"
        /// </summary>
        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        /// <summary>
        /// Назначает состояние "изменено"
        /// </summary>
        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        public SystemRole()
        {
        }

        /// <summary>
        /// Builds an unsaved role: the groups are deep-copied through CloneUserGroups (null gives
        /// an empty list), the role starts active and it is marked Added.
        /// </summary>
        public SystemRole(List<UserGroup> groups, bool isBase)
        {
            UserGroups = CloneUserGroups(groups);
            IsBase = isBase;
            Actual = true;
            State = UnitState.Added;
        }

        /// <summary>
        /// Reads Id, name, Actual, IsBase, the group count and the groups, then the state as Int32,
        /// the same order Write uses; Checker is not part of this format.
        /// </summary>
        public SystemRole(Stream stream)
        {
            var reader = new BinaryReader(stream);
            SystemRoleId = reader.ReadInt32();
            SystemRoleName = reader.ReadString();
            Actual = reader.ReadBoolean();
            IsBase = reader.ReadBoolean();

            var count = reader.ReadInt32();
            UserGroups = new List<UserGroup>();
            for (int i = 0; i < count; i++)
            {
                UserGroups.Add(new UserGroup(stream));
            }

            // The Int32 is cast without a range check, so an unknown number yields an undefined
            // UnitState value rather than an error.
            State = (UnitState)reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(SystemRoleId);
            // A null name is written as empty, so a role with SystemRoleName null reads back with
            // an empty string.
            writer.Write(SystemRoleName ?? string.Empty);
            writer.Write(Actual);
            writer.Write(IsBase);
            writer.Write(UserGroups.Count);
            foreach (var userGroup in UserGroups)
            {
                userGroup.Write(stream);
            }

            writer.Write((int)State);
        }

        /// <summary>
        /// Клонирование объекта
        /// </summary>
        /// <returns></returns>
        public SystemRole Clone()
        {
            // Copies the data fields and deep-copies the groups; State is not copied, so the copy
            // keeps the default UnitState value.
            return new SystemRole
            {
                SystemRoleId = SystemRoleId,
                SystemRoleName = SystemRoleName,
                Actual = Actual,
                IsBase = IsBase,
                UserGroups = CloneUserGroups(UserGroups)
            };
        }

        /// <summary>
        /// Клонирование списка групп
        /// </summary>
        public List<UserGroup> CloneUserGroups(List<UserGroup> groups)
        {
            // Always returns a new list, empty for null input, whose items come from each group's
            // own Clone rather than being the originals.
            var cloneUserGroups = new List<UserGroup>();
            if (groups != null)
            {
                foreach (var group in groups)
                {
                    cloneUserGroups.Add(group.Clone());
                }
            }

            return cloneUserGroups;
        }

        /// <summary>
        /// Overwrites this role's data with another role's. Unlike the constructor, UserGroups
        /// takes the same list instance, so later edits to that list show in both roles.
        /// </summary>
        public void AcceptChanges(SystemRole role)
        {
            SystemRoleId = role.SystemRoleId;
            SystemRoleName = role.SystemRoleName;
            Actual = role.Actual;
            IsBase = role.IsBase;
            UserGroups = role.UserGroups;
            // A role still marked Added keeps that state; any other state, including Deleted or
            // Unchanged, becomes Changed.
            if (State != UnitState.Added)
            {
                State = UnitState.Changed;
            }
        }
    }
}

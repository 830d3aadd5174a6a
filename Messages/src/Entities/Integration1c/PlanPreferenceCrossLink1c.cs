using System;
using System.IO;
using Velvotra.Serialization;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.Integration1с
{
    /// <summary>Сведения о преференции для позиции плана-графика в интеграции с 1С</summary>
    [DataContract]
    public class PlanPreferenceCrossLink1c : Velvotra.Serialization.ISerializable
    {
        #region Properties

        /// <summary>Идентификатор позиции плана</summary>
        [DataMember(Name = "PlanPosId")]
        public int PlanPosId { get; set; }
        /// <summary>Идентификатор преференции</summary>
        [DataMember(Name = "PreferenceId")]
        public int PreferenceId { get; set; }
        /// <summary>Описание преференции</summary>
        [DataMember(Name = "PreferenceText")]
        public string PreferenceText { get; set; }
        /// <summary>Тип преференции</summary>
        [DataMember(Name = "Type")]
        public PreferenceType Type { get; set; }

        /// <summary>Признак редактируемости/удаления ссылки</summary>
        [DataMember(Name = "State")]
        public UnitState State { get; set; }
        #endregion

        #region IStateEditable Members
        /// <summary>Пометить ссылку как удаляемую</summary>
        public void Delete()
        {
            // Only the mark changes. The data stays in place, so the deletion can still be sent
            // with the object.
            State = UnitState.Deleted;
        }
        #endregion IStateEditable Members

        #region Serialization
        /// <summary>Пометить ссылку как неизменная</summary>
        public void SetUnchanged()
        {
            // Marks the link as not changed, for example after its state has been applied.
            State = UnitState.Unchanged;
        }

            #region Constructors
            /// <summary>Сведения о преференции для позиции плана-графика в интеграции с 1С</summary>
            public PlanPreferenceCrossLink1c()
            {
            }

            /// <summary>Сведения о преференции для позиции плана-графика в интеграции с 1С</summary>
            /// <param name="planPosId">Идентификатор позиции плана</param>
            /// <param name="preferenceId">Идентификатор преференции</param>
            /// <param name="preferenceText">Описание преференции</param>
            /// <param name="type">Тип преференции</param>
            public PlanPreferenceCrossLink1c(
                int planPosId,
                int preferenceId,
                string preferenceText,
                PreferenceType type)
            {
                // Builds a new link, so its state is Added and not the enum default.
                PlanPosId = planPosId;
                PreferenceId = preferenceId;
                PreferenceText = preferenceText;
                Type = type;
                State = UnitState.Added;
            }

            /// <summary>Сведения о преференции для позиции плана-графика в интеграции с 1С</summary>
            /// <param name="stream">Поток данных для инициализации</param>
            public PlanPreferenceCrossLink1c(Stream stream)
            {
                // The stream layout is PlanPosId, PreferenceId, PreferenceText, Type, State. Both
                // enums are stored as Int32.
                BinaryReader reader = new BinaryReader(stream);
                PlanPosId = reader.ReadInt32();
                PreferenceId = reader.ReadInt32();
                PreferenceText = reader.ReadString();
                // The stored int is cast straight back to the enum. Values must keep their numbers
                // across client and server.
                Type = (PreferenceType) reader.ReadInt32();
                State = (UnitState) reader.ReadInt32();
            }
            #endregion Constructors

        /// <summary>Записать состояние объекта в поток</summary>
        /// <param name="stream">Поток для записи</param>
        public void Write(Stream stream)
        {
            // Must write fields in the same order as the stream constructor reads them.
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(PlanPosId);
            writer.Write(PreferenceId);
            // A null text is written as an empty string, so after a round trip it reads back as ""
            // and not null.
            writer.Write(PreferenceText ?? "");
            writer.Write((int)Type);
            writer.Write((int) State);
        }
        #endregion Serialization

        /// <summary>
        /// Copies every field, State included. The copy keeps the same added, changed or deleted
        /// mark as the original.
        /// </summary>
        public PlanPreferenceCrossLink1c GetCopy()
        {
            return new PlanPreferenceCrossLink1c()
            {
                PlanPosId = this.PlanPosId,
                PreferenceId = this.PreferenceId,
                PreferenceText = this.PreferenceText,
                Type = this.Type,
                State = this.State
            };
        }
    }
}

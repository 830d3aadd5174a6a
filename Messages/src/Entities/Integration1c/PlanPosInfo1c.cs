/*
 * Carries four lists of plan data for the 1C exchange: planning positions, qualifiers, preference
 * cross links and plan pos entries. The stream constructor and Write share one binary layout. For
 * each list, in that fixed order, there is an Int32 count followed by the items. Each item reads
 * or writes its own bytes on the same stream. The data contract exposes both the private fields
 * and the public properties that wrap them, under different names. PlanPosChangeId repoints
 * entries in the Added state from an old plan position id to a new one.
 */
namespace Velvotra.Messages.Entities.Integration1с
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// Информация о позициях плана для обмена с 1С
    /// </summary>
    [DataContract]
    public class PlanPosInfo1c : Velvotra.Serialization.ISerializable
    {
        #region Поля, свойства

        /// <summary>
        /// Позиции плана
        /// </summary>
        [DataMember(Name = "_positions")]
        private List<PlanningPosition1c> _positions = new List<PlanningPosition1c>();

        /// <summary>
        /// Позиции плана
        /// </summary>
        [DataMember(Name = "PlanningPositions")]
        public List<PlanningPosition1c> PlanningPositions
        {
            get
            {
                return this._positions;
            }

            set
            {
                // Stores the given list by reference, so later changes the caller makes to it show
                // here; Write needs a non-null list, as it reads Count.
                this._positions = value;
            }
        }

        /// <summary>
        /// Необходимые квалификации
        /// </summary>
        [DataMember(Name = "_planPos")]
        private List<PlanPos1c> _planPos = new List<PlanPos1c>();

        /// <summary>
        /// Квалификации
        /// </summary>
        [DataMember(Name = "_planQualifiers")]
        private List<PlanQualifier1c> _planQualifiers = new List<PlanQualifier1c>();

        /// <summary>
        /// Преференции
        /// </summary>
        [DataMember(Name = "_planPreferenceCrossLinks")]
        private List<PlanPreferenceCrossLink1c> _planPreferenceCrossLinks = new List<PlanPreferenceCrossLink1c>();

        /// <summary>
        /// Квалификации
        /// </summary>
        [DataMember(Name = "PlanQualifiers")]
        public List<PlanQualifier1c> PlanQualifiers
        {
            get
            {
                return this._planQualifiers;
            }

            set
            {
                this._planQualifiers = value;
            }
        }

        /// <summary>
        /// Преференции
        /// </summary>
        [DataMember(Name = "PlanPreferenceCrossLinks")]
        public List<PlanPreferenceCrossLink1c> PlanPreferenceCrossLinks
        {
            get
            {
                return _planPreferenceCrossLinks;
            }

            set
            {
                _planPreferenceCrossLinks = value;
            }
        }

        /// <summary>
        /// Необходимые квалификации
        /// </summary>
        [DataMember(Name = "PlanPos")]
        public List<PlanPos1c> PlanPos
        {
            get
            {
                return _planPos;
            }

            set
            {
                _planPos = value;
            }
        }
        #endregion

        #region Конструкторы
        /// <summary>
        /// Конструктор
        /// </summary>
        public PlanPosInfo1c()
        {
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="stream"></param>
        public PlanPosInfo1c(Stream stream)
        {
            // Field initializers have already created the four lists, so items are added to them
            // directly; a zero count leaves a list empty.
            BinaryReader br = new BinaryReader(stream);
            // Counts are read in the order Write emits them: positions, qualifiers, preference
            // links, then plan pos; changing the order on one side alone misaligns every later
            // read.
            int count = br.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                // Each item constructor consumes its own bytes from the shared stream, leaving it
                // positioned at the next item or the next count.
                PlanningPosition1c planningPosition = new PlanningPosition1c(stream);
                this._positions.Add(planningPosition);
            }

            count = br.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                this._planQualifiers.Add(new PlanQualifier1c(stream));
            }

            count = br.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                this._planPreferenceCrossLinks.Add(new PlanPreferenceCrossLink1c(stream));
            }

            count = br.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                PlanPos1c planPos = new PlanPos1c(stream);
                this._planPos.Add(planPos);
            }
        }
        #endregion

        #region Публичные методы

        /// <summary>
        /// Запись объекта в поток
        /// </summary>
        public void Write(Stream stream)
        {
            // Layout per list is an Int32 count followed by each item's own serialization; the
            // stream constructor reads exactly this sequence back.
            BinaryWriter bw = new BinaryWriter(stream);

            bw.Write(this._positions.Count);
            foreach (PlanningPosition1c p in this._positions)
            {
                p.Write(stream);
            }

            bw.Write(this._planQualifiers.Count);
            foreach (PlanQualifier1c pq in this._planQualifiers)
            {
                pq.Write(stream);
            }

            bw.Write(this._planPreferenceCrossLinks.Count);
            foreach (PlanPreferenceCrossLink1c pc in this._planPreferenceCrossLinks)
            {
                pc.Write(stream);
            }

            bw.Write(this._planPos.Count);
            // Plan pos entries go last; an empty list still writes a zero count, so the reader
            // stays aligned.
            foreach (PlanPos1c pp in this._planPos)
            {
                pp.Write(stream);
            }
        }

        /// <summary>
        /// Метод заменяет идентификаторы позиций плана и квалификацией
        /// </summary>
        /// <param name="newId"> Новый идентификатор </param>
        /// <param name="oldId"> Старый идентификатор </param>
        public void PlanPosChangeId(int newId, int oldId)
        {
            // Only entries still marked Added and pointing at oldId change. For example, with
            // oldId 7 and newId 42, an Added position with PlanPosId 7 becomes 42, while one with
            // PlanPosId 7 in another state keeps 7.
            for (int i = 0; i < this._positions.Count; ++i)
            {
                if (this._positions[i].PlanPosId == oldId &&
                    this._positions[i].State == UnitState.Added)
                {
                    this._positions[i].PlanPosId = newId;
                }
            }

            // PlanPos entries are never renumbered by this method.
            for (int i = 0; i < this._planQualifiers.Count; ++i)
            {
                // Qualifiers follow the same rule: Added state and a matching oldId.
                if (this._planQualifiers[i].PlanPosId == oldId &&
                    this._planQualifiers[i].State == UnitState.Added)
                {
                    this._planQualifiers[i].PlanPosId = newId;
                }
            }

            // Preference cross links are repointed under the same rule as positions and
            // qualifiers.
            for (int i = 0; i < this._planPreferenceCrossLinks.Count; ++i)
            {
                if (this._planPreferenceCrossLinks[i].PlanPosId == oldId &&
                    this._planPreferenceCrossLinks[i].State == UnitState.Added)
                {
                    this._planPreferenceCrossLinks[i].PlanPosId = newId;
                }
            }
        }

        #endregion
    }
}

/*
 * Holds two lists, planning positions and PlanPos entries, and moves them through data-contract
 * serialization or a binary stream. In the stream, each list is stored as a count followed by that
 * many items: positions first, then PlanPos. Each item reads or writes its own bytes on the shared
 * stream. PlanPosChangeId relabels the position ids of added entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.Plan.Plan2014
{
    /// <summary>
    /// Позиции плана для редактирования позиций плана (Добавление/переимиенование/удаление)
    /// </summary>
    [DataContract]
    internal class PlanPosInfo : ISerializable
    {
        public PlanPosInfo()
        {
            
        }

        public PlanPosInfo(Stream stream)
        {
            var reader = new BinaryReader(stream);

            // Each element constructor consumes its own bytes from the same stream, so the first
            // count is followed directly by the position items, not by the second count.
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _positions.Add(new PlanningPosition(stream));
            }

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _planPos.Add(new PlanPos(stream));
            }
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            // This write order (positions count and items, then PlanPos count and items) is the
            // read order of the stream constructor; swapping the blocks would misalign every later
            // read.
            writer.Write(_positions.Count);
            foreach (var position in _positions)
            {
                position.Write(stream);
            }

            writer.Write(_planPos.Count);
            foreach (var planPos in _planPos)
            {
                planPos.Write(stream);
            }
        }
        /// <summary>
        /// Позиции плана
        /// </summary>
        [DataMember(Name = "_positions")]
        private List<PlanningPosition> _positions = new List<PlanningPosition>();
        [DataMember(Name = "PlanningPositions")]
        public List<PlanningPosition> PlanningPositions
        {
            get { return _positions; }
            set { _positions = value; }
        }

        /// <summary>
        /// Позиции из Бинго
        /// </summary>
        [DataMember(Name = "_planPos")]
        private List<PlanPos> _planPos = new List<PlanPos>();
        [DataMember(Name = "PlanPos")]
        public List<PlanPos> PlanPos
        {
            get { return _planPos; }
            set { _planPos = value; }
        }

        /// <summary>
        /// Only positions in the Added state are rebound. For example, with newId 57 and oldId 3,
        /// an Added position whose PlanPosId is 3 gets 57, while a Changed one with 3 keeps it. The
        /// PlanPos list is not touched.
        /// </summary>
        public void PlanPosChangeId(int newId, int oldId)
        {
            for (var i = 0; i < _positions.Count; i++)
            {
                if (_positions[i].PlanPosId == oldId && _positions[i].State == UnitState.Added)
                {
                    _positions[i].PlanPosId = newId;
                }
            }
        }
    }
}

/*
 * Links a plan position to an edit summary by their ids and tracks the link's lifecycle state,
 * which only this class can set. The two-id constructor marks the link Added, and Delete and
 * SetUnchanged switch its state. The stream constructor and GetCopy carry the state over
 * unchanged.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.Plan.Plan2014 {
    [DataContract]
    public class PlanEditRezumeCrossLink: ISerializable
    {
        [DataMember(Name = "PlanPosId")]
        public int PlanPosId { get; set; }

        [DataMember(Name = "PlanEditRezumeId")]
        public int PlanEditRezumeId { get; set; }

        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        /// <summary>
        /// Marks the link Deleted whatever its current state, including a link that is still Added.
        /// </summary>
        public void Delete() {
            this.State = UnitState.Deleted;
        }

        public void SetUnchanged() {
            this.State = UnitState.Unchanged;
        }

        public PlanEditRezumeCrossLink() { }

        public PlanEditRezumeCrossLink(int planPosId, int planEditRezumeId) {
            this.PlanPosId = planPosId;
            this.PlanEditRezumeId = planEditRezumeId;
            this.State = UnitState.Added;
        }

        public PlanEditRezumeCrossLink(Stream stream) {
            BinaryReader reader = new BinaryReader(stream);
            this.PlanPosId = reader.ReadInt32();
            this.PlanEditRezumeId = reader.ReadInt32();
            this.State = (UnitState)reader.ReadInt32();
        }

        public void Write(Stream stream) {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(this.PlanPosId);
            writer.Write(this.PlanEditRezumeId);
            writer.Write((int)this.State);
        }

        /// <summary>
        /// The private State setter is reachable inside the class, so the copy keeps the original's
        /// state instead of becoming Added.
        /// </summary>
        public PlanEditRezumeCrossLink GetCopy() {
            PlanEditRezumeCrossLink copy = new PlanEditRezumeCrossLink() {
                PlanEditRezumeId = this.PlanEditRezumeId,
                PlanPosId = this.PlanPosId,
                State = this.State,
            };
            return copy;
        }
    }
}

/*
 * Pairs planning info with plan position data and moves both through one stream, info first and
 * data second, so the stream constructor and Write must keep that order.
 */
using Velvotra.Messages.Entities.Plan.Plan2014;
using System.Runtime.Serialization;
using System.IO;
using Velvotra.Serialization;
namespace Velvotra.Messages.Entities.Plan
{
    [DataContract]
    public class SimplePlanPosFullPackage : ISerializable
    {
        [DataMember(Name = "_data")]
        private SimplePlanPosData _data;
        [DataMember(Name = "_info")]
        private PlanningInfo _info;

        [DataMember(Name = "Data")]
        public SimplePlanPosData Data { get => _data; set => _data = value; }
        [DataMember(Name = "Info")]
        public PlanningInfo Info { get => _info; set => _info = value; }

        public SimplePlanPosFullPackage(Stream stream)
        {
            _info = new PlanningInfo(stream);
            _data = new SimplePlanPosData(stream);
        }

        public SimplePlanPosFullPackage()
        {
            _info = new PlanningInfo();
            _data = new SimplePlanPosData();
        }

        public SimplePlanPosFullPackage(PlanningInfo info, SimplePlanPosData data)
        {
            // Null arguments become empty instances, so a package built here can be written at
            // once without a null part.
            _info = info ?? new PlanningInfo();
            _data = data ?? new SimplePlanPosData();
        }

        public void Write(Stream stream)
        {
            // Each part writes its fields straight after the previous one, with no length or
            // separator between them.
            _info.Write(stream);
            _data.Write(stream);
        }
    }
}

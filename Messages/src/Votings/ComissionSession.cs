/*
 * Holds one commission session (id, session type, place, date, members and votings), both as a
 * data contract and as a hand-written binary layout. The Stream constructor must read the fields
 * in exactly the order Write emits them: two Int32 values, a nullable place string, the date, then
 * the member list and the voting list, which Serializer reads and writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Votings
{
    //заседание конкурсной комиссии: место, дата, члены комиссии и голосования
    [DataContract]
    public class ComissionSession : ISerializable
    {
        //CompetitiveComissionSession_Id
        [DataMember(Name = "Id")]
        public int Id { get; set; }

        //тип заседания (CompetitiveComissionSessionType_Id)
        [DataMember(Name = "SessionType")]
        public int SessionType { get; set; }

        [DataMember(Name = "Place")]
        public string Place { get; set; }

        [DataMember(Name = "Date")]
        public DateTime Date { get; set; }

        [DataMember(Name = "Members")]
        public List<ComissionMember> Members { get; set; } = new List<ComissionMember>();

        [DataMember(Name = "Votings")]
        public List<Voting> Votings { get; set; } = new List<Voting>();

        public ComissionSession()
        {
        }

        //порядок полей тот же, что пишет Write; списки членов и голосований читает Serializer
        public ComissionSession(Stream stream)
        {
            // The reader is never disposed, so the caller's stream stays open and stays positioned
            // after the voting list, where the next object can be read.
            var br = new BinaryReader(stream);
            Id = br.ReadInt32();
            SessionType = br.ReadInt32();
            Place = br.ReadNullableString();
            Date = br.ReadDateTime();
            // The cast needs Serializer to return exactly List<ComissionMember>; any other type
            // throws InvalidCastException, and a null result replaces the default empty list.
            Members = (List<ComissionMember>)Serializer.Deserialize(br);
            Votings = (List<Voting>)Serializer.Deserialize(br);
        }

        public void Write(Stream stream)
        {
            // The writer is not disposed either, so the stream stays open for whatever the caller
            // writes next.
            var bw = new BinaryWriter(stream);
            bw.Write(Id);
            bw.Write(SessionType);
            bw.WriteNullable(Place);
            bw.Write(Date);
            Serializer.Serialize(Members, bw);
            Serializer.Serialize(Votings, bw);
        }
    }
}

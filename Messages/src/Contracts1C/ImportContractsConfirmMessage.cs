/*
 * Holds a confirmation that exported contracts were accepted, filled either through the data
 * contract names or from a binary stream. The binary layout is the confirmation number, a count,
 * then each contract's GUID followed by its message number. Write and Root(Stream) must keep that
 * order in step.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages
{
    /// <summary>
    /// Подтверждение учетной системы о приеме выгруженных договоров, загружаемое из XML-файла:
    /// номер подтверждения и принятые договоры (GUID и номер сообщения, в котором договор ушел).
    /// </summary>
    public class ImportContractsConfirmMessage
    {
        [DataContract]
        public class Root : ISerializable
        {
            /// <summary>
            /// The serializer matches this Name string, not the property name, so it must stay
            /// exactly as written, character for character, for existing files to keep loading.
            /// </summary>
            [DataMember(Name = "СonfirmMessageNumber")]
            public int ConfirmMessageNumber { get; set; }

            [DataMember(Name = "Contracts")]
            public List<Contract> Contracts { get; set; } = new List<Contract>();

            public Root()
            {
            }

            public Root(Stream stream)
            {
                var reader = new BinaryReader(stream);
                ConfirmMessageNumber = reader.ReadInt32();
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                    Contracts.Add(new Contract { GUID = reader.ReadNullableString(), MessageNumber = reader.ReadInt32() });
            }

            public void Write(Stream stream)
            {
                var writer = new BinaryWriter(stream);
                writer.Write(ConfirmMessageNumber);
                writer.Write(Contracts.Count);
                foreach (Contract contract in Contracts)
                {
                    writer.WriteNullable(contract.GUID);
                    writer.Write(contract.MessageNumber);
                }
            }
        }

        [DataContract]
        public class Contract
        {
            [DataMember(Name = "GUID")]
            public string GUID { get; set; }

            [DataMember(Name = "MessageNumber")]
            public int MessageNumber { get; set; }
        }
    }
}

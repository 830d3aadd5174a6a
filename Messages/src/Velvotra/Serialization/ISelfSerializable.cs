/*
 * Lets a type write itself into a supplied BinaryWriter; visible inside this assembly only.
 */
using System.IO;

namespace Velvotra.Serialization
{
    internal interface ISelfSerializable
    {
        void Write(BinaryWriter bw);
    }
}

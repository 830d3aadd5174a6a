/*
 * Defines what each voting extension provides: vote folding, binary writing and a display string.
 */
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Votings
{
    public abstract class VotingExtensionBase : ISerializable
    {
        public abstract void Calculate(int[] votingResults);
        public abstract void Write(Stream stream);
        public abstract string Text { get; }
    }
}

/*
 * Binary-serializable list of SubstantiationContractPosition items with a message and row count,
 * reusing BaseCounterCollection's format.
 */
using System.IO;

namespace Velvotra.Messages.Entities
{
    public class SubstantiationContractPositionData : BaseCounterCollection<SubstantiationContractPosition>
    {
        public SubstantiationContractPositionData()
        {
        }

        public SubstantiationContractPositionData(Stream stream) : base(stream)
        {
        }
    }
}

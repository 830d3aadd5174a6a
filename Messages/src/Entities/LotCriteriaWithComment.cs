/*
 * A collection of LotCriteria whose stream reading is handled entirely by the
 * BaseCounterCollection base.
 */
using System.IO;

namespace Velvotra.Messages.Entities
{
    public class LotCriteriaWithComment : BaseCounterCollection<LotCriteria>
    {
        public LotCriteriaWithComment()
        {
        }

        public LotCriteriaWithComment(Stream stream) : base(stream)
        {
        }
    }
}

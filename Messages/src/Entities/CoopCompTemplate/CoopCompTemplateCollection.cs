/*
 * Declares a collection of CoopCompTemplateData items; all of its behavior, including the stream
 * constructor, comes from BaseCounterCollection.
 */
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.CoopCompTemplate
{
    public class CoopCompTemplateCollection : BaseCounterCollection<CoopCompTemplateData>
    {
        public CoopCompTemplateCollection() : base()
        { }

        public CoopCompTemplateCollection(Stream stream)
            : base(stream)
        { }
    }
}

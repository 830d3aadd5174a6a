// Written from its callers: a copy of a serializable entity, so that an editor works on the copy.
using System;
using System.IO;

namespace Velvotra.Common.WPF.RejectReasons
{
    public static class ClassCopyHelper
    {
        public static T Copy<T>(T source) where T : Velvotra.Serialization.ISerializable
        {
            using (var stream = new MemoryStream())
            {
                // the entity's writer may close the stream it writes to (RejectReason does): it is read from a copy of its bytes
                source.Write(stream);
                return (T)Activator.CreateInstance(typeof(T), new MemoryStream(stream.ToArray()));
            }
        }
    }
}

// Written from its callers (declared nowhere in the first commit): a copy of a serializable entity, so that an editor works on the copy.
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
                source.Write(stream);
                stream.Position = 0;
                return (T)Activator.CreateInstance(typeof(T), stream);
            }
        }
    }
}

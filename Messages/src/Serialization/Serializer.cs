/*
 * Converts values to a tagged binary format and back, for passing arguments and replies. Serialize
 * inspects the runtime type and writes a one-byte Kind tag followed by the payload. Arrays, lists
 * and dictionaries recurse into the same stream, so nested values are laid out depth-first in
 * write order. Deserialize reads the tag and mirrors each branch, resolving written type names
 * through FindType and building entities through ReadEntity. Entity and DataSet/DataTable payloads
 * are length-prefixed blocks read back from their own buffer. The byte[] and
 * BinaryReader/BinaryWriter overloads all end in the Stream pair.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Velvotra.Serialization
{
    /// <summary>
    /// Двоичная сериализация аргументов и ответов сервера: перед каждым значением пишется байт вида,
    /// для сущностей, перечислений, массивов и коллекций ещё и полное имя типа. Сущность
    /// (ISerializable) пишет себя сама и читается конструктором (Stream) либо конструктором без
    /// параметров и методом Read(Stream).
    /// </summary>
    public static class Serializer
    {
        /// <summary>
        /// The byte values of Kind are the wire tags and follow declaration order from Null = 0, so
        /// reordering or inserting members changes the meaning of data already written.
        /// </summary>
        private enum Kind : byte
        {
            Null, Boolean, Byte, SByte, Int16, UInt16, Int32, UInt32, Int64, UInt64, Single, Double,
            Decimal, Char, String, DateTime, Guid, TimeSpan, Bytes, Enum, Array, List, Dictionary,
            DataSet, DataTable, Entity
        }

        /// <summary>
        /// Example: Serialize(5) returns five bytes, tag Int32 (6) followed by the little-endian 05
        /// 00 00 00.
        /// </summary>
        public static byte[] Serialize(object value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Serialize(value, stream);
                return stream.ToArray();
            }
        }

        public static object Deserialize(byte[] buffer)
        {
            using (MemoryStream stream = new MemoryStream(buffer))
                return Deserialize(stream);
        }

        /// <summary>
        /// Deep copy by full round trip; the cast throws InvalidCastException when the round trip
        /// yields another type, as with a typed DataSet, which comes back as a plain DataSet.
        /// </summary>
        public static T Clone<T>(T value)
        {
            return (T)Deserialize(Serialize(value));
        }

        public static void Serialize(object value, BinaryWriter writer)
        {
            // Pushes anything the caller's writer still holds to the base stream before this
            // method writes to that stream directly, so the bytes stay in call order.
            writer.Flush();
            Serialize(value, writer.BaseStream);
        }

        public static object Deserialize(BinaryReader reader)
        {
            return Deserialize(reader.BaseStream);
        }

        public static void Serialize(object value, Stream stream)
        {
            // The writer is never disposed, because disposing it would close the caller's stream;
            // every call, including each recursive one, makes its own writer over the same stream.
            BinaryWriter w = new BinaryWriter(stream);
            if (value == null) { w.Write((byte)Kind.Null); return; }
            Type type = value.GetType();
            // Enums are checked before the TypeCode switch, because GetTypeCode of an enum returns
            // its underlying integer code and the enum type would be lost; a UInt64 enum above
            // long.MaxValue makes Convert.ToInt64 throw OverflowException.
            if (type.IsEnum)
            {
                w.Write((byte)Kind.Enum);
                w.Write(type.FullName);
                w.Write(Convert.ToInt64(value));
                return;
            }
            // Only the primitive TypeCodes return here; Object and DBNull fall through to the
            // checks below, and DBNull ends in the exception at the bottom.
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: w.Write((byte)Kind.Boolean); w.Write((bool)value); return;
                case TypeCode.Byte: w.Write((byte)Kind.Byte); w.Write((byte)value); return;
                case TypeCode.SByte: w.Write((byte)Kind.SByte); w.Write((sbyte)value); return;
                case TypeCode.Int16: w.Write((byte)Kind.Int16); w.Write((short)value); return;
                case TypeCode.UInt16: w.Write((byte)Kind.UInt16); w.Write((ushort)value); return;
                case TypeCode.Int32: w.Write((byte)Kind.Int32); w.Write((int)value); return;
                case TypeCode.UInt32: w.Write((byte)Kind.UInt32); w.Write((uint)value); return;
                case TypeCode.Int64: w.Write((byte)Kind.Int64); w.Write((long)value); return;
                case TypeCode.UInt64: w.Write((byte)Kind.UInt64); w.Write((ulong)value); return;
                case TypeCode.Single: w.Write((byte)Kind.Single); w.Write((float)value); return;
                case TypeCode.Double: w.Write((byte)Kind.Double); w.Write((double)value); return;
                case TypeCode.Decimal: w.Write((byte)Kind.Decimal); w.Write((decimal)value); return;
                // A char goes as its UInt16 code unit, so it always takes two bytes regardless of
                // the writer's encoding.
                case TypeCode.Char: w.Write((byte)Kind.Char); w.Write((ushort)(char)value); return;
                case TypeCode.String: w.Write((byte)Kind.String); w.Write((string)value); return;
                // ToBinary packs the DateTimeKind with the ticks, so FromBinary on the reading
                // side restores the kind as well as the value.
                case TypeCode.DateTime: w.Write((byte)Kind.DateTime); w.Write(((DateTime)value).ToBinary()); return;
            }
            // Exactly sixteen bytes, which matches the fixed ReadBytes(16) when reading.
            if (value is Guid) { w.Write((byte)Kind.Guid); w.Write(((Guid)value).ToByteArray()); return; }
            if (value is TimeSpan) { w.Write((byte)Kind.TimeSpan); w.Write(((TimeSpan)value).Ticks); return; }
            // Checked before the general array branch, so a byte array goes as one block: three
            // bytes cost 1 + 4 + 3 = 8 bytes instead of a type name plus two bytes per tagged
            // element.
            if (value is byte[])
            {
                byte[] bytes = (byte[])value;
                w.Write((byte)Kind.Bytes);
                w.Write(bytes.Length);
                w.Write(bytes);
                return;
            }
            // Сущность пишет себя сама, даже если она ещё и коллекция.
            if (value is ISerializable)
            {
                // Layout: tag, type full name, Int32 length, then the entity's own bytes; the
                // length lets Deserialize give ReadEntity a stream that ends exactly at the
                // entity, so a reader consuming too little or too much cannot shift the outer
                // stream.
                w.Write((byte)Kind.Entity);
                w.Write(type.FullName);
                // Сущность пишется в свой буфер: её писатель может закрыть поток, в который пишет.
                using (MemoryStream buffer = new MemoryStream())
                {
                    ((ISerializable)value).Write(buffer);
                    byte[] bytes = buffer.ToArray();
                    w.Write(bytes.Length);
                    w.Write(bytes);
                }
                return;
            }
            if (value is DataSet || value is DataTable)
            {
                // DataSet и DataTable со схемой и состояниями строк.
                w.Write((byte)(value is DataSet ? Kind.DataSet : Kind.DataTable));
                // Типизированные наборы дерева и их таблицы (их даёт и Merge строк в простой набор) не помечены
                // [Serializable]: уходят простым набором с той же схемой (связи, вычисляемые столбцы) и теми же строками.
                if (value is DataSet typed && (value.GetType() != typeof(DataSet) || typed.Tables.Cast<DataTable>().Any(t => t.GetType() != typeof(DataTable))))
                {
                    // The replacement plain set carries the same schema through its XML form, and
                    // Merge copies the rows; the caller's object itself is left unchanged.
                    var plain = new DataSet(typed.DataSetName);
                    plain.ReadXmlSchema(new StringReader(typed.GetXmlSchema()));
                    plain.Merge(typed);
                    value = plain;
                }
                using (MemoryStream buffer = new MemoryStream())
                {
                    // Sets the property on the object being sent, which is the caller's own
                    // instance unless it was replaced above.
                    if (value is DataSet) ((DataSet)value).RemotingFormat = SerializationFormat.Binary;
                    else ((DataTable)value).RemotingFormat = SerializationFormat.Binary;
                    new BinaryFormatter().Serialize(buffer, value);
                    // GetBuffer returns the internal array, which can be longer than the content,
                    // so only Length bytes are written after the length.
                    w.Write((int)buffer.Length);
                    w.Write(buffer.GetBuffer(), 0, (int)buffer.Length);
                }
                return;
            }
            // Only one-dimensional arrays; the element type name is written rather than the array
            // type, so Array.CreateInstance can rebuild it, and each element carries its own tag,
            // so an object[] holding mixed types keeps each element's runtime type.
            if (value is Array)
            {
                Array array = (Array)value;
                if (array.Rank != 1)
                    throw new SerializationException("Многомерный массив не сериализуется: " + type.FullName);
                w.Write((byte)Kind.Array);
                w.Write(type.GetElementType().FullName);
                w.Write(array.Length);
                foreach (object item in array)
                    Serialize(item, stream);
                return;
            }
            // Tested before IList, so a type implementing both goes as a dictionary; entities were
            // already taken above.
            if (value is IDictionary)
            {
                IDictionary dictionary = (IDictionary)value;
                w.Write((byte)Kind.Dictionary);
                w.Write(type.FullName);
                w.Write(dictionary.Count);
                foreach (DictionaryEntry entry in dictionary)
                {
                    Serialize(entry.Key, stream);
                    Serialize(entry.Value, stream);
                }
                return;
            }
            // The concrete type name is written. Example: a List<int> holding 1 and 2 becomes tag
            // List, the name, count 2, then 06 01000000 and 06 02000000.
            if (value is IList)
            {
                IList list = (IList)value;
                w.Write((byte)Kind.List);
                w.Write(type.FullName);
                w.Write(list.Count);
                foreach (object item in list)
                    Serialize(item, stream);
                return;
            }
            // Reached by sets, other plain enumerables, DBNull and classes without ISerializable.
            throw new SerializationException("Тип не сериализуется: " + type.FullName);
        }

        public static object Deserialize(Stream stream)
        {
            // The reader is not disposed, for the same reason as the writer in Serialize.
            BinaryReader r = new BinaryReader(stream);
            // ReadByte throws EndOfStreamException on an empty stream; an undefined byte casts to
            // Kind without error and reaches the exception at the end.
            Kind kind = (Kind)r.ReadByte();
            switch (kind)
            {
                case Kind.Null: return null;
                case Kind.Boolean: return r.ReadBoolean();
                case Kind.Byte: return r.ReadByte();
                case Kind.SByte: return r.ReadSByte();
                case Kind.Int16: return r.ReadInt16();
                case Kind.UInt16: return r.ReadUInt16();
                case Kind.Int32: return r.ReadInt32();
                case Kind.UInt32: return r.ReadUInt32();
                case Kind.Int64: return r.ReadInt64();
                case Kind.UInt64: return r.ReadUInt64();
                case Kind.Single: return r.ReadSingle();
                case Kind.Double: return r.ReadDouble();
                case Kind.Decimal: return r.ReadDecimal();
                case Kind.Char: return (char)r.ReadUInt16();
                case Kind.String: return r.ReadString();
                case Kind.DateTime: return DateTime.FromBinary(r.ReadInt64());
                // A truncated stream yields fewer than sixteen bytes, and the Guid constructor
                // then throws ArgumentException.
                case Kind.Guid: return new Guid(r.ReadBytes(16));
                case Kind.TimeSpan: return new TimeSpan(r.ReadInt64());
                // ReadCount rejects a negative length, and ReadBytes turns a short read into
                // EndOfStreamException.
                case Kind.Bytes: return ReadBytes(r, ReadCount(r));
                case Kind.Enum:
                {
                    Type type = FindType(r.ReadString());
                    return Enum.ToObject(type, r.ReadInt64());
                }
                case Kind.Entity:
                {
                    Type type = FindType(r.ReadString());
                    // The entity reads from a buffer holding only its own bytes, which is disposed
                    // once ReadEntity returns.
                    using (MemoryStream buffer = new MemoryStream(ReadBytes(r, ReadCount(r))))
                        return ReadEntity(type, buffer);
                }
                case Kind.DataSet:
                case Kind.DataTable:
                    // Both tags share one branch, because the formatter's own data records whether
                    // a DataSet or a DataTable was written.
                    using (MemoryStream buffer = new MemoryStream(ReadBytes(r, ReadCount(r))))
                        return new BinaryFormatter().Deserialize(buffer);
                case Kind.Array:
                {
                    Type elementType = FindType(r.ReadString());
                    // The array is sized from the count before any element is read, and every
                    // element read must be assignable to the element type.
                    Array array = Array.CreateInstance(elementType, ReadCount(r));
                    for (int i = 0; i < array.Length; i++)
                        array.SetValue(Deserialize(stream), i);
                    return array;
                }
                case Kind.List:
                {
                    // Passing true allows a non-public parameterless constructor; a list type
                    // without any parameterless constructor makes Activator throw
                    // MissingMethodException.
                    IList list = (IList)Activator.CreateInstance(FindType(r.ReadString()), true);
                    int count = ReadCount(r);
                    for (int i = 0; i < count; i++)
                        list.Add(Deserialize(stream));
                    return list;
                }
                case Kind.Dictionary:
                {
                    IDictionary dictionary = (IDictionary)Activator.CreateInstance(FindType(r.ReadString()), true);
                    int count = ReadCount(r);
                    for (int i = 0; i < count; i++)
                    {
                        // Key before value, matching the write order; a repeated key makes Add
                        // throw for dictionaries that reject duplicates.
                        object key = Deserialize(stream);
                        dictionary.Add(key, Deserialize(stream));
                    }
                    return dictionary;
                }
            }
            throw new SerializationException("Неизвестный вид значения в потоке: " + (byte)kind);
        }

        /// <summary>
        /// Zero is valid and gives an empty array, list or block; negatives are refused before they
        /// reach CreateInstance or ReadBytes.
        /// </summary>
        private static int ReadCount(BinaryReader reader)
        {
            int count = reader.ReadInt32();
            if (count < 0)
                throw new InvalidDataException("Invalid count.");
            return count;
        }

        /// <summary>
        /// BinaryReader.ReadBytes returns a shorter array at end of stream instead of throwing;
        /// example: length 10 with 4 bytes left gives 4 bytes, and this check throws.
        /// </summary>
        private static byte[] ReadBytes(BinaryReader reader, int count)
        {
            byte[] bytes = reader.ReadBytes(count);
            if (bytes.Length != count)
                throw new EndOfStreamException();
            return bytes;
        }

        /// <summary>
        /// A constructor taking exactly Stream is preferred; otherwise the type needs both a
        /// parameterless constructor and an instance Read(Stream), public or not.
        /// </summary>
        private static object ReadEntity(Type type, Stream stream)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            ConstructorInfo streamConstructor = type.GetConstructor(flags, null, new[] { typeof(Stream) }, null);
            try
            {
                if (streamConstructor != null)
                    return streamConstructor.Invoke(new object[] { stream });

                MethodInfo read = type.GetMethod("Read", flags, null, new[] { typeof(Stream) }, null);
                if (read == null || type.GetConstructor(flags, null, Type.EmptyTypes, null) == null)
                    throw new SerializationException("Тип не читается из потока: " + type.FullName);
                object entity = Activator.CreateInstance(type, true);
                read.Invoke(entity, new object[] { stream });
                return entity;
            }
            catch (TargetInvocationException e)
            {
                // Наружу идёт ошибка самого чтения, а не обёртка отражения.
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Type.GetType with a bare full name searches only the calling assembly and the core
        /// library, so the loop tries every loaded assembly and the first match wins; types from
        /// assemblies not yet loaded are not found.
        /// </summary>
        private static Type FindType(string name)
        {
            Type type = Type.GetType(name);
            if (type != null)
                return type;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(name);
                if (type != null)
                    return type;
            }
            throw new SerializationException("Тип не найден: " + name);
        }
    }
}

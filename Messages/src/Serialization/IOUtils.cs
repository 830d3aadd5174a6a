/*
 * Extension methods that give the message classes a shared binary form for dates and for values
 * that may be null. Every nullable value is written as a Boolean presence flag, followed by the
 * value only when it is present. Each Read method reads the flag first and reads the value only
 * when the flag is true, so writer and reader must use matching types.
 */
using System;
using System.IO;

namespace Velvotra.Common
{
    /// <summary>
    /// Запись и чтение дат и значений, которые могут быть null: флаг наличия, затем значение.
    /// </summary>
    public static class IOUtils
    {
        public static void Write(this BinaryWriter writer, DateTime value)
        {
            // ToBinary packs ticks and Kind into one Int64, and FromBinary restores both; a Local
            // time is adjusted to the reading machine's time zone.
            writer.Write(value.ToBinary());
        }

        public static DateTime ReadDateTime(this BinaryReader reader)
        {
            return DateTime.FromBinary(reader.ReadInt64());
        }

        public static void WriteNullable(this BinaryWriter writer, string value)
        {
            writer.Write(value != null);
            if (value != null)
                writer.Write(value);
        }

        public static void WriteNullable<T>(this BinaryWriter writer, T? value) where T : struct
        {
            writer.Write(value.HasValue);
            if (!value.HasValue)
                return;
            object v = value.Value;
            // Supports int, decimal, bool, DateTime, long and double; any other struct type throws
            // NotSupportedException.
            if (v is int) writer.Write((int)v);
            else if (v is decimal) writer.Write((decimal)v);
            else if (v is bool) writer.Write((bool)v);
            else if (v is DateTime) Write(writer, (DateTime)v);
            else if (v is long) writer.Write((long)v);
            else if (v is double) writer.Write((double)v);
            else throw new NotSupportedException(typeof(T).FullName);
        }

        public static string ReadNullableString(this BinaryReader reader)
        {
            // A false flag returns null without reading further, so null and empty strings stay
            // distinct.
            return reader.ReadBoolean() ? reader.ReadString() : null;
        }

        public static int? ReadNullableInt(this BinaryReader reader)
        {
            return reader.ReadBoolean() ? reader.ReadInt32() : (int?)null;
        }

        /// <summary>
        /// Uses the same wire format as ReadNullableInt, under the Int32 name.
        /// </summary>
        public static int? ReadNullableInt32(this BinaryReader reader)
        {
            return ReadNullableInt(reader);
        }

        public static long? ReadNullableInt64(this BinaryReader reader)
        {
            return reader.ReadBoolean() ? reader.ReadInt64() : (long?)null;
        }

        public static decimal? ReadNullableDecimal(this BinaryReader reader)
        {
            return reader.ReadBoolean() ? reader.ReadDecimal() : (decimal?)null;
        }

        public static bool? ReadNullableBoolean(this BinaryReader reader)
        {
            return reader.ReadBoolean() ? reader.ReadBoolean() : (bool?)null;
        }

        public static DateTime? ReadNullableDateTime(this BinaryReader reader)
        {
            return reader.ReadBoolean() ? ReadDateTime(reader) : (DateTime?)null;
        }
    }
}

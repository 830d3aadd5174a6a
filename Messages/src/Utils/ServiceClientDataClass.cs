/*
 * Captures the current process's memory sizes and thread count when built with no arguments, and
 * carries those numbers across a stream with Write and the stream constructor, which share one
 * field order.
 */
using System.IO;

using Velvotra.Serialization;

namespace Velvotra.Messages.Utils
{
    public class ServiceClientDataClass: ISerializable
    {
		public long WorkingSet64 { get; set; }
		public long VirtualMemorySize64 { get; set; }
		public long PrivateMemorySize64 { get; set; }
		public int ThreadsCount { get; set; }

		public ServiceClientDataClass()
		{
			var prc = System.Diagnostics.Process.GetCurrentProcess(); //получим текущий процесс
            this.ThreadsCount = prc.Threads.Count;
			// Integer division by 1000000 truncates: 52428800 bytes become 52.
			this.VirtualMemorySize64 = prc.VirtualMemorySize64 / 1000000; //Виртуальная память
			this.WorkingSet64 = prc.WorkingSet64 / 1000000;
			this.PrivateMemorySize64 = prc.PrivateMemorySize64 / 1000000; //Закрытая память процесса

		}

		#region ISerializable Members

		public ServiceClientDataClass(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);

			// Read order must match Write: working set, virtual, private, then thread count.
			this.WorkingSet64 = reader.ReadInt64();
			this.VirtualMemorySize64 = reader.ReadInt64();
			this.PrivateMemorySize64 = reader.ReadInt64();
			this.ThreadsCount = reader.ReadInt32();
		}

		public void Write(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);

			writer.Write(this.WorkingSet64);
			writer.Write(this.VirtualMemorySize64);
			writer.Write(this.PrivateMemorySize64);
			writer.Write(this.ThreadsCount);
		}
		#endregion
	}
}

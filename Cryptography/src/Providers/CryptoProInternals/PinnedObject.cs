/*
 * Pins a managed object with a GCHandle so native code can use its address; Pointer is valid until
 * Dispose frees the handle.
 */
using System;
using System.Runtime.InteropServices;

namespace Velvotra.Cryptography.Providers.CryptoProInternals
{
	/// <summary>
	/// Объект, фиксирующий заданный объект в памяти
	/// </summary>
	internal class PinnedObject : IDisposable
	{
		public PinnedObject(object obj)
		{
			_handle = GCHandle.Alloc(obj, GCHandleType.Pinned);
			_allocated = true;
		}

		public IntPtr Pointer
		{
			get { return _handle.AddrOfPinnedObject(); }
		}

		public void Dispose()
		{
			// The flag makes repeated Dispose calls harmless.
			if (_allocated)
			{
				_handle.Free();
				_allocated = false;
			}
		}

		GCHandle _handle;
		bool _allocated;
	}
}

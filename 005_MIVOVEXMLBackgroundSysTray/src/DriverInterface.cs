/*
 * Sends a driver-private escape to the display adapter behind the screen and converts structures
 * to and from their marshalled bytes. InvokeDriverEscape builds one buffer of header plus payload,
 * pins it, opens the adapter, runs the escape and closes the adapter. It then rebuilds the
 * caller's args from the payload part of that same buffer, which the driver may have rewritten.
 * GetByteArray and GetStructure do the two conversions and are also used on their own elsewhere.
 */
using System;
using System.Runtime.InteropServices;

namespace MIVOVEX.ML.BackgroundSysTray
{
    /// <summary>
    /// Input and output of D3DKMTOpenAdapterFromHdc: hDc goes in, and the adapter handle, its LUID
    /// and the source ID come back.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct D3DKMT_OPENADAPTERFROMHDC
    {
        public IntPtr hDc;
        public uint hAdapter;
        public LUID AdapterLuid;
        public uint VidPnSourceId;
    }

    /// <summary>
    /// Only hAdapter, Type, pPrivateDriverData and PrivateDriverDataSize are set before the escape;
    /// the other fields stay zero.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct D3DKMT_ESCAPE
    {
        public uint hAdapter;
        public uint hDevice;
        public D3DKMT_ESCAPETYPE Type;
        public D3DDDI_ESCAPEFLAGS Flags;
        public IntPtr pPrivateDriverData;
        public uint PrivateDriverDataSize;
        public uint hContext;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct D3DKMT_CLOSEADAPTER
    {
        public uint hAdapter;
    }

    /// <summary>
    /// Sends escapes of type T to the display driver and converts between T and its bytes.
    /// </summary>
    public static class DriverInterface<T>
    {
        /// <summary>
        /// Sends the header followed by args to the driver of the display adapter and reads args back
        /// from the same buffer. With raw set, args is a RAWDATA and its dwSize bytes are sent as
        /// they are. Returns the NTSTATUS of the escape.
        /// </summary>
        public static NativeMethods.NTStatus InvokeDriverEscape(GFX_ESCAPE_HEADER header, ref T args, bool raw = false)
        {
            byte[] headerBytes = DriverInterface<GFX_ESCAPE_HEADER>.GetByteArray(header);
            RAWDATA rawData = default(RAWDATA);
            byte[] payload;
            if (raw)
            {
                // Boxing through object lets the generic T be cast to RAWDATA, so with raw set T
                // must be RAWDATA and rawData must hold at least dwSize bytes.
                rawData = (RAWDATA)(object)args;
                payload = new byte[rawData.dwSize];
                Array.Copy(rawData.rawData, payload, payload.Length);
            }
            else
            {
                payload = GetByteArray(args);
            }

            // Example: a 16-byte header and a dwSize of 100 give a 116-byte buffer, which is sent
            // as PrivateDriverDataSize 116.
            byte[] buffer = new byte[headerBytes.Length + payload.Length];
            Array.Copy(headerBytes, buffer, headerBytes.Length);
            Array.Copy(payload, 0, buffer, headerBytes.Length, payload.Length);

            uint status = (uint)NativeMethods.NTStatus.InvalidDisplayAdapter;
            // Pinned so the address handed to the driver stays fixed while the driver reads and
            // writes the buffer.
            GCHandle pinned = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                D3DKMT_OPENADAPTERFROMHDC openAdapter = new D3DKMT_OPENADAPTERFROMHDC();
                // GetDC with a null window returns the DC of the whole screen. It is released
                // right after the open, because only the open call needs it.
                openAdapter.hDc = NativeMethods.GetDC(IntPtr.Zero);
                status = NativeMethods.D3DKMTOpenAdapterFromHdc(ref openAdapter);
                NativeMethods.ReleaseDC(IntPtr.Zero, openAdapter.hDc);

                if (status == (uint)NativeMethods.NTStatus.Success)
                {
                    D3DKMT_ESCAPE escape = new D3DKMT_ESCAPE
                    {
                        hAdapter = openAdapter.hAdapter,
                        Type = D3DKMT_ESCAPETYPE.D3DKMT_ESCAPE_DRIVERPRIVATE,
                        pPrivateDriverData = pinned.AddrOfPinnedObject(),
                        PrivateDriverDataSize = (uint)buffer.Length
                    };
                    status = NativeMethods.D3DKMTEscape(ref escape);

                    D3DKMT_CLOSEADAPTER closeAdapter = new D3DKMT_CLOSEADAPTER { hAdapter = openAdapter.hAdapter };
                    // The adapter is closed whether or not the escape succeeded. The close status
                    // is dropped, and the escape's status is what gets returned.
                    NativeMethods.D3DKMTCloseAdapter(ref closeAdapter);
                }
            }
            finally
            {
                pinned.Free();
            }

            // If the open failed, the buffer is unchanged, so args come back exactly as they were
            // sent.
            Array.Copy(buffer, headerBytes.Length, payload, 0, payload.Length);
            if (raw)
            {
                Array.Copy(payload, rawData.rawData, payload.Length);
                args = (T)(object)rawData;
            }
            else
            {
                args = GetStructure(payload);
            }
            return (NativeMethods.NTStatus)status;
        }

        /// <summary>
        /// The marshalled bytes of the structure.
        /// </summary>
        public static byte[] GetByteArray(T structure)
        {
            // Uses the marshalled size, which can differ from the managed one; for example, a bool
            // field takes 4 bytes.
            int size = Marshal.SizeOf(typeof(T));
            byte[] bytes = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(structure, ptr, false);
                Marshal.Copy(ptr, bytes, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return bytes;
        }

        /// <summary>
        /// The structure read from the start of the bytes.
        /// </summary>
        public static T GetStructure(byte[] bytes)
        {
            // Reads SizeOf(T) bytes from the start of the array, so bytes must be at least that
            // long; any extra bytes are ignored.
            GCHandle pinned = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(pinned.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                pinned.Free();
            }
        }
    }
}

/*
 * Reads the OpenGL version string by creating a temporary WGL context on a device context obtained
 * from NativeMethods.GetDC, and declares the interop types it needs. GetVersion chooses and sets a
 * pixel format, creates and binds the context, queries GL_VERSION and GL_VENDOR, then unbinds and
 * releases everything. The result is cached in a static field that is set to "0" before probing. A
 * failed or unrecognised first attempt is therefore cached too, and later calls return "0" without
 * probing again.
 */
using System;
using System.Runtime.InteropServices;
using ML.CommonLibrary.Logging;

namespace MIVOVEX.ML.BackgroundSysTray.SystemInformationHandler
{
    public static class OpenGL
    {
        /// <summary>
        /// Non-empty once GetVersion has run at all; "0" means no version was accepted.
        /// </summary>
        private static string oglVersion = string.Empty;

        /// <summary>
        /// Bit values for the native PIXELFORMATDESCRIPTOR dwFlags field, combined with | in
        /// DefaultFormat.
        /// </summary>
        [Flags]
        public enum PFDFlags : uint
        {
            PFD_DOUBLEBUFFER = 0x00000001,
            PFD_STEREO = 0x00000002,
            PFD_DRAW_TO_WINDOW = 0x00000004,
            PFD_DRAW_TO_BITMAP = 0x00000008,
            PFD_SUPPORT_GDI = 0x00000010,
            PFD_SUPPORT_OPENGL = 0x00000020,
            PFD_GENERIC_FORMAT = 0x00000040,
            PFD_NEED_PALETTE = 0x00000080,
            PFD_NEED_SYSTEM_PALETTE = 0x00000100,
            PFD_SWAP_EXCHANGE = 0x00000200,
            PFD_SWAP_COPY = 0x00000400,
            PFD_SWAP_LAYER_BUFFERS = 0x00000800,
            PFD_GENERIC_ACCELERATED = 0x00001000,
            PFD_SUPPORT_DIRECTDRAW = 0x00002000,
            PFD_DIRECT3D_ACCELERATED = 0x00004000,
            PFD_SUPPORT_COMPOSITION = 0x00008000,
        }

        public enum PFDPixelType : byte
        {
            PFD_TYPE_RGBA = 0,
            PFD_TYPE_COLORINDEX = 1,
        }

        /// <summary>
        /// The sequential layout mirrors the native PIXELFORMATDESCRIPTOR so it can be passed by
        /// ref to ChoosePixelFormat and SetPixelFormat. Field order and types must not change.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct PixelFormatDescriptor
        {
            public ushort nSize;
            public ushort nVersion;
            public PFDFlags dwFlags;
            public PFDPixelType iPixelType;
            public byte cColorBits;
            public byte cRedBits;
            public byte cRedShift;
            public byte cGreenBits;
            public byte cGreenShift;
            public byte cBlueBits;
            public byte cBlueShift;
            public byte cAlphaBits;
            public byte cAlphaShift;
            public byte cAccumBits;
            public byte cAccumRedBits;
            public byte cAccumGreenBits;
            public byte cAccumBlueBits;
            public byte cAccumAlphaBits;
            public byte cDepthBits;
            public byte cStencilBits;
            public byte cAuxBuffers;
            public byte iLayerType;
            public byte bReserved;
            public uint dwLayerMask;
            public uint dwVisibleMask;
            public uint dwDamageMask;

            public static PixelFormatDescriptor DefaultFormat()
            {
                // nSize is computed from the marshalled layout so the native side sees the size it
                // expects. Requests a double-buffered, window-capable RGBA format with 32 colour,
                // 32 depth and 8 stencil bits. ChoosePixelFormat returns the closest match, not
                // necessarily an exact one.
                return new PixelFormatDescriptor
                {
                    nSize = (ushort)Marshal.SizeOf(typeof(PixelFormatDescriptor)),
                    nVersion = 1,
                    dwFlags = PFDFlags.PFD_DOUBLEBUFFER | PFDFlags.PFD_DRAW_TO_WINDOW | PFDFlags.PFD_SUPPORT_OPENGL,
                    iPixelType = PFDPixelType.PFD_TYPE_RGBA,
                    cColorBits = 32,
                    cDepthBits = 32,
                    cStencilBits = 8,
                    iLayerType = 0
                };
            }
        }

        /// <summary>
        /// Selectors passed to glGetString; only GL_VERSION and GL_VENDOR are queried here.
        /// </summary>
        public enum GLStringNames : int
        {
            GL_VENDOR = 0x1F00,
            GL_RENDERER = 0x1F01,
            GL_VERSION = 0x1F02,
            GL_EXTENSIONS = 0x1F03
        }

        [DllImport("Gdi32.dll", EntryPoint = "ChoosePixelFormat")]
        static extern int ChoosePixelFormat(IntPtr hdc, ref PixelFormatDescriptor pfd);

        [DllImport("Gdi32.dll", EntryPoint = "SetPixelFormat")]
        static extern bool SetPixelFormat(IntPtr hdc, int iPixelFormat, ref PixelFormatDescriptor pfd);

        [DllImport("OpenGL32.dll", EntryPoint = "wglCreateContext")]
        static extern IntPtr CreateContext(IntPtr hdc);

        [DllImport("OpenGL32.dll", EntryPoint = "wglMakeCurrent")]
        static extern bool MakeCurrent(IntPtr hdc, IntPtr hglrc);

        [DllImport("OpenGL32.dll", EntryPoint = "wglDeleteContext")]
        static extern bool DeleteContext(IntPtr hglrc);

        /// <summary>
        /// glGetString needs a current context, so it is called only after MakeCurrent.
        /// </summary>
        [DllImport("OpenGL32.dll", EntryPoint = "glGetString")]
        static extern IntPtr GetString(GLStringNames name);

        public static string GetVersion()
        {
            IntPtr hglrc = IntPtr.Zero;
            IntPtr hdc = IntPtr.Zero;

            try
            {
                if (!String.IsNullOrEmpty(oglVersion))
                    return oglVersion;

                // Set before probing so that any failure below still leaves "0" cached.
                oglVersion = "0";
                hdc = NativeMethods.GetDC(IntPtr.Zero);
                if (hdc != IntPtr.Zero)
                {
                    PixelFormatDescriptor pfd = PixelFormatDescriptor.DefaultFormat();
                    int pf = ChoosePixelFormat(hdc, ref pfd);
                    // A pixel format must be set on the DC before wglCreateContext can use it.
                    SetPixelFormat(hdc, pf, ref pfd);

                    hglrc = CreateContext(hdc);
                    if (hglrc != IntPtr.Zero)
                    {
                        MakeCurrent(hdc, hglrc);
                        string version = Marshal.PtrToStringAnsi(GetString(GLStringNames.GL_VERSION));
                        string vendorName = Marshal.PtrToStringAnsi(GetString(GLStringNames.GL_VENDOR));
                        // Either string may be empty or null if glGetString returns nothing; both
                        // must be present for a version to be accepted.
                        if (!String.IsNullOrEmpty(version) && !String.IsNullOrEmpty(vendorName))
                        {
                            // Only vendor names containing "Intel" or "Microsoft" (case-sensitive)
                            // are accepted; other vendors leave "0".
                            bool isOffical = vendorName.Contains("Intel") || vendorName.Contains("Microsoft");
                            if (isOffical)
                            {
                                // Keeps the text before the first hyphen and strips spaces, so
                                // "4.6.0 - Build 31.0" gives "4.6.0". A version without a hyphen
                                // is kept whole, minus spaces.
                                string[] majorVer = version.Split('-');
                                oglVersion = majorVer[0].Replace(" ", String.Empty);
                            }
                        }

                        // Unbinds the context from the thread before deleting it.
                        MakeCurrent(IntPtr.Zero, IntPtr.Zero);
                        DeleteContext(hglrc);
                        // Zeroing the handle stops the finally block from releasing it a second
                        // time.
                        hglrc = IntPtr.Zero;
                    }

                    NativeMethods.ReleaseDC(IntPtr.Zero, hdc);
                    hdc = IntPtr.Zero;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<PlatformInformation>("OpenGL: GetVersion. " + ex.Message + ex.InnerException, LogLevel.Warning, null);
            }
            finally
            {
                // Reached with non-zero handles only when an exception skipped the normal cleanup
                // above; it releases whatever was acquired.
                if (hglrc != IntPtr.Zero)
                {
                    DeleteContext(hglrc);
                    hglrc = IntPtr.Zero;
                }

                if (hdc != IntPtr.Zero)
                {
                    NativeMethods.ReleaseDC(IntPtr.Zero, hdc);
                    hdc = IntPtr.Zero;
                }
            }

            return oglVersion;
        }
    }
}

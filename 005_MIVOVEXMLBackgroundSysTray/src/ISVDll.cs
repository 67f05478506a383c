/*
 * Describes one application's Direct3D settings in a form that can be marshaled to native code,
 * plus the enums those settings use. Fields are laid out in declaration order with no padding.
 * Each enum is a 4-byte uint, and the name is stored inline as UTF-16 text. The properties only
 * wrap the private fields, so field order alone sets the native layout.
 */
using System;
using System.Runtime.InteropServices;

namespace MIVOVEX.ML.BackgroundSysTray
{
    //D3DApplicationSettings
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    public struct D3DApplicationSettings
    {
        /// <summary>
        /// This is the first of five 4-byte enum fields, at offsets 0 through 16, so the name
        /// starts at offset 20.
        /// </summary>
        private D3D_ANISOTROPIC_FILTERING _AnisotropicFilteringValue;

        public D3D_ANISOTROPIC_FILTERING AnisotropicFilteringValue
        {
            get { return _AnisotropicFilteringValue; }
            set { _AnisotropicFilteringValue = value; }
        }

        private D3D_VERTICAL_SYNC _VerticalSyncValue;

        public D3D_VERTICAL_SYNC VerticalSyncValue
        {
            get { return _VerticalSyncValue; }
            set { _VerticalSyncValue = value; }
        }

        private D3D_MSAA _MSAAValue;

        public D3D_MSAA MSAAValue
        {
            get { return _MSAAValue; }
            set { _MSAAValue = value; }
        }

        private D3D_CMAA _CMAAValue;

        public D3D_CMAA CMAAValue
        {
            get { return _CMAAValue; }
            set { _CMAAValue = value; }
        }

        private TEXTUREFILTER _TextureFilterMode;

        public TEXTUREFILTER TextureFilterMode
        {
            get { return _TextureFilterMode; }
            set { _TextureFilterMode = value; }
        }

        /// <summary>
        /// The name is an inline buffer of 260 UTF-16 characters, which is 520 bytes, for a
        /// 540-byte struct. Marshaling truncates longer names to leave room for a terminating null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string strApplicationName;
    }

    //enum D3D_ANISOTROPIC_FILTERING
    [FlagsAttribute]
    public enum D3D_ANISOTROPIC_FILTERING : uint
    {
        /// <summary>
        /// A zero value means default(D3DApplicationSettings) leaves this, vertical sync and MSAA
        /// to the application.
        /// </summary>
        CUSTOM_ANISOTROPIC_APPLICATION_CHOICE = 0,
        CUSTOM_ANISOTROPIC_2X = 2,
        CUSTOM_ANISOTROPIC_4X = 4,
        CUSTOM_ANISOTROPIC_8X = 8,
        CUSTOM_ANISOTROPIC_16X = 16,
    }

    //enum D3D_VERTICAL_SYNC
    public enum D3D_VERTICAL_SYNC : uint
    {
        CUSTOM_VSYNC_APPLICATION_CHOICE = 0,
        CUSTOM_VSYNC_ALWAYS_ON = 1,
        CUSTOM_VSYNC_ALWAYS_OFF = 2,
    }

    //enum D3D_MSAA
    [FlagsAttribute]
    public enum D3D_MSAA : uint
    {
        CUSTOM_MSAA_APPLICATION_CHOICE = 0,
        /// <summary>
        /// Because DISABLED is 1 and the other levels are 2 to 16, each value is a separate bit, so
        /// a combined value such as 5 formats as two names.
        /// </summary>
        CUSTOM_MSAA_DISABLED = 1,
        CUSTOM_MSAA_2X = 2,
        CUSTOM_MSAA_4X = 4,
        CUSTOM_MSAA_8X = 8,
        CUSTOM_MSAA_16X = 16,
    }

    //enum D3D_CMAA
    public enum D3D_CMAA : uint
    {
        /// <summary>
        /// Zero here, so a default struct turns CMAA off.
        /// </summary>
        D3D_CMAA_SETTING_TURN_OFF = 0,
        D3D_CMAA_OVERRIDE_APPLICATION = 1,
        D3D_CMAA_ENHANCE_APPLICATION = 2,
    }

    //enum D3D_AIL
    public enum D3D_AIL : uint
    {
        AIL_ENABLE = 0,
        AIL_DISABLE = 1,
    }

    //enum D3D_AT
    public enum D3D_AT : uint
    {
        CUSTOM_AT_ENABLE = 0,
        CUSTOM_AT_DISABLE = 1,
    }

    //enum TEXTUREFILTER
    public enum TEXTUREFILTER : uint
    {
        /// <summary>
        /// Values are implicit: PERFORMANCE is 0 and QUALITY is 1.
        /// </summary>
        TRILINEAR_FILTER_PERFORMANCE,
        TRILINEAR_FILTER_QUALITY
    }
}

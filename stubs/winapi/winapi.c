/*
 * Stand-in for the Windows API and the graphics driver that the tray reaches through P/Invoke
 * (NativeMethods, DriverInterface<T>): user32, gdi32 (D3DKMT escapes), kernel32, advapi32,
 * setupapi and powrprof, as far as the tray calls them. The tray's App.config maps each of those
 * DLL names to this library on other systems than Windows.
 *
 * It holds one virtual machine: a graphics adapter (vendor 8086) with its driver keys, an
 * internal eDP panel and an external HDMI monitor, each with a mode list and an EDID block, the
 * display configuration, and what the driver escapes and powrprof keep. The state lives in the
 * file machine.state in $WINAPI_STATE_DIR (else $XDG_DATA_HOME/winapi, else
 * ~/.local/share/winapi). Every call reads it under a file lock and writes it back when it
 * changed, so several processes see one machine.
 *
 * Each change of the display configuration counts up display_changes, which
 * WinapiDisplayChanges() returns. The power source (AC at the start) is what
 * GetSystemPowerStatus reports; the extra export WinapiSetPowerSource(on_battery) changes it.
 *
 * Struct layouts follow the tray's C# declarations (NativeMethods.cs, DisplayConfigTypes.cs,
 * EscapeStructs.cs); strings are UTF-16, as Mono marshals CharSet.Unicode.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/file.h>
#include <sys/stat.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))

typedef uint16_t WCHAR;

/* ---------------------------------------------------------------- Windows types */

typedef struct { uint32_t LowPart; int32_t HighPart; } LUID;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;
typedef struct { int32_t x, y; } POINTL;
typedef struct { int32_t left, top, right, bottom; } RECTL;
typedef struct { uint32_t numerator, denominator; } DCRational;

typedef struct {
    uint64_t pixelRate;
    DCRational hSyncFreq, vSyncFreq;
    uint32_t activeCx, activeCy, totalCx, totalCy;
    uint32_t videoStandard, scanLineOrdering;
} DCVideoSignalInfo;

typedef struct { int32_t width, height; uint32_t pixelFormat; POINTL position; } DCSourceMode;
typedef struct { POINTL PathSourceSize; RECTL DesktopImageRegion, DesktopImageClip; } DCDesktopImageInfo;

typedef struct {
    uint32_t infoType, id;
    LUID adapterId;
    union { DCVideoSignalInfo target; DCSourceMode source; DCDesktopImageInfo desktop; } u;
} DCModeInfo;

typedef struct { LUID adapterId; uint32_t id, modeInfoIdx, statusFlags; } DCPathSourceInfo;
typedef struct {
    LUID adapterId;
    uint32_t id, modeInfoIdx, outputTechnology, rotation, scaling;
    DCRational refreshRate;
    uint32_t scanLineOrdering;
    int32_t targetAvailable;
    uint32_t statusFlags;
} DCPathTargetInfo;
typedef struct { DCPathSourceInfo sourceInfo; DCPathTargetInfo targetInfo; uint32_t flags; } DCPathInfo;

typedef struct { uint32_t type, size; LUID adapterId; uint32_t id; } DCDeviceInfoHeader;
typedef struct { DCDeviceInfoHeader header; WCHAR viewGdiDeviceName[32]; } DCSourceDeviceName;
typedef struct {
    DCDeviceInfoHeader header;
    uint32_t flags, outputTechnology;
    uint16_t edidManufactureId, edidProductCodeId;
    uint32_t connectorInstance;
    WCHAR monitorFriendlyDeviceName[64];
    WCHAR monitorDevicePath[128];
} DCTargetDeviceName;
typedef struct { DCDeviceInfoHeader header; int32_t Width, Height; DCVideoSignalInfo TargetMode; } DCTargetPreferredMode;
typedef struct { DCDeviceInfoHeader header; WCHAR AdapterDevicePath[128]; } DCAdapterName;
typedef struct { DCDeviceInfoHeader header; uint32_t OutputTechnology; } DCTargetBaseType;

typedef struct {
    WCHAR dmDeviceName[32];
    int16_t dmSpecVersion, dmDriverVersion, dmSize, dmDriverExtra;
    uint32_t dmFields;
    POINTL dmPosition;
    uint32_t dmDisplayOrientation;
    int32_t dmDisplayFixedOutput;
    int16_t dmColor, dmDuplex, dmYResolution, dmTTOption, dmCollate;
    WCHAR dmFormName[32];
    int16_t dmLogPixels;
    int32_t dmBitsPerPel, dmPelsWidth, dmPelsHeight;
    uint32_t dmDisplayFlags;
    int32_t dmDisplayFrequency, dmICMMethod, dmICMIntent, dmMediaType, dmDitherType;
    int32_t dmReserved1, dmReserved2, dmPanningWidth, dmPanningHeight;
} DEVMODEW;

typedef struct {
    int32_t cb;
    WCHAR DeviceName[32];
    WCHAR DeviceString[128];
    int32_t StateFlags;
    WCHAR DeviceID[128];
    WCHAR DeviceKey[128];
} DISPLAY_DEVICEW;

typedef struct { void *hDc; uint32_t hAdapter; LUID AdapterLuid; uint32_t VidPnSourceId; } D3DKMT_OPENADAPTERFROMHDC;
typedef struct {
    uint32_t hAdapter, hDevice, Type, Flags;
    void *pPrivateDriverData;
    uint32_t PrivateDriverDataSize, hContext;
} D3DKMT_ESCAPE;
typedef struct { uint32_t hAdapter; } D3DKMT_CLOSEADAPTER;

typedef struct { int32_t cbSize; GUID ClassGuid; uint32_t DevInst; void *Reserved; } SP_DEVINFO_DATA;

/* ---------------------------------------------------------------- driver escape payloads */

#pragma pack(push, 1)
typedef struct {
    uint32_t ulReserved;
    uint16_t usEscapeVersion, usFileVersion;
    uint32_t ulMajorEscapeCode, uiMinorEscapeCode;
} GFX_ESCAPE_HEADER;

typedef struct { uint16_t EscapeVersion, FileVersion; } VERSION_ARGS;

typedef struct {
    uint32_t ulInUseVidMemSize, ulMaxVidMemSize, ulMinVidMemSize, ulSystemMemTotal;
    uint32_t ulskuFeatureList;
    uint32_t ulWDDMVer;
    uint8_t bVMSSupport;
    uint32_t versionType;
    uint8_t ucBuildNum[28];
    uint32_t ePlatformType, eChipsetFamily;
    uint32_t eCPU_ID;
} SYSTEM_INFO_ARGS;

typedef struct { uint32_t Action, eLocation; WCHAR name[260]; uint32_t dwValue; } REG_DWORD_ARGS;
typedef struct { uint32_t Action, eLocation; WCHAR name[260]; uint32_t dwSize; uint8_t buffer[2048]; } REG_BINARY_ARGS;

typedef struct { int32_t ulDisplayUID; uint32_t ulEdidBlockNum; uint8_t EdidData[128]; } EDID_ARGS;
typedef struct { uint32_t ulescDetectDeviceFlags, nDisplays; } DETECT_ARGS;

typedef struct { uint16_t usCompensation; uint32_t CustomCompX, CustomCompY; } COMPENSATION;
typedef struct {
    uint16_t usSourceX, usSourceY, usRefreshRate;
    uint32_t eScanLineOrder;
    COMPENSATION stCompensationCaps, stCurrentCompensation;
} MODE_INFO;
typedef struct { uint32_t ulSourceId, ulTargetId, eModeInfoType; MODE_INFO stModeInfo; } PATH_INFO;
typedef struct { uint32_t eCollageConfig, ulNumOfPaths; PATH_INFO stPathInfo[3]; } TOPOLOGY;
typedef struct { TOPOLOGY stCuiTopology; uint32_t ulNumOfModes; } MODE_TABLE_ARGS;
typedef struct {
    uint32_t ulVSyncNumerator, ulVSyncDenominator, ulHSyncNumerator, ulHSyncDenominator;
    uint32_t ulPixelRate, ulHActive, ulVActive, ulHTotal, ulVTotal;
} RR_RATIONAL_INFO;
typedef struct { TOPOLOGY stTopology; RR_RATIONAL_INFO stRR_RationalInfo[3]; } CONVERT_RR_ARGS;
typedef struct { uint32_t eOperation, bCollage, ulErr; } COLLAGE_ARGS;
typedef struct { uint32_t ulSpecificConfig, ulNumOfValidConfigs; } VALID_CONFIGS_ARGS;
typedef struct { uint32_t Operation; TOPOLOGY stTopology; uint32_t ulError; uint32_t ulValidatePathError[3]; } VALIDATE_ARGS;

typedef struct { uint16_t Red[1024], Green[1024], Blue[1024]; uint16_t usValidEntries; } GAMMA;
typedef struct { int32_t ulDeviceUID; uint32_t eLUTType; GAMMA GammaData; } GAMMA_ARGS;

typedef struct {
    uint32_t eMatrixType, eCSCOperationType;
    int32_t ulDisplayID;
    uint32_t bCSCFeatureSupport, bIsWGFeatureSuported;
    uint32_t eCSCMode;
    float flCSCCoefecients[9];
} CSC_ARGS;
typedef struct { uint16_t x, y; } CHROMATICITY;
typedef struct {
    uint32_t eFlag, bEnable, bEnableGamutExpansion, bIsGamutExpansionEnabled;
    CHROMATICITY Red, Green, Blue, White;
    float flCSCCoefecients[36];
    float flGELUTCoefficients[17];
} WG_PARAMS;
typedef struct {
    uint32_t eMatrixType, eCSCOperationType;
    int32_t ulDisplayID;
    uint32_t bIsWGFeatureSuported, bIsNarrowGamutFeatureSuported;
    WG_PARAMS stCustomWGParams;
} CSC_WG_ARGS;
typedef struct { int32_t ulDisplayUID; uint32_t OpType, bEnablePreference, eColorspace; } COLORSPACE_ARGS;

typedef struct {
    uint8_t OldVersion;
    uint32_t Operation, OpType, PwrSrcType;
    uint32_t ParamPwrSrcType, PowerPlan;
    int32_t Supported, Enabled;
    uint32_t UserMaximumAggrLevel, NumOfAvailableAggrLevel;
    uint8_t IsEPSMSupported, IsEPSMEnabled;
    uint32_t DpsParamsReturnCode, BaseLowRefreshRate, LastUserSelectedModeSetRR, NumOfRefreshRates;
    uint32_t DpsRefreshRate[10];
    int32_t IsMFD, IsSupportForStaticDRRS;
} POWER_ARGS;

typedef struct { uint32_t eCustomModeType; uint8_t modeData[23]; } CUSTOM_MODE;
typedef struct {
    uint16_t usXRes, usYRes;
    uint8_t ucRRValue, ucBppMask, ucUnderScanPerct, ucScanTypeMask;
    uint32_t eTimingStd;
} STANDARD_MODE;
typedef struct {
    uint16_t usHActive, usHFrontPorch, usHBackPorch, usHSyncWidth, usHScanRate;
    uint16_t usVActive, usVFrontPorch, usVBackPorch, usVSyncWidth, usVScanRate;
    uint8_t ucBppMask, ucPolarityMask, ucScanTypeMask;
} DETAILED_MODE;
typedef struct { int32_t ulDisplayID; CUSTOM_MODE stCustomMode; uint32_t eReturnValue; } ADD_CUSTOM_MODE_ARGS;
typedef struct { int32_t ulDisplayID; uint32_t ulNumberOfCustomModes, eReturnValue; } CUSTOM_MODES_ARGS;

typedef struct {
    uint32_t ulDisplayUID;
    GUID guid;
    uint32_t dwCommand, uiTypeCode, uiLength, dwFlags, bITContent;
    uint8_t caps[4];
    uint32_t dwITContentType, dwQuantRange, dwAspectRatio;
} DISPLAY_PARAM_ARGS;
typedef struct { int32_t ulDisplayUID; uint32_t eCustomScalingOpType, ulCustomScalingX, ulCustomScalingY; } CUSTOM_SCALING_ARGS;
#pragma pack(pop)

_Static_assert(sizeof(DCPathInfo) == 72, "DCPathInfo");
_Static_assert(sizeof(DCModeInfo) == 64, "DCModeInfo");
_Static_assert(sizeof(DEVMODEW) == 220, "DEVMODE");
_Static_assert(sizeof(DISPLAY_DEVICEW) == 840, "DISPLAY_DEVICE");
_Static_assert(sizeof(DCTargetPreferredMode) == 80, "DCTargetPreferredMode");
_Static_assert(sizeof(SYSTEM_INFO_ARGS) == 69, "CUI_ESC_GET_SYSTEM_INFO_ARGS");
_Static_assert(sizeof(TOPOLOGY) == 134, "CUI_ESC_TOPOLOGY");
_Static_assert(sizeof(CSC_WG_ARGS) == 264, "CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG");
_Static_assert(sizeof(POWER_ARGS) == 103, "COM_ESC_POWER_CONSERVATION_ARGS");
_Static_assert(sizeof(CUSTOM_MODE) == 27, "CUI_ESC_CUSTOM_MODE");
_Static_assert(sizeof(DISPLAY_PARAM_ARGS) == 56, "CUI_ESC_GET_SET_DISPLAY_PARAM_ARGS");

/* ---------------------------------------------------------------- constants */

#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_NOT_SUPPORTED 50
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_MOD_NOT_FOUND 126
#define ERROR_PROC_NOT_FOUND 127
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_HOTKEY_ALREADY_REGISTERED 1409
#define ERROR_HOTKEY_NOT_REGISTERED 1419

#define STATUS_SUCCESS 0x00000000u
#define STATUS_UNSUCCESSFUL 0xC0000001u
#define STATUS_INVALID_PARAMETER 0xC000000Du
#define STATUS_NOT_SUPPORTED 0xC00000BBu

#define QDC_ALL_PATHS 0x1
#define QDC_ONLY_ACTIVE_PATHS 0x2
#define QDC_DATABASE_CURRENT 0x4
#define QDC_VIRTUAL_MODE_AWARE 0x10
#define SDC_APPLY 0x80
#define SDC_ALLOW_CHANGES 0x400
#define SDC_VIRTUAL_MODE_AWARE 0x8000
#define PATH_ACTIVE 0x1
#define PATH_SUPPORT_VIRTUAL_MODE 0x8
#define MODE_SOURCE 1
#define MODE_TARGET 2
#define MODE_DESKTOP_IMAGE 3
#define INVALID_INDEX 0xffffffffu

#define ROTATE0 1
#define SCALING_NATIVE 1
#define SCALING_CENTER 2
#define SCALING_STRETCH 3
#define SCALING_ASPECT 4
#define SCALING_CUSTOM 5

#define TECH_HDMI 5
#define TECH_DISPLAYPORT_EMBEDDED 11

#define NMON 2
#define NSRC 4
#define MAX_CUSTOM 8
#define DC_HANDLE ((void *)0x0dc0)
#define ADAPTER_HANDLE 0x40000200u
static const LUID ADAPTER_LUID = { 0x0000a3f1, 0 };

#define ADAPTER_NAME "Virtual Gen9 Graphics"
#define ADAPTER_PNP "PCI\\VEN_8086&DEV_5917&SUBSYS_00008086&REV_07"
#define ADAPTER_PATH "\\\\?\\PCI#VEN_8086&DEV_5917&SUBSYS_00008086&REV_07#3&11583659&0&10#{5b45201d-f2f2-4f3b-85bb-30ff1f953599}"

/* ---------------------------------------------------------------- the fixed hardware */

struct mode { uint16_t w, h, rr; };

static const struct mode internal_modes[] = {
    {1920, 1080, 60}, {1680, 1050, 60}, {1600, 900, 60}, {1440, 900, 60}, {1400, 1050, 60}, {1366, 768, 60},
    {1280, 1024, 60}, {1280, 800, 60}, {1280, 720, 60}, {1024, 768, 60}, {800, 600, 60},
};
static const struct mode external_modes[] = {
    {2560, 1440, 60}, {2560, 1440, 30}, {1920, 1080, 60}, {1920, 1080, 50}, {1920, 1080, 30}, {1680, 1050, 60},
    {1600, 900, 60}, {1280, 1024, 75}, {1280, 1024, 60}, {1280, 720, 60}, {1280, 720, 50}, {1024, 768, 75},
    {1024, 768, 60}, {800, 600, 75}, {800, 600, 60},
};

/* A monitor as the hardware has it; modes[0] is its preferred (native) mode. */
struct monitor_info {
    uint32_t uid;                /* target id and display UID (bits 16-23: the display type) */
    uint32_t tech;               /* DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY */
    const char *pnp;             /* EDID manufacturer */
    uint16_t product;
    const char *name;            /* EDID monitor name */
    const char *friendly;        /* the OS's friendly name; empty for the built-in panel */
    int width_cm, height_cm;
    uint32_t colorspace;         /* CUI_ESC_COLORSPACE_SUPPORTED: 0 none, 2 YCbCr */
    int narrow_gamut, infoframes;
    const struct mode *modes;
    int nmodes;
};

static const struct monitor_info monitors[NMON] = {
    { 0x000B0400, TECH_DISPLAYPORT_EMBEDDED, "VRT", 0x1401, "VIRTUAL EDP", "", 31, 17, 0, 1, 0,
      internal_modes, sizeof internal_modes / sizeof internal_modes[0] },
    { 0x00060300, TECH_HDMI, "VRT", 0x2701, "VIRTUAL HDMI", "VIRTUAL HDMI", 60, 34, 2, 0, 1,
      external_modes, sizeof external_modes / sizeof external_modes[0] },
};

/* sRGB primaries and white point, x and y times 1024 */
static const CHROMATICITY srgb[4] = { {655, 338}, {307, 614}, {154, 61}, {320, 337} };

/* ---------------------------------------------------------------- the machine state */

struct monitor_state {
    int32_t active;
    uint32_t source;                 /* source id while active */
    int32_t width, height, x, y;     /* desktop (source mode) */
    uint32_t target_w, target_h;     /* active size of the signal */
    uint32_t refresh, interlaced;
    uint32_t rotation, scaling;
    int32_t has_desktop;
    DCDesktopImageInfo desktop;
    uint32_t n_custom;
    CUSTOM_MODE custom[MAX_CUSTOM];
    uint32_t custom_scaling, custom_x, custom_y;
    GAMMA gamma;
    uint32_t csc_mode;
    float csc[9];
    WG_PARAMS wg[3];                 /* wide gamut, narrow gamut, gamut expansion LUT */
    uint32_t ycbcr;
    uint32_t it_content, it_content_type, quant_range, aspect_ratio;
};

struct power_state { int32_t enabled; uint32_t dpst_level; uint8_t epsm; uint32_t base_low_rr; };

struct machine {
    char magic[8];
    uint32_t size;
    uint32_t display_changes;
    uint32_t collage;
    struct monitor_state mon[NMON];
    struct power_state power[2][3];  /* [AC, DC][disable, better, best power savings] */
    uint32_t n_dword, n_binary, n_power;
    struct { uint32_t location; char name[128]; uint32_t value; } dword[64];
    struct { uint32_t location; char name[128]; uint32_t size; uint8_t data[2048]; } binary[32];
    struct { GUID scheme, subgroup, setting; uint32_t dc, value; } power_value[32];
    uint32_t on_battery;             /* power source: 0 AC (the start), 1 battery */
};

#define MAGIC "WINAPI1"

/* Power features (bits as EscapeCallGen9.ParsePowerFeatures reads them) */
#define PF_DPST 0x2
#define PF_FBC 0x10
#define PF_DPS 0x40
#define PF_PSR 0x100
#define PF_DFPS 0x800
#define PF_SUPPORTED (PF_DPST | PF_FBC | PF_DPS | PF_PSR | PF_DFPS)

static void identity_gamma(GAMMA *g)
{
    for (int i = 0; i < 1024; i++)
        g->Red[i] = g->Green[i] = g->Blue[i] = (uint16_t)(i * 65535 / 1023);
    g->usValidEntries = 1024;
}

static void init_machine(struct machine *m)
{
    memset(m, 0, sizeof *m);
    memcpy(m->magic, MAGIC, sizeof MAGIC);
    m->size = sizeof *m;
    int x = 0;
    for (int i = 0; i < NMON; i++) {
        struct monitor_state *s = &m->mon[i];
        const struct mode *native = &monitors[i].modes[0];
        s->active = 1;
        s->source = i;
        s->width = s->target_w = native->w;
        s->height = s->target_h = native->h;
        s->x = x;
        x += native->w;
        s->refresh = native->rr;
        s->rotation = ROTATE0;
        s->scaling = SCALING_ASPECT;
        s->custom_x = s->custom_y = 100;
        identity_gamma(&s->gamma);
        s->csc_mode = 1;
        s->csc[0] = s->csc[4] = s->csc[8] = 1.0f;
        for (int w = 0; w < 3; w++) {
            s->wg[w].Red = srgb[0];
            s->wg[w].Green = srgb[1];
            s->wg[w].Blue = srgb[2];
            s->wg[w].White = srgb[3];
        }
        s->aspect_ratio = 2;
    }
    for (int src = 0; src < 2; src++)
        for (int plan = 0; plan < 3; plan++) {
            struct power_state *p = &m->power[src][plan];
            p->enabled = plan == 0 ? PF_FBC : plan == 1 ? (PF_DPST | PF_FBC | PF_DPS | PF_PSR) : PF_SUPPORTED;
            p->dpst_level = plan == 2 ? 5 : 3;
            p->base_low_rr = 48;
        }
    /* The driver's registry holds the lock-display value (off), as a driver that supports it does. */
    m->n_dword = 1;
    snprintf(m->dword[0].name, sizeof m->dword[0].name, "LockDisplayConfig");
}

/* ---------------------------------------------------------------- state file */

static pthread_mutex_t state_mutex = PTHREAD_MUTEX_INITIALIZER;
static struct machine state;
static int state_fd = -1;

static void state_dir(char *dir, size_t n)
{
    const char *env = getenv("WINAPI_STATE_DIR");
    if (env && *env) {
        snprintf(dir, n, "%s", env);
        return;
    }
    env = getenv("XDG_DATA_HOME");
    if (env && *env)
        snprintf(dir, n, "%s/winapi", env);
    else
        snprintf(dir, n, "%s/.local/share/winapi", getenv("HOME") ? getenv("HOME") : "/tmp");
}

static void make_dirs(const char *dir)
{
    char path[4096];
    snprintf(path, sizeof path, "%s", dir);
    for (char *p = path + 1; *p; p++)
        if (*p == '/') {
            *p = 0;
            mkdir(path, 0755);
            *p = '/';
        }
    mkdir(path, 0755);
}

/* Locks the machine state and reads it; a missing or foreign file starts a new machine. */
static struct machine *lock_state(void)
{
    char dir[4096], path[4200];
    pthread_mutex_lock(&state_mutex);
    state_dir(dir, sizeof dir);
    make_dirs(dir);
    snprintf(path, sizeof path, "%s/machine.state", dir);
    state_fd = open(path, O_RDWR | O_CREAT, 0644);
    if (state_fd >= 0)
        flock(state_fd, LOCK_EX);
    if (state_fd < 0 || pread(state_fd, &state, sizeof state, 0) != (ssize_t)sizeof state ||
        memcmp(state.magic, MAGIC, sizeof MAGIC) != 0 || state.size != sizeof state) {
        init_machine(&state);
        if (state_fd >= 0 && pwrite(state_fd, &state, sizeof state, 0) != (ssize_t)sizeof state)
            perror("winapi: machine.state");
    }
    return &state;
}

static void unlock_state(int changed)
{
    if (state_fd >= 0) {
        if (changed && pwrite(state_fd, &state, sizeof state, 0) != (ssize_t)sizeof state)
            perror("winapi: machine.state");
        close(state_fd);
        state_fd = -1;
    }
    pthread_mutex_unlock(&state_mutex);
}

/* ---------------------------------------------------------------- helpers */

static __thread uint32_t last_error;

static void set_error(uint32_t error)
{
    last_error = error;
    errno = (int)error; /* Mono keeps errno as the last Win32 error of SetLastError imports */
}

static void to_wide(WCHAR *dst, size_t n, const char *src)
{
    size_t i = 0;
    for (; src[i] && i + 1 < n; i++)
        dst[i] = (unsigned char)src[i];
    dst[i] = 0;
}

static void from_wide(char *dst, size_t n, const WCHAR *src)
{
    size_t i = 0;
    for (; src && src[i] && i + 1 < n; i++)
        dst[i] = src[i] < 128 ? (char)src[i] : '?';
    dst[i] = 0;
}

static int find_monitor(uint32_t uid)
{
    for (int i = 0; i < NMON; i++)
        if (monitors[i].uid == uid)
            return i;
    return -1;
}

static int portrait(uint32_t rotation) { return rotation == 2 || rotation == 4; }

/* Mode i of a monitor: its fixed modes, then the custom modes added through the escape. */
static int mode_count(const struct machine *m, int mi) { return monitors[mi].nmodes + (int)m->mon[mi].n_custom; }

static struct mode get_mode(const struct machine *m, int mi, int i, int *interlaced)
{
    struct mode md = {0, 0, 0};
    *interlaced = 0;
    if (i < monitors[mi].nmodes)
        return monitors[mi].modes[i];
    const CUSTOM_MODE *c = &m->mon[mi].custom[i - monitors[mi].nmodes];
    if (c->eCustomModeType == 1) {
        STANDARD_MODE s;
        memcpy(&s, c->modeData, sizeof s);
        md.w = s.usXRes, md.h = s.usYRes, md.rr = s.ucRRValue;
        *interlaced = (s.ucScanTypeMask & 2) != 0;
    } else {
        DETAILED_MODE d;
        memcpy(&d, c->modeData, sizeof d);
        md.w = d.usHActive, md.h = d.usVActive, md.rr = d.usVScanRate / 100;
        *interlaced = (d.ucScanTypeMask & 2) != 0;
    }
    return md;
}

/* Whether the monitor has the size (any refresh when rr is 0). */
static int has_mode(const struct machine *m, int mi, uint32_t w, uint32_t h, uint32_t rr)
{
    int interlaced;
    for (int i = 0; i < mode_count(m, mi); i++) {
        struct mode md = get_mode(m, mi, i, &interlaced);
        if (md.w == w && md.h == h && (rr == 0 || md.rr == rr))
            return 1;
    }
    return 0;
}

static uint32_t best_refresh(const struct machine *m, int mi, uint32_t w, uint32_t h)
{
    uint32_t best = 0;
    int interlaced;
    for (int i = 0; i < mode_count(m, mi); i++) {
        struct mode md = get_mode(m, mi, i, &interlaced);
        if (md.w == w && md.h == h && md.rr > best)
            best = md.rr;
    }
    return best;
}

/* The signal timing of a mode: 160 pixels of horizontal and 45 lines of vertical blanking. */
static void timing(uint32_t w, uint32_t h, uint32_t rr, int interlaced, DCVideoSignalInfo *t)
{
    memset(t, 0, sizeof *t);
    t->totalCx = w + 160;
    t->totalCy = h + 45;
    t->pixelRate = (uint64_t)t->totalCx * t->totalCy * rr;
    t->hSyncFreq.numerator = (uint32_t)t->pixelRate;
    t->hSyncFreq.denominator = t->totalCx;
    t->vSyncFreq.numerator = rr;
    t->vSyncFreq.denominator = 1;
    t->activeCx = w;
    t->activeCy = h;
    t->videoStandard = 255;
    t->scanLineOrdering = interlaced ? 2 : 1;
}

static void gdi_name(char *buf, size_t n, uint32_t source) { snprintf(buf, n, "\\\\.\\DISPLAY%u", source + 1); }

static void monitor_path(char *buf, size_t n, int mi)
{
    snprintf(buf, n, "\\\\?\\DISPLAY#%s%04X#5&1a2b3c4d&0&UID%u#{e6f07b5f-ee97-4a90-b076-33f57bf4eaa7}",
             monitors[mi].pnp, monitors[mi].product, monitors[mi].uid);
}

/* The active monitor that shows a GDI source name ("\\.\DISPLAY2"); NULL names the primary. */
static int monitor_by_gdi_name(const struct machine *m, const WCHAR *wname)
{
    char name[64];
    from_wide(name, sizeof name, wname);
    for (int i = 0; i < NMON; i++) {
        char gdi[32];
        if (!m->mon[i].active)
            continue;
        gdi_name(gdi, sizeof gdi, m->mon[i].source);
        if (wname ? strcasecmp(gdi, name) == 0 : (m->mon[i].x == 0 && m->mon[i].y == 0))
            return i;
    }
    return -1;
}

/* ---------------------------------------------------------------- EDID */

static void put_std_timing(uint8_t *p, const struct mode *md)
{
    int aspect = md->w * 10 == md->h * 16 ? 0 : md->w * 3 == md->h * 4 ? 1 : md->w * 4 == md->h * 5 ? 2
                 : md->w * 9 == md->h * 16 ? 3 : -1;
    if (aspect < 0 || md->rr < 60 || md->rr > 123 || md->w > 2288)
        return;
    p[0] = (uint8_t)(md->w / 8 - 31);
    p[1] = (uint8_t)(aspect << 6 | (md->rr - 60));
}

static void put_descriptor(uint8_t *p, uint8_t tag, const char *text)
{
    p[3] = tag;
    memset(p + 5, ' ', 13);
    size_t n = strlen(text);
    memcpy(p + 5, text, n);
    if (n < 13)
        p[5 + n] = '\n';
}

/* The 128-byte EDID base block of a monitor, built from its description. */
static void build_edid(int mi, uint8_t *e)
{
    const struct monitor_info *info = &monitors[mi];
    const struct mode *native = &info->modes[0];
    memset(e, 0, 128);
    memcpy(e, "\x00\xff\xff\xff\xff\xff\xff\x00", 8);
    uint16_t mfg = (uint16_t)((info->pnp[0] - '@') << 10 | (info->pnp[1] - '@') << 5 | (info->pnp[2] - '@'));
    e[8] = mfg >> 8, e[9] = mfg & 0xff;
    e[10] = info->product & 0xff, e[11] = info->product >> 8;
    memcpy(e + 12, &info->uid, 4);
    e[16] = 1, e[17] = 30; /* week 1 of 2020 */
    e[18] = 1, e[19] = 4;
    e[20] = info->tech == TECH_HDMI ? 0xA2 : 0xA5; /* digital, 8 bits a colour, HDMI-a or DisplayPort */
    e[21] = (uint8_t)info->width_cm, e[22] = (uint8_t)info->height_cm;
    e[23] = 120; /* gamma 2.2 */
    e[24] = info->colorspace ? 0xEE : 0x06;
    const CHROMATICITY *c = srgb;
    e[25] = (uint8_t)((c[0].x & 3) << 6 | (c[0].y & 3) << 4 | (c[1].x & 3) << 2 | (c[1].y & 3));
    e[26] = (uint8_t)((c[2].x & 3) << 6 | (c[2].y & 3) << 4 | (c[3].x & 3) << 2 | (c[3].y & 3));
    for (int i = 0; i < 4; i++)
        e[27 + 2 * i] = (uint8_t)(c[i].x >> 2), e[28 + 2 * i] = (uint8_t)(c[i].y >> 2);
    memset(e + 38, 0x01, 16);
    for (int i = 1, n = 0; i < info->nmodes && n < 8; i++) {
        put_std_timing(e + 38 + 2 * n, &info->modes[i]);
        if (e[38 + 2 * n] != 0x01)
            n++;
    }
    /* detailed timing of the preferred mode */
    uint8_t *d = e + 54;
    DCVideoSignalInfo t;
    timing(native->w, native->h, native->rr, 0, &t);
    uint32_t clock = (uint32_t)((t.pixelRate + 5000) / 10000), hblank = 160, vblank = 45;
    uint32_t hmm = info->width_cm * 10, vmm = info->height_cm * 10;
    d[0] = clock & 0xff, d[1] = clock >> 8;
    d[2] = native->w & 0xff, d[3] = hblank & 0xff, d[4] = (uint8_t)((native->w >> 8) << 4 | hblank >> 8);
    d[5] = native->h & 0xff, d[6] = vblank & 0xff, d[7] = (uint8_t)((native->h >> 8) << 4 | vblank >> 8);
    d[8] = 48, d[9] = 32, d[10] = 3 << 4 | 5, d[11] = 0; /* front porch and sync widths */
    d[12] = hmm & 0xff, d[13] = vmm & 0xff, d[14] = (uint8_t)((hmm >> 8) << 4 | vmm >> 8);
    d[17] = 0x1E;
    put_descriptor(e + 72, 0xFC, info->name);
    uint8_t *r = e + 90; /* range limits */
    r[3] = 0xFD, r[5] = 24, r[6] = 75, r[7] = 30, r[8] = 160, r[9] = 60, r[10] = 0x01, r[11] = 0x0A;
    memset(r + 12, ' ', 6);
    char serial[16];
    snprintf(serial, sizeof serial, "%08X", info->uid);
    put_descriptor(e + 108, 0xFF, serial);
    uint8_t sum = 0;
    for (int i = 0; i < 127; i++)
        sum += e[i];
    e[127] = (uint8_t)(0x100 - sum);
}

/* ---------------------------------------------------------------- user32: hotkeys, notifications, DC */

static struct { void *hwnd; int32_t id, modifiers, vk; } hotkeys[64];
static int n_hotkeys;
static pthread_mutex_t hotkey_mutex = PTHREAD_MUTEX_INITIALIZER;

EXPORT int32_t SendMessage(void *hwnd, int32_t msg, void *wparam, void *lparam)
{
    (void)hwnd, (void)msg, (void)wparam, (void)lparam;
    return 0; /* no window of this process can be reached from here */
}

EXPORT int32_t RegisterHotKey(void *hwnd, int32_t id, int32_t modifiers, int32_t vk)
{
    int ok = 1;
    pthread_mutex_lock(&hotkey_mutex);
    for (int i = 0; i < n_hotkeys; i++)
        if ((hotkeys[i].hwnd == hwnd && hotkeys[i].id == id) ||
            ((hotkeys[i].modifiers & ~0x4000) == (modifiers & ~0x4000) && hotkeys[i].vk == vk))
            ok = 0;
    if (ok && n_hotkeys < 64) {
        hotkeys[n_hotkeys].hwnd = hwnd, hotkeys[n_hotkeys].id = id;
        hotkeys[n_hotkeys].modifiers = modifiers, hotkeys[n_hotkeys].vk = vk;
        n_hotkeys++;
    } else {
        ok = 0;
        set_error(ERROR_HOTKEY_ALREADY_REGISTERED);
    }
    pthread_mutex_unlock(&hotkey_mutex);
    return ok;
}

EXPORT int32_t UnregisterHotKey(void *hwnd, int32_t id)
{
    int ok = 0;
    pthread_mutex_lock(&hotkey_mutex);
    for (int i = 0; i < n_hotkeys; i++)
        if (hotkeys[i].hwnd == hwnd && hotkeys[i].id == id) {
            hotkeys[i] = hotkeys[--n_hotkeys];
            ok = 1;
            break;
        }
    pthread_mutex_unlock(&hotkey_mutex);
    if (!ok)
        set_error(ERROR_HOTKEY_NOT_REGISTERED);
    return ok;
}

/* The keyboard: WinapiPressHotKey (from any process) leaves one key press, modifiers and virtual
 * key, in the file "hotkey" of the state folder; WinapiTakeHotKey takes it in the process that
 * registered that hotkey and returns the hotkey's id (-1: no press for this process), which the
 * caller delivers to its window as WM_HOTKEY. */
static void hotkey_path(char *path, size_t n)
{
    char dir[4096];
    state_dir(dir, sizeof dir);
    make_dirs(dir);
    snprintf(path, n, "%s/hotkey", dir);
}

EXPORT int32_t WinapiPressHotKey(int32_t modifiers, int32_t vk)
{
    char path[4200];
    hotkey_path(path, sizeof path);
    FILE *f = fopen(path, "w");
    if (!f)
        return 0;
    fprintf(f, "%d %d\n", modifiers, vk);
    return fclose(f) == 0;
}

EXPORT int32_t WinapiTakeHotKey(void)
{
    char path[4200];
    int32_t modifiers, vk, id = -1;
    hotkey_path(path, sizeof path);
    pthread_mutex_lock(&state_mutex);
    FILE *f = fopen(path, "r");
    if (f) {
        int fd = fileno(f);
        flock(fd, LOCK_EX);
        if (fscanf(f, "%d %d", &modifiers, &vk) == 2) {
            pthread_mutex_lock(&hotkey_mutex);
            for (int i = 0; i < n_hotkeys; i++)
                if ((hotkeys[i].modifiers & ~0x4000) == (modifiers & ~0x4000) && hotkeys[i].vk == vk)
                    id = hotkeys[i].id;
            pthread_mutex_unlock(&hotkey_mutex);
            if (id >= 0)
                unlink(path);
        }
        fclose(f);
    }
    pthread_mutex_unlock(&state_mutex);
    return id;
}

static intptr_t notification_handles = 0x7000;

EXPORT void *RegisterDeviceNotification(void *recipient, void *filter, int32_t flags)
{
    (void)flags;
    if (!recipient || !filter || *(int32_t *)filter < 12) {
        set_error(ERROR_INVALID_PARAMETER);
        return NULL;
    }
    return (void *)__sync_add_and_fetch(&notification_handles, 4);
}

EXPORT void *RegisterPowerSettingNotification(void *recipient, const GUID *setting, int32_t flags)
{
    (void)flags;
    if (!recipient || !setting) {
        set_error(ERROR_INVALID_PARAMETER);
        return NULL;
    }
    return (void *)__sync_add_and_fetch(&notification_handles, 4);
}

typedef struct {
    uint8_t ACLineStatus, BatteryFlag, BatteryLifePercent, SystemStatusFlag;
    uint32_t BatteryLifeTime, BatteryFullLifeTime;
} SYSTEM_POWER_STATUS;

EXPORT int32_t GetSystemPowerStatus(SYSTEM_POWER_STATUS *status)
{
    if (!status) {
        set_error(ERROR_INVALID_PARAMETER);
        return 0;
    }
    uint32_t on_battery = lock_state()->on_battery;
    unlock_state(0);
    status->ACLineStatus = on_battery ? 0 : 1;
    status->BatteryFlag = 255; /* unknown */
    status->BatteryLifePercent = 255;
    status->SystemStatusFlag = 0;
    status->BatteryLifeTime = status->BatteryFullLifeTime = 0xFFFFFFFFu;
    return 1;
}

/* Plugs the machine in (0) or runs it on its battery (1). */
EXPORT void WinapiSetPowerSource(int32_t on_battery)
{
    struct machine *m = lock_state();
    int changed = m->on_battery != (on_battery != 0);
    m->on_battery = on_battery != 0;
    unlock_state(changed);
}

EXPORT void *GetDC(void *hwnd)
{
    (void)hwnd;
    return DC_HANDLE;
}

EXPORT int32_t ReleaseDC(void *hwnd, void *hdc)
{
    (void)hwnd;
    return hdc == DC_HANDLE;
}

/* ---------------------------------------------------------------- user32: display settings */

#define DM_POSITION 0x20
#define DM_DISPLAYORIENTATION 0x80
#define DM_BITSPERPEL 0x40000
#define DM_PELSWIDTH 0x80000
#define DM_PELSHEIGHT 0x100000
#define DM_DISPLAYFLAGS 0x200000
#define DM_DISPLAYFREQUENCY 0x400000
#define DM_DISPLAYFIXEDOUTPUT 0x20000000

static void fill_devmode(DEVMODEW *dm, uint32_t source, uint32_t w, uint32_t h, uint32_t rr, int interlaced,
                         const struct monitor_state *s)
{
    char name[32];
    memset(dm, 0, sizeof *dm);
    gdi_name(name, sizeof name, source);
    to_wide(dm->dmDeviceName, 32, name);
    dm->dmSpecVersion = 0x0401;
    dm->dmSize = sizeof *dm;
    dm->dmFields = DM_BITSPERPEL | DM_PELSWIDTH | DM_PELSHEIGHT | DM_DISPLAYFLAGS | DM_DISPLAYFREQUENCY |
                   DM_POSITION | DM_DISPLAYORIENTATION | DM_DISPLAYFIXEDOUTPUT;
    dm->dmPosition.x = s->x;
    dm->dmPosition.y = s->y;
    dm->dmDisplayOrientation = s->rotation - 1;
    dm->dmDisplayFixedOutput = s->scaling == SCALING_STRETCH ? 1 : s->scaling == SCALING_CENTER ? 2 : 0;
    dm->dmBitsPerPel = 32;
    dm->dmPelsWidth = (int32_t)(portrait(s->rotation) ? h : w);
    dm->dmPelsHeight = (int32_t)(portrait(s->rotation) ? w : h);
    dm->dmDisplayFlags = interlaced ? 2 : 0;
    dm->dmDisplayFrequency = (int32_t)rr;
}

EXPORT int32_t EnumDisplaySettings(const WCHAR *device, int32_t mode_num, DEVMODEW *dm)
{
    struct machine *m = lock_state();
    int mi = monitor_by_gdi_name(m, device), ok = 0;
    if (mi >= 0 && dm) {
        const struct monitor_state *s = &m->mon[mi];
        if (mode_num < 0) {
            fill_devmode(dm, s->source, portrait(s->rotation) ? s->height : s->width,
                         portrait(s->rotation) ? s->width : s->height, s->refresh, s->interlaced, s);
            ok = 1;
        } else { /* the modes every monitor on the source has */
            for (int i = 0, n = 0; i < mode_count(m, mi) && !ok; i++) {
                int interlaced, shared = 1;
                struct mode md = get_mode(m, mi, i, &interlaced);
                for (int j = 0; j < NMON; j++)
                    if (j != mi && m->mon[j].active && m->mon[j].source == s->source && !has_mode(m, j, md.w, md.h, md.rr))
                        shared = 0;
                if (shared && n++ == mode_num) {
                    fill_devmode(dm, s->source, md.w, md.h, md.rr, interlaced, s);
                    ok = 1;
                }
            }
        }
    }
    unlock_state(0);
    return ok;
}

/* Applies the fields a device mode names to the source's monitors (both, when they show one desktop). */
EXPORT int32_t ChangeDisplaySettingsEx(const WCHAR *device, DEVMODEW *dm, void *hwnd, uint32_t flags, void *lparam)
{
    (void)hwnd, (void)lparam;
    struct machine *m = lock_state();
    int mi = monitor_by_gdi_name(m, device), result = 0;
    if (mi < 0 || !dm) {
        unlock_state(0);
        return -5; /* DISP_CHANGE_BADPARAM */
    }
    struct monitor_state next[NMON];
    memcpy(next, m->mon, sizeof next);
    for (int i = 0; i < NMON; i++) {
        struct monitor_state *s = &next[i];
        if (!s->active || s->source != m->mon[mi].source)
            continue;
        if (dm->dmFields & DM_DISPLAYORIENTATION)
            s->rotation = dm->dmDisplayOrientation + 1;
        if (dm->dmFields & DM_PELSWIDTH)
            s->width = dm->dmPelsWidth;
        if (dm->dmFields & DM_PELSHEIGHT)
            s->height = dm->dmPelsHeight;
        if (dm->dmFields & DM_DISPLAYFREQUENCY)
            s->refresh = (uint32_t)dm->dmDisplayFrequency;
        if (dm->dmFields & DM_POSITION)
            s->x = dm->dmPosition.x, s->y = dm->dmPosition.y;
        s->target_w = portrait(s->rotation) ? s->height : s->width;
        s->target_h = portrait(s->rotation) ? s->width : s->height;
        s->has_desktop = 0;
        if (s->rotation < 1 || s->rotation > 4 || !has_mode(m, i, s->target_w, s->target_h, 0))
            result = -2; /* DISP_CHANGE_BADMODE */
        else if (!has_mode(m, i, s->target_w, s->target_h, s->refresh))
            s->refresh = best_refresh(m, i, s->target_w, s->target_h);
    }
    int changed = result == 0 && !(flags & 0x2 /* CDS_TEST */) && memcmp(next, m->mon, sizeof next) != 0;
    if (changed) {
        memcpy(m->mon, next, sizeof next);
        m->display_changes++;
    }
    unlock_state(changed);
    return result;
}

EXPORT int32_t EnumDisplayDevices(const WCHAR *device, int32_t dev_num, DISPLAY_DEVICEW *dd, uint32_t flags)
{
    char buf[256];
    int ok = 0;
    if (!dd || dd->cb < (int32_t)sizeof *dd || dev_num < 0)
        return 0;
    struct machine *m = lock_state();
    int32_t cb = dd->cb;
    memset(dd, 0, sizeof *dd);
    dd->cb = cb;
    if (!device && dev_num < NSRC) { /* the adapter's sources */
        gdi_name(buf, sizeof buf, (uint32_t)dev_num);
        to_wide(dd->DeviceName, 32, buf);
        to_wide(dd->DeviceString, 128, ADAPTER_NAME);
        to_wide(dd->DeviceID, 128, ADAPTER_PNP);
        snprintf(buf, sizeof buf, "\\Registry\\Machine\\System\\CurrentControlSet\\Control\\Video\\"
                 "{7c1e6c53-2f1a-4b6e-9d0e-3a5c1d2e4f60}\\%04d", dev_num);
        to_wide(dd->DeviceKey, 128, buf);
        for (int i = 0; i < NMON; i++)
            if (m->mon[i].active && m->mon[i].source == (uint32_t)dev_num)
                dd->StateFlags |= 0x1 | (m->mon[i].x == 0 && m->mon[i].y == 0 ? 0x4 : 0);
        ok = 1;
    } else if (device) { /* the monitors on one source */
        char name[64];
        from_wide(name, sizeof name, device);
        for (int i = 0, n = 0; i < NMON && !ok; i++) {
            gdi_name(buf, sizeof buf, m->mon[i].source);
            if (!m->mon[i].active || strcasecmp(buf, name) != 0 || n++ != dev_num)
                continue;
            snprintf(buf, sizeof buf, "%s\\Monitor%d", name, dev_num);
            to_wide(dd->DeviceName, 32, buf);
            to_wide(dd->DeviceString, 128, *monitors[i].friendly ? monitors[i].friendly : "Generic PnP Monitor");
            dd->StateFlags = 0x3;
            if (flags & 1) /* EDD_GET_DEVICE_INTERFACE_NAME */
                monitor_path(buf, sizeof buf, i);
            else
                snprintf(buf, sizeof buf, "MONITOR\\%s%04X\\{4d36e96e-e325-11ce-bfc1-08002be10318}\\%04d",
                         monitors[i].pnp, monitors[i].product, i);
            to_wide(dd->DeviceID, 128, buf);
            snprintf(buf, sizeof buf, "\\Registry\\Machine\\System\\CurrentControlSet\\Control\\Class\\"
                     "{4d36e96e-e325-11ce-bfc1-08002be10318}\\%04d", i);
            to_wide(dd->DeviceKey, 128, buf);
            ok = 1;
        }
    }
    unlock_state(0);
    return ok;
}

/* ---------------------------------------------------------------- user32: display configuration */

EXPORT uint32_t GetDisplayConfigBufferSizes(uint32_t flags, uint32_t *num_paths, uint32_t *num_modes)
{
    uint32_t kind = flags & (QDC_ALL_PATHS | QDC_ONLY_ACTIVE_PATHS | QDC_DATABASE_CURRENT);
    if (!num_paths || !num_modes || (kind != QDC_ALL_PATHS && kind != QDC_ONLY_ACTIVE_PATHS && kind != QDC_DATABASE_CURRENT))
        return ERROR_INVALID_PARAMETER;
    struct machine *m = lock_state();
    uint32_t n = 0;
    for (int i = 0; i < NMON; i++)
        if (kind == QDC_ALL_PATHS || m->mon[i].active)
            n++;
    unlock_state(0);
    *num_paths = n;
    *num_modes = n * 3; /* room for a source, a target and a desktop image mode per path */
    return ERROR_SUCCESS;
}

static uint32_t scaling_to_compensation(uint32_t scaling)
{
    return scaling == SCALING_CENTER ? 1 : scaling == SCALING_STRETCH ? 2 : scaling == SCALING_ASPECT ? 4
           : scaling == SCALING_CUSTOM ? 8 : 0;
}

EXPORT uint32_t QueryDisplayConfig(uint32_t flags, uint32_t *num_paths, DCPathInfo *paths, uint32_t *num_modes,
                                   DCModeInfo *modes, uint32_t *topology)
{
    uint32_t kind = flags & (QDC_ALL_PATHS | QDC_ONLY_ACTIVE_PATHS | QDC_DATABASE_CURRENT);
    int vma = (flags & QDC_VIRTUAL_MODE_AWARE) != 0;
    if (!num_paths || !num_modes || !paths || !modes ||
        (kind != QDC_ALL_PATHS && kind != QDC_ONLY_ACTIVE_PATHS && kind != QDC_DATABASE_CURRENT) ||
        (kind == QDC_DATABASE_CURRENT) != (topology != NULL))
        return ERROR_INVALID_PARAMETER;
    struct machine *m = lock_state();
    uint32_t np = 0, nm = 0, result = ERROR_SUCCESS, source_mode[NSRC], groups = 0, group_of[NSRC], used = 0;
    for (int s = 0; s < NSRC; s++)
        source_mode[s] = INVALID_INDEX;
    for (int pass = 0; pass < 2 && result == ERROR_SUCCESS; pass++) /* active paths first */
        for (int i = 0; i < NMON; i++) {
            const struct monitor_state *s = &m->mon[i];
            if (s->active != (pass == 0) || (pass == 1 && kind != QDC_ALL_PATHS))
                continue;
            if (np >= *num_paths || nm + 3 > *num_modes) {
                result = ERROR_INSUFFICIENT_BUFFER;
                break;
            }
            DCPathInfo *p = &paths[np++];
            memset(p, 0, sizeof *p);
            p->sourceInfo.adapterId = p->targetInfo.adapterId = ADAPTER_LUID;
            p->targetInfo.id = monitors[i].uid;
            p->targetInfo.outputTechnology = monitors[i].tech;
            p->targetInfo.rotation = s->rotation;
            p->targetInfo.scaling = s->scaling;
            p->targetInfo.refreshRate.numerator = s->refresh;
            p->targetInfo.refreshRate.denominator = 1;
            p->targetInfo.scanLineOrdering = s->interlaced ? 2 : 1;
            p->targetInfo.targetAvailable = 1;
            p->sourceInfo.modeInfoIdx = p->targetInfo.modeInfoIdx = INVALID_INDEX;
            if (vma)
                p->flags |= PATH_SUPPORT_VIRTUAL_MODE;
            if (!s->active) { /* a free source the monitor could show */
                uint32_t src = 0;
                for (int j = 0; j < NMON; j++)
                    if (m->mon[j].active && m->mon[j].source == src)
                        src++, j = -1;
                p->sourceInfo.id = src;
                continue;
            }
            p->flags |= PATH_ACTIVE;
            p->sourceInfo.id = s->source;
            p->sourceInfo.statusFlags = 1;
            p->targetInfo.statusFlags = 1;
            if (source_mode[s->source] == INVALID_INDEX) {
                DCModeInfo *sm = &modes[nm];
                memset(sm, 0, sizeof *sm);
                sm->infoType = MODE_SOURCE;
                sm->id = s->source;
                sm->adapterId = ADAPTER_LUID;
                sm->u.source.width = s->width;
                sm->u.source.height = s->height;
                sm->u.source.pixelFormat = 4;
                sm->u.source.position.x = s->x;
                sm->u.source.position.y = s->y;
                source_mode[s->source] = nm++;
                group_of[s->source] = groups++;
            }
            DCModeInfo *tm = &modes[nm];
            memset(tm, 0, sizeof *tm);
            tm->infoType = MODE_TARGET;
            tm->id = monitors[i].uid;
            tm->adapterId = ADAPTER_LUID;
            timing(s->target_w, s->target_h, s->refresh, s->interlaced, &tm->u.target);
            uint32_t target_mode = nm++;
            if (!vma) {
                p->sourceInfo.modeInfoIdx = source_mode[s->source];
                p->targetInfo.modeInfoIdx = target_mode;
                continue;
            }
            DCModeInfo *dm = &modes[nm];
            memset(dm, 0, sizeof *dm);
            dm->infoType = MODE_DESKTOP_IMAGE;
            dm->id = monitors[i].uid;
            dm->adapterId = ADAPTER_LUID;
            if (s->has_desktop) {
                dm->u.desktop = s->desktop;
            } else {
                DCDesktopImageInfo *d = &dm->u.desktop;
                d->PathSourceSize.x = s->target_w;
                d->PathSourceSize.y = s->target_h;
                d->DesktopImageRegion.right = d->DesktopImageClip.right = s->target_w;
                d->DesktopImageRegion.bottom = d->DesktopImageClip.bottom = s->target_h;
            }
            p->sourceInfo.modeInfoIdx = source_mode[s->source] << 16 | group_of[s->source];
            p->targetInfo.modeInfoIdx = target_mode << 16 | nm++;
        }
    if (result == ERROR_SUCCESS) {
        *num_paths = np;
        *num_modes = nm;
        if (topology) {
            uint32_t active = 0, internal = 0;
            for (int i = 0; i < NMON; i++)
                if (m->mon[i].active)
                    active++, internal += monitors[i].tech == TECH_DISPLAYPORT_EMBEDDED, used |= 1u << m->mon[i].source;
            *topology = active > 1 ? (__builtin_popcount(used) == 1 ? 2 /* clone */ : 4 /* extend */)
                        : internal ? 1 /* internal */ : 8 /* external */;
        }
    }
    unlock_state(0);
    return result;
}

/* A supplied mode index, or INVALID_INDEX when it names no mode of that kind. */
static uint32_t mode_index(uint32_t index, uint32_t type, uint32_t num_modes, const DCModeInfo *modes)
{
    return modes && index < num_modes && modes[index].infoType == type ? index : INVALID_INDEX;
}

EXPORT uint32_t SetDisplayConfig(uint32_t num_paths, const DCPathInfo *paths, uint32_t num_modes,
                                 const DCModeInfo *modes, uint32_t flags)
{
    if (!paths || num_paths == 0)
        return ERROR_INVALID_PARAMETER;
    int vma = (flags & SDC_VIRTUAL_MODE_AWARE) != 0;
    struct machine *m = lock_state();
    struct monitor_state next[NMON];
    int seen[NMON] = {0}, pending[NMON] = {0}, group[NMON], old_primary = -1;
    uint32_t result = ERROR_SUCCESS;
    memcpy(next, m->mon, sizeof next);
    for (int i = 0; i < NMON; i++) {
        next[i].active = 0;
        if (m->mon[i].active && m->mon[i].x == 0 && m->mon[i].y == 0)
            old_primary = i;
    }
    for (uint32_t k = 0; k < num_paths && result == ERROR_SUCCESS; k++) {
        const DCPathInfo *p = &paths[k];
        if (!(p->flags & PATH_ACTIVE))
            continue;
        int mi = find_monitor(p->targetInfo.id);
        if (mi < 0 || seen[mi]) {
            result = ERROR_INVALID_PARAMETER;
            break;
        }
        seen[mi] = 1;
        struct monitor_state *s = &next[mi];
        uint32_t src_idx = vma ? p->sourceInfo.modeInfoIdx >> 16 : p->sourceInfo.modeInfoIdx;
        uint32_t tgt_idx = vma ? p->targetInfo.modeInfoIdx >> 16 : p->targetInfo.modeInfoIdx;
        uint32_t dsk_idx = vma ? p->targetInfo.modeInfoIdx & 0xffff : INVALID_INDEX;
        src_idx = mode_index(src_idx, MODE_SOURCE, num_modes, modes);
        tgt_idx = mode_index(tgt_idx, MODE_TARGET, num_modes, modes);
        dsk_idx = mode_index(dsk_idx, MODE_DESKTOP_IMAGE, num_modes, modes);
        s->active = 1;
        if (p->targetInfo.rotation >= 1 && p->targetInfo.rotation <= 4)
            s->rotation = p->targetInfo.rotation;
        if (p->targetInfo.scaling)
            s->scaling = p->targetInfo.scaling;
        if (src_idx != INVALID_INDEX) {
            const DCSourceMode *sm = &modes[src_idx].u.source;
            s->source = modes[src_idx].id;
            s->width = sm->width, s->height = sm->height;
            s->x = sm->position.x, s->y = sm->position.y;
        } else {
            pending[mi] = 1;
        }
        group[mi] = vma ? (int)(p->sourceInfo.modeInfoIdx & 0xffff) : (int)p->sourceInfo.id;
        s->target_w = 0;
        if (tgt_idx != INVALID_INDEX && modes[tgt_idx].u.target.activeCx) {
            const DCVideoSignalInfo *t = &modes[tgt_idx].u.target;
            s->target_w = t->activeCx, s->target_h = t->activeCy;
            s->refresh = t->vSyncFreq.denominator ? (t->vSyncFreq.numerator + t->vSyncFreq.denominator / 2) / t->vSyncFreq.denominator : 0;
            s->interlaced = t->scanLineOrdering == 2 || t->scanLineOrdering == 3;
        } else if (p->targetInfo.refreshRate.denominator) {
            const DCRational *r = &p->targetInfo.refreshRate;
            s->refresh = (r->numerator + r->denominator / 2) / r->denominator;
        }
        s->has_desktop = dsk_idx != INVALID_INDEX;
        if (s->has_desktop)
            s->desktop = modes[dsk_idx].u.desktop;
    }
    /* Paths without a source mode show the desktop of their clone group (the group's old primary,
       else its first monitor that was lit), keep their own, or, newly lit, get their preferred mode
       to the right of the others on a free source. */
    for (int i = 0; i < NMON && result == ERROR_SUCCESS; i++) {
        if (!pending[i])
            continue;
        int from = -1;
        for (int j = 0; j < NMON; j++)
            if (j != i && next[j].active && !pending[j] && group[j] == group[i])
                from = j;
        for (int j = 0; j < NMON && from < 0; j++)
            if (pending[j] && group[j] == group[i] && m->mon[j].active && (j == old_primary || from < 0))
                from = j;
        struct monitor_state *s = &next[i];
        pending[i] = 0;
        if (from >= 0 && from != i) {
            s->source = next[from].source;
            s->width = next[from].width, s->height = next[from].height;
            s->x = next[from].x, s->y = next[from].y;
        } else if (from < 0 && !m->mon[i].active) {
            const struct mode *pref = &monitors[i].modes[0];
            int right = 0;
            uint32_t used = 0;
            for (int j = 0; j < NMON; j++)
                if (next[j].active && j != i) {
                    used |= 1u << next[j].source;
                    if (next[j].x + next[j].width > right)
                        right = next[j].x + next[j].width;
                }
            s->source = 0;
            while (used & (1u << s->source))
                s->source++;
            s->width = portrait(s->rotation) ? pref->h : pref->w;
            s->height = portrait(s->rotation) ? pref->w : pref->h;
            s->x = right, s->y = 0;
            s->refresh = pref->rr;
        }
    }
    /* the signal, and whether the monitor has the mode */
    int any = 0;
    for (int i = 0; i < NMON && result == ERROR_SUCCESS; i++) {
        struct monitor_state *s = &next[i];
        if (!s->active)
            continue;
        any = 1;
        if (!has_mode(m, i, portrait(s->rotation) ? s->height : s->width, portrait(s->rotation) ? s->width : s->height, 0) &&
            has_mode(m, i, portrait(s->rotation) ? s->width : s->height, portrait(s->rotation) ? s->height : s->width, 0)) {
            int32_t turned = s->width; /* a new rotation with the desktop size of the old one: the desktop turns */
            s->width = s->height;
            s->height = turned;
        }
        if (!s->target_w) {
            s->target_w = portrait(s->rotation) ? s->height : s->width;
            s->target_h = portrait(s->rotation) ? s->width : s->height;
        }
        uint32_t w = portrait(s->rotation) ? s->height : s->width, h = portrait(s->rotation) ? s->width : s->height;
        if (s->source >= NSRC && (flags & SDC_ALLOW_CHANGES)) { /* the lowest free source instead */
            uint32_t used = 0;
            for (int j = 0; j < NMON; j++)
                if (j != i && next[j].active)
                    used |= 1u << next[j].source;
            for (s->source = 0; used & (1u << s->source); s->source++)
                ;
        }
        if (s->source >= NSRC || !has_mode(m, i, w, h, 0) || !has_mode(m, i, s->target_w, s->target_h, 0))
            result = ERROR_INVALID_PARAMETER;
        else if (!has_mode(m, i, s->target_w, s->target_h, s->refresh)) {
            if (flags & SDC_ALLOW_CHANGES)
                s->refresh = best_refresh(m, i, s->target_w, s->target_h);
            else
                result = ERROR_INVALID_PARAMETER;
        }
        for (int j = 0; j < i; j++) /* one source shows one desktop */
            if (next[j].active && next[j].source == s->source &&
                (next[j].width != s->width || next[j].height != s->height || next[j].x != s->x || next[j].y != s->y))
                result = ERROR_INVALID_PARAMETER;
    }
    if (!any)
        result = ERROR_INVALID_PARAMETER;
    if (result == ERROR_SUCCESS) { /* the primary desktop starts at (0,0) */
        int origin = 0, keep = old_primary >= 0 && next[old_primary].active ? old_primary : -1;
        for (int i = 0; i < NMON; i++)
            if (next[i].active && next[i].x == 0 && next[i].y == 0)
                origin = 1;
        for (int i = 0; i < NMON && keep < 0; i++)
            if (next[i].active)
                keep = i;
        if (!origin) {
            int dx = next[keep].x, dy = next[keep].y;
            for (int i = 0; i < NMON; i++)
                next[i].x -= dx, next[i].y -= dy;
        }
    }
    int changed = result == ERROR_SUCCESS && (flags & SDC_APPLY) && memcmp(next, m->mon, sizeof next) != 0;
    if (changed) {
        memcpy(m->mon, next, sizeof next);
        m->display_changes++;
    }
    unlock_state(changed);
    return result;
}

EXPORT uint32_t DisplayConfigGetDeviceInfo(DCDeviceInfoHeader *h)
{
    char buf[256];
    if (!h || h->adapterId.LowPart != ADAPTER_LUID.LowPart || h->adapterId.HighPart != ADAPTER_LUID.HighPart)
        return ERROR_INVALID_PARAMETER;
    int mi = find_monitor(h->id);
    uint32_t result = ERROR_SUCCESS;
    switch (h->type) {
    case 1: /* source name */
        if (h->size < sizeof(DCSourceDeviceName) || h->id >= NSRC) {
            result = ERROR_INVALID_PARAMETER;
            break;
        }
        gdi_name(buf, sizeof buf, h->id);
        to_wide(((DCSourceDeviceName *)h)->viewGdiDeviceName, 32, buf);
        break;
    case 2: { /* target name */
        DCTargetDeviceName *t = (DCTargetDeviceName *)h;
        if (h->size < sizeof *t || mi < 0) {
            result = ERROR_INVALID_PARAMETER;
            break;
        }
        uint8_t edid[128];
        build_edid(mi, edid);
        t->flags = *monitors[mi].friendly ? 0x5 : 0x4;
        t->outputTechnology = monitors[mi].tech;
        t->edidManufactureId = (uint16_t)(edid[9] << 8 | edid[8]);
        t->edidProductCodeId = monitors[mi].product;
        t->connectorInstance = 1;
        to_wide(t->monitorFriendlyDeviceName, 64, monitors[mi].friendly);
        monitor_path(buf, sizeof buf, mi);
        to_wide(t->monitorDevicePath, 128, buf);
        break;
    }
    case 3: { /* preferred mode */
        DCTargetPreferredMode *t = (DCTargetPreferredMode *)h;
        if (h->size < sizeof *t || mi < 0) {
            result = ERROR_INVALID_PARAMETER;
            break;
        }
        const struct mode *pref = &monitors[mi].modes[0];
        t->Width = pref->w;
        t->Height = pref->h;
        timing(pref->w, pref->h, pref->rr, 0, &t->TargetMode);
        break;
    }
    case 4: /* adapter name */
        if (h->size < sizeof(DCAdapterName)) {
            result = ERROR_INVALID_PARAMETER;
            break;
        }
        to_wide(((DCAdapterName *)h)->AdapterDevicePath, 128, ADAPTER_PATH);
        break;
    case 6: /* target base type */
        if (h->size < sizeof(DCTargetBaseType) || mi < 0) {
            result = ERROR_INVALID_PARAMETER;
            break;
        }
        ((DCTargetBaseType *)h)->OutputTechnology = monitors[mi].tech;
        break;
    default:
        result = ERROR_NOT_SUPPORTED;
    }
    return result;
}

/* Display changes counted so far (each change of the display configuration adds one). */
EXPORT uint32_t WinapiDisplayChanges(void)
{
    uint32_t n = lock_state()->display_changes;
    unlock_state(0);
    return n;
}

/* ---------------------------------------------------------------- the driver's escapes */

static int find_value(const char *name, uint32_t location, int dword, const struct machine *m)
{
    int n = dword ? (int)m->n_dword : (int)m->n_binary;
    for (int i = 0; i < n; i++) {
        const char *vname = dword ? m->dword[i].name : m->binary[i].name;
        uint32_t vloc = dword ? m->dword[i].location : m->binary[i].location;
        if (vloc == location && strcasecmp(vname, name) == 0)
            return i;
    }
    return -1;
}

static uint32_t esc_registry(struct machine *m, int dword, void *args, int *changed)
{
    REG_DWORD_ARGS *d = args;
    REG_BINARY_ARGS *b = args;
    char name[128];
    uint32_t location = dword ? d->eLocation : b->eLocation;
    uint32_t action = dword ? d->Action : b->Action;
    from_wide(name, sizeof name, dword ? d->name : b->name);
    if (location > 2 || !*name)
        return STATUS_INVALID_PARAMETER;
    int i = find_value(name, location, dword, m);
    if (action == 1) { /* get */
        if (i < 0)
            return STATUS_UNSUCCESSFUL;
        if (dword) {
            d->dwValue = m->dword[i].value;
        } else {
            memcpy(b->buffer, m->binary[i].data, m->binary[i].size < b->dwSize ? m->binary[i].size : b->dwSize);
            b->dwSize = m->binary[i].size;
        }
        return STATUS_SUCCESS;
    }
    if (action != 16 && action != 256)
        return STATUS_INVALID_PARAMETER;
    if (dword) {
        if (i < 0 && m->n_dword == sizeof m->dword / sizeof m->dword[0])
            return STATUS_UNSUCCESSFUL;
        if (i < 0)
            i = (int)m->n_dword++;
        m->dword[i].location = location;
        snprintf(m->dword[i].name, sizeof m->dword[i].name, "%s", name);
        m->dword[i].value = d->dwValue;
    } else {
        if (b->dwSize > sizeof b->buffer || (i < 0 && m->n_binary == sizeof m->binary / sizeof m->binary[0]))
            return STATUS_INVALID_PARAMETER;
        if (i < 0)
            i = (int)m->n_binary++;
        m->binary[i].location = location;
        snprintf(m->binary[i].name, sizeof m->binary[i].name, "%s", name);
        m->binary[i].size = b->dwSize;
        memcpy(m->binary[i].data, b->buffer, b->dwSize);
    }
    *changed = 1;
    return STATUS_SUCCESS;
}

static void fill_mode_info(MODE_INFO *mi, uint32_t w, uint32_t h, uint32_t rr, int interlaced)
{
    memset(mi, 0, sizeof *mi);
    mi->usSourceX = (uint16_t)w;
    mi->usSourceY = (uint16_t)h;
    mi->usRefreshRate = (uint16_t)rr;
    mi->eScanLineOrder = interlaced ? 2 : 1;
    mi->stCompensationCaps.usCompensation = interlaced ? 7 : 15;
}

static void current_topology(const struct machine *m, TOPOLOGY *t)
{
    memset(t, 0, sizeof *t);
    t->eCollageConfig = m->collage ? 1 : 0;
    for (int i = 0; i < NMON; i++) {
        const struct monitor_state *s = &m->mon[i];
        if (!s->active || t->ulNumOfPaths == 3)
            continue;
        PATH_INFO *p = &t->stPathInfo[t->ulNumOfPaths++];
        p->ulSourceId = s->source;
        p->ulTargetId = monitors[i].uid;
        fill_mode_info(&p->stModeInfo, s->width, s->height, s->refresh, s->interlaced);
        p->stModeInfo.stCurrentCompensation.usCompensation =
            (uint16_t)(s->custom_scaling ? 8 : scaling_to_compensation(s->scaling));
        p->stModeInfo.stCurrentCompensation.CustomCompX = s->custom_x;
        p->stModeInfo.stCurrentCompensation.CustomCompY = s->custom_y;
    }
}

static uint32_t esc_mode_table(const struct machine *m, uint8_t *data, uint32_t size)
{
    MODE_TABLE_ARGS *a = (MODE_TABLE_ARGS *)data;
    for (uint32_t p = 0; p < a->stCuiTopology.ulNumOfPaths && p < 3; p++) {
        uint32_t type = a->stCuiTopology.stPathInfo[p].eModeInfoType;
        int mi = find_monitor(a->stCuiTopology.stPathInfo[p].ulTargetId);
        if ((type != 1 && type != 2) || mi < 0)
            continue;
        uint32_t n = (uint32_t)mode_count(m, mi);
        if (type == 2) { /* the modes follow the args */
            uint32_t room = (size - (uint32_t)sizeof *a) / (uint32_t)sizeof(MODE_INFO);
            n = n < room ? n : room;
            for (uint32_t i = 0; i < n; i++) {
                int interlaced;
                struct mode md = get_mode(m, mi, (int)i, &interlaced);
                MODE_INFO mode;
                fill_mode_info(&mode, md.w, md.h, md.rr, interlaced);
                memcpy(data + sizeof *a + i * sizeof mode, &mode, sizeof mode);
            }
        }
        a->ulNumOfModes = n;
        return STATUS_SUCCESS;
    }
    return STATUS_INVALID_PARAMETER;
}

static uint32_t esc_convert_rr(const struct machine *m, CONVERT_RR_ARGS *a)
{
    memset(a->stRR_RationalInfo, 0, sizeof a->stRR_RationalInfo);
    for (uint32_t p = 0; p < a->stTopology.ulNumOfPaths && p < 3; p++) {
        const MODE_INFO *md = &a->stTopology.stPathInfo[p].stModeInfo;
        int mi = find_monitor(a->stTopology.stPathInfo[p].ulTargetId);
        if (mi < 0 || !has_mode(m, mi, md->usSourceX, md->usSourceY, md->usRefreshRate))
            continue;
        DCVideoSignalInfo t;
        timing(md->usSourceX, md->usSourceY, md->usRefreshRate, md->eScanLineOrder == 2, &t);
        RR_RATIONAL_INFO *r = &a->stRR_RationalInfo[p];
        r->ulVSyncNumerator = t.vSyncFreq.numerator;
        r->ulVSyncDenominator = t.vSyncFreq.denominator;
        r->ulHSyncNumerator = t.hSyncFreq.numerator;
        r->ulHSyncDenominator = t.hSyncFreq.denominator;
        r->ulPixelRate = (uint32_t)t.pixelRate;
        r->ulHActive = t.activeCx, r->ulVActive = t.activeCy;
        r->ulHTotal = t.totalCx, r->ulVTotal = t.totalCy;
    }
    return STATUS_SUCCESS;
}

/* Validate (1, 3) checks the topology and its modes; advise (2, 4) puts in the modes shown now. */
static uint32_t esc_validate(const struct machine *m, VALIDATE_ARGS *a)
{
    TOPOLOGY *t = &a->stTopology;
    int ok = t->ulNumOfPaths >= 1 && t->ulNumOfPaths <= 3;
    for (uint32_t p = 0; p < 3; p++) {
        int mi = p < t->ulNumOfPaths ? find_monitor(t->stPathInfo[p].ulTargetId) : -2;
        MODE_INFO *md = &t->stPathInfo[p].stModeInfo;
        if (mi >= 0 && (a->Operation == 2 || a->Operation == 4)) {
            const struct monitor_state *s = &m->mon[mi];
            if (s->active)
                fill_mode_info(md, s->width, s->height, s->refresh, s->interlaced);
            else
                fill_mode_info(md, monitors[mi].modes[0].w, monitors[mi].modes[0].h, monitors[mi].modes[0].rr, 0);
        }
        int path_ok = mi == -2 || (mi >= 0 && (a->Operation != 3 || has_mode(m, mi, md->usSourceX, md->usSourceY, md->usRefreshRate)));
        a->ulValidatePathError[p] = path_ok ? 1 : 2;
        ok = ok && path_ok;
    }
    a->ulError = ok ? 1 /* COM_NO_ERROR */ : 2;
    return STATUS_SUCCESS;
}

static uint32_t esc_power(struct machine *m, POWER_ARGS *a, int *changed)
{
    if ((a->PwrSrcType != 1 && a->PwrSrcType != 2) || a->PowerPlan > 2 || (a->OpType != 1 && a->OpType != 2))
        return STATUS_INVALID_PARAMETER;
    struct power_state *p = &m->power[a->PwrSrcType - 1][a->PowerPlan];
    if (a->OpType == 2 && a->Operation == 1) { /* set the feature settings */
        p->enabled = a->Enabled & PF_SUPPORTED;
        p->dpst_level = a->UserMaximumAggrLevel <= 6 ? a->UserMaximumAggrLevel : 6;
        p->epsm = a->IsEPSMEnabled ? 1 : 0;
        p->base_low_rr = a->BaseLowRefreshRate;
        *changed = 1;
    }
    a->Supported = PF_SUPPORTED;
    a->Enabled = p->enabled;
    a->UserMaximumAggrLevel = p->dpst_level;
    a->NumOfAvailableAggrLevel = 6;
    a->IsEPSMSupported = 1;
    a->IsEPSMEnabled = p->epsm;
    a->DpsParamsReturnCode = 0;
    a->BaseLowRefreshRate = p->base_low_rr;
    a->LastUserSelectedModeSetRR = m->mon[0].refresh;
    a->NumOfRefreshRates = 2;
    memset(a->DpsRefreshRate, 0, sizeof a->DpsRefreshRate);
    a->DpsRefreshRate[0] = 60;
    a->DpsRefreshRate[1] = 48;
    a->IsMFD = 0;
    a->IsSupportForStaticDRRS = 1;
    return STATUS_SUCCESS;
}

static void custom_mode_size(const CUSTOM_MODE *c, uint32_t *w, uint32_t *h, uint32_t *rr)
{
    if (c->eCustomModeType == 1) {
        STANDARD_MODE s;
        memcpy(&s, c->modeData, sizeof s);
        *w = s.usXRes, *h = s.usYRes, *rr = s.ucRRValue;
    } else {
        DETAILED_MODE d;
        memcpy(&d, c->modeData, sizeof d);
        *w = d.usHActive, *h = d.usVActive, *rr = d.usVScanRate / 100;
    }
}

static uint32_t add_custom_mode(struct machine *m, int mi, const CUSTOM_MODE *c)
{
    struct monitor_state *s = &m->mon[mi];
    const struct mode *native = &monitors[mi].modes[0];
    uint32_t w, h, rr;
    if (c->eCustomModeType != 1 && c->eCustomModeType != 2)
        return 1; /* invalid parameter */
    custom_mode_size(c, &w, &h, &rr);
    if (!w || !h)
        return 1;
    if (rr < 24 || rr > 240)
        return 7; /* unsupported refresh rate */
    if (w > native->w || h > native->h || w < 640 || h < 480)
        return 6; /* unsupported timing */
    for (uint32_t i = 0; i < s->n_custom; i++) {
        uint32_t cw, ch, crr;
        custom_mode_size(&s->custom[i], &cw, &ch, &crr);
        if (cw == w && ch == h && crr == rr)
            return s->custom[i].eCustomModeType == 1 ? 2 : 3; /* exists */
    }
    if (has_mode(m, mi, w, h, rr))
        return 4; /* a mode of the monitor matches */
    if (s->n_custom == MAX_CUSTOM)
        return 5; /* insufficient memory */
    s->custom[s->n_custom++] = *c;
    return 0;
}

static uint32_t remove_custom_modes(struct machine *m, int mi, const uint8_t *list, uint32_t count)
{
    struct monitor_state *s = &m->mon[mi];
    uint32_t result = 0;
    for (uint32_t k = 0; k < count; k++) {
        CUSTOM_MODE c;
        uint32_t w, h, rr, found = 0;
        memcpy(&c, list + k * sizeof c, sizeof c);
        custom_mode_size(&c, &w, &h, &rr);
        for (uint32_t i = 0; i < s->n_custom; i++) {
            uint32_t cw, ch, crr;
            custom_mode_size(&s->custom[i], &cw, &ch, &crr);
            if (cw == w && ch == h && crr == rr) {
                s->custom[i] = s->custom[--s->n_custom];
                found = 1;
                break;
            }
        }
        if (!found)
            result = 1;
    }
    if (s->active && !has_mode(m, mi, s->target_w, s->target_h, s->refresh)) { /* it showed a removed mode */
        const struct mode *pref = &monitors[mi].modes[0];
        s->width = s->target_w = pref->w;
        s->height = s->target_h = pref->h;
        s->refresh = pref->rr;
        s->rotation = ROTATE0;
        m->display_changes++;
    }
    return result;
}

static uint32_t driver_escape(struct machine *m, uint32_t minor, uint8_t *data, uint32_t size, int *changed)
{
#define NEED(type) do { if (size < sizeof(type)) return STATUS_INVALID_PARAMETER; } while (0)
    switch (minor) {
    case 1: { /* version */
        NEED(VERSION_ARGS);
        VERSION_ARGS *a = (VERSION_ARGS *)data;
        a->EscapeVersion = 2;
        a->FileVersion = 1;
        return STATUS_SUCCESS;
    }
    case 2: { /* system information */
        NEED(SYSTEM_INFO_ARGS);
        SYSTEM_INFO_ARGS *a = (SYSTEM_INFO_ARGS *)data;
        uint64_t ram = (uint64_t)sysconf(_SC_PHYS_PAGES) * (uint64_t)sysconf(_SC_PAGESIZE);
        memset(a, 0, sizeof *a);
        a->ulInUseVidMemSize = 256u << 20;
        a->ulMaxVidMemSize = 2048u << 20;
        a->ulMinVidMemSize = 128u << 20;
        a->ulSystemMemTotal = ram > 0xffffffffu ? 0xffffffffu : (uint32_t)ram;
        a->ulWDDMVer = 2600;
        a->versionType = 1; /* VBIOS: the build number is ASCII */
        memcpy(a->ucBuildNum, "9.0.1080", 8);
        a->ePlatformType = 2;
        a->eChipsetFamily = 11; /* Skylake in the tray's GFX_PRODUCT_FAMILY: a Gen9 part */
        return STATUS_SUCCESS;
    }
    case 3: { /* detect displays */
        NEED(DETECT_ARGS);
        ((DETECT_ARGS *)data)->nDisplays = NMON;
        return STATUS_SUCCESS;
    }
    case 4: { /* EDID */
        NEED(EDID_ARGS);
        EDID_ARGS *a = (EDID_ARGS *)data;
        int mi = find_monitor((uint32_t)a->ulDisplayUID);
        if (mi < 0 || a->ulEdidBlockNum != 0)
            return STATUS_INVALID_PARAMETER;
        build_edid(mi, a->EdidData);
        return STATUS_SUCCESS;
    }
    case 5:
        NEED(REG_DWORD_ARGS);
        return esc_registry(m, 1, data, changed);
    case 6:
        NEED(REG_BINARY_ARGS);
        return esc_registry(m, 0, data, changed);
    case 7: /* current configuration */
        NEED(TOPOLOGY);
        current_topology(m, (TOPOLOGY *)data);
        return STATUS_SUCCESS;
    case 8: /* mode table: first the count, then the modes after the args */
        NEED(MODE_TABLE_ARGS);
        return esc_mode_table(m, data, size);
    case 9: { /* current compensation of each path */
        NEED(TOPOLOGY);
        TOPOLOGY now, *t = (TOPOLOGY *)data;
        current_topology(m, &now);
        for (uint32_t p = 0; p < t->ulNumOfPaths && p < 3; p++)
            for (uint32_t q = 0; q < now.ulNumOfPaths; q++)
                if (t->stPathInfo[p].ulTargetId == now.stPathInfo[q].ulTargetId)
                    t->stPathInfo[p].stModeInfo.stCurrentCompensation = now.stPathInfo[q].stModeInfo.stCurrentCompensation;
        return STATUS_SUCCESS;
    }
    case 10:
        NEED(CONVERT_RR_ARGS);
        return esc_convert_rr(m, (CONVERT_RR_ARGS *)data);
    case 11: { /* valid configurations: horizontal collage over both monitors */
        NEED(VALID_CONFIGS_ARGS);
        VALID_CONFIGS_ARGS *a = (VALID_CONFIGS_ARGS *)data;
        a->ulNumOfValidConfigs = a->ulSpecificConfig == 1 ? 1 : 0;
        memset(data + sizeof *a, 0, size - sizeof *a);
        return STATUS_SUCCESS;
    }
    case 12:
        NEED(VALIDATE_ARGS);
        return esc_validate(m, (VALIDATE_ARGS *)data);
    case 13: { /* collage */
        NEED(COLLAGE_ARGS);
        COLLAGE_ARGS *a = (COLLAGE_ARGS *)data;
        a->ulErr = 0;
        if (a->eOperation == 2) {
            if (m->collage != (a->bCollage != 0)) {
                m->collage = a->bCollage != 0;
                m->display_changes++;
                *changed = 1;
            }
        } else if (a->eOperation != 1) {
            return STATUS_INVALID_PARAMETER;
        }
        a->bCollage = m->collage;
        return STATUS_SUCCESS;
    }
    case 14: /* default gamma: nothing to add */
        return STATUS_SUCCESS;
    case 15: /* last applied gamma */
    case 16: { /* set gamma */
        NEED(GAMMA_ARGS);
        GAMMA_ARGS *a = (GAMMA_ARGS *)data;
        int mi = find_monitor((uint32_t)a->ulDeviceUID);
        if (mi < 0 || (minor == 16 && a->GammaData.usValidEntries > 1024))
            return STATUS_INVALID_PARAMETER;
        if (minor == 15) {
            a->GammaData = m->mon[mi].gamma;
        } else {
            m->mon[mi].gamma = a->GammaData;
            *changed = 1;
        }
        return STATUS_SUCCESS;
    }
    case 17: { /* colour space conversion matrices */
        NEED(CSC_ARGS);
        uint32_t type = ((CSC_ARGS *)data)->eMatrixType, op = ((CSC_ARGS *)data)->eCSCOperationType;
        int mi = find_monitor((uint32_t)((CSC_ARGS *)data)->ulDisplayID);
        if (mi < 0 || type < 1 || type > 4 || (op != 1 && op != 2))
            return STATUS_INVALID_PARAMETER;
        struct monitor_state *s = &m->mon[mi];
        if (type == 1) { /* hue and saturation */
            CSC_ARGS *a = (CSC_ARGS *)data;
            if (op == 2) {
                if (a->eCSCMode)
                    s->csc_mode = a->eCSCMode;
                memcpy(s->csc, a->flCSCCoefecients, sizeof s->csc);
                *changed = 1;
            }
            a->bCSCFeatureSupport = 1;
            a->bIsWGFeatureSuported = 0;
            a->eCSCMode = s->csc_mode;
            memcpy(a->flCSCCoefecients, s->csc, sizeof s->csc);
            return STATUS_SUCCESS;
        }
        NEED(CSC_WG_ARGS);
        CSC_WG_ARGS *a = (CSC_WG_ARGS *)data;
        WG_PARAMS *p = &s->wg[type - 2];
        if (op == 2) {
            if (type == 3 && !monitors[mi].narrow_gamut)
                return STATUS_NOT_SUPPORTED;
            *p = a->stCustomWGParams;
            p->Red = srgb[0], p->Green = srgb[1], p->Blue = srgb[2], p->White = srgb[3];
            p->bIsGamutExpansionEnabled = type == 3 ? p->bEnable : p->bEnableGamutExpansion;
            *changed = 1;
        }
        a->bIsWGFeatureSuported = 0;
        a->bIsNarrowGamutFeatureSuported = (uint32_t)monitors[mi].narrow_gamut;
        a->stCustomWGParams = *p;
        return STATUS_SUCCESS;
    }
    case 18: { /* colour space (YCbCr) */
        NEED(COLORSPACE_ARGS);
        COLORSPACE_ARGS *a = (COLORSPACE_ARGS *)data;
        int mi = find_monitor((uint32_t)a->ulDisplayUID);
        if (mi < 0)
            return STATUS_INVALID_PARAMETER;
        if (a->OpType == 2) {
            if (!monitors[mi].colorspace || a->eColorspace != monitors[mi].colorspace)
                return STATUS_NOT_SUPPORTED;
            m->mon[mi].ycbcr = a->bEnablePreference != 0;
            *changed = 1;
        }
        a->eColorspace = monitors[mi].colorspace;
        a->bEnablePreference = m->mon[mi].ycbcr;
        return STATUS_SUCCESS;
    }
    case 19:
        NEED(POWER_ARGS);
        return esc_power(m, (POWER_ARGS *)data, changed);
    case 20: { /* custom modes: first the count, then the modes after the args */
        NEED(CUSTOM_MODES_ARGS);
        CUSTOM_MODES_ARGS *a = (CUSTOM_MODES_ARGS *)data;
        int mi = find_monitor((uint32_t)a->ulDisplayID);
        if (mi < 0)
            return STATUS_INVALID_PARAMETER;
        uint32_t n = m->mon[mi].n_custom, room = (size - (uint32_t)sizeof *a) / (uint32_t)sizeof(CUSTOM_MODE);
        if (room) { /* the second call: the modes follow the args */
            n = n < room ? n : room;
            memcpy(data + sizeof *a, m->mon[mi].custom, n * sizeof(CUSTOM_MODE));
        }
        a->ulNumberOfCustomModes = n;
        a->eReturnValue = 0;
        return STATUS_SUCCESS;
    }
    case 21: { /* add a custom mode */
        NEED(ADD_CUSTOM_MODE_ARGS);
        ADD_CUSTOM_MODE_ARGS *a = (ADD_CUSTOM_MODE_ARGS *)data;
        int mi = find_monitor((uint32_t)a->ulDisplayID);
        if (mi < 0)
            return STATUS_INVALID_PARAMETER;
        a->eReturnValue = add_custom_mode(m, mi, &a->stCustomMode);
        *changed = a->eReturnValue == 0;
        return STATUS_SUCCESS;
    }
    case 22: { /* remove custom modes listed after the args */
        NEED(CUSTOM_MODES_ARGS);
        CUSTOM_MODES_ARGS *a = (CUSTOM_MODES_ARGS *)data;
        int mi = find_monitor((uint32_t)a->ulDisplayID);
        if (mi < 0 || size < sizeof *a + a->ulNumberOfCustomModes * sizeof(CUSTOM_MODE))
            return STATUS_INVALID_PARAMETER;
        a->eReturnValue = remove_custom_modes(m, mi, data + sizeof *a, a->ulNumberOfCustomModes);
        *changed = 1;
        return STATUS_SUCCESS;
    }
    case 23: { /* AVI info frame of an HDMI display */
        NEED(DISPLAY_PARAM_ARGS);
        DISPLAY_PARAM_ARGS *a = (DISPLAY_PARAM_ARGS *)data;
        int mi = find_monitor(a->ulDisplayUID);
        if (mi < 0)
            return STATUS_INVALID_PARAMETER;
        if (!monitors[mi].infoframes)
            return STATUS_NOT_SUPPORTED;
        struct monitor_state *s = &m->mon[mi];
        if (a->dwCommand == 2) {
            if (a->dwFlags & 0x1)
                s->it_content = a->bITContent != 0, s->it_content_type = a->dwITContentType;
            if ((a->dwFlags & 0x2) && a->dwQuantRange > 2)
                return STATUS_INVALID_PARAMETER;
            if (a->dwFlags & 0x2)
                s->quant_range = a->dwQuantRange;
            if (a->dwFlags & 0x4)
                s->aspect_ratio = a->dwAspectRatio & 0xffff;
            *changed = 1;
        } else if (a->dwCommand != 1) {
            return STATUS_INVALID_PARAMETER;
        }
        a->dwFlags = 0x7;
        a->bITContent = s->it_content;
        memset(a->caps, 1, sizeof a->caps);
        a->dwITContentType = s->it_content_type;
        a->dwQuantRange = s->quant_range;
        a->dwAspectRatio = 0x00030000u | s->aspect_ratio;
        return STATUS_SUCCESS;
    }
    case 24: { /* custom (UI) scaling */
        NEED(CUSTOM_SCALING_ARGS);
        CUSTOM_SCALING_ARGS *a = (CUSTOM_SCALING_ARGS *)data;
        int mi = find_monitor((uint32_t)a->ulDisplayUID);
        if (mi < 0 || a->eCustomScalingOpType > 2)
            return STATUS_INVALID_PARAMETER;
        struct monitor_state *s = &m->mon[mi];
        s->custom_scaling = a->eCustomScalingOpType != 1;
        if (a->eCustomScalingOpType == 2)
            s->custom_x = a->ulCustomScalingX, s->custom_y = a->ulCustomScalingY;
        *changed = 1;
        return STATUS_SUCCESS;
    }
    default:
        return STATUS_INVALID_PARAMETER;
    }
#undef NEED
}

/* ---------------------------------------------------------------- gdi32 */

EXPORT uint32_t D3DKMTOpenAdapterFromHdc(D3DKMT_OPENADAPTERFROMHDC *open_adapter)
{
    if (!open_adapter || open_adapter->hDc != DC_HANDLE)
        return STATUS_INVALID_PARAMETER;
    open_adapter->hAdapter = ADAPTER_HANDLE;
    open_adapter->AdapterLuid = ADAPTER_LUID;
    open_adapter->VidPnSourceId = 0;
    return STATUS_SUCCESS;
}

EXPORT uint32_t D3DKMTEscape(D3DKMT_ESCAPE *escape)
{
    if (!escape || escape->hAdapter != ADAPTER_HANDLE || escape->Type != 0 /* driver private */ ||
        !escape->pPrivateDriverData || escape->PrivateDriverDataSize < sizeof(GFX_ESCAPE_HEADER))
        return STATUS_INVALID_PARAMETER;
    uint8_t *data = escape->pPrivateDriverData;
    GFX_ESCAPE_HEADER header;
    memcpy(&header, data, sizeof header);
    if (header.ulMajorEscapeCode != 1)
        return STATUS_INVALID_PARAMETER;
    int changed = 0;
    struct machine *m = lock_state();
    uint32_t status = driver_escape(m, header.uiMinorEscapeCode, data + sizeof header,
                                    escape->PrivateDriverDataSize - (uint32_t)sizeof header, &changed);
    unlock_state(changed);
    return status;
}

EXPORT uint32_t D3DKMTCloseAdapter(D3DKMT_CLOSEADAPTER *close_adapter)
{
    return close_adapter && close_adapter->hAdapter == ADAPTER_HANDLE ? STATUS_SUCCESS : STATUS_INVALID_PARAMETER;
}

/* ---------------------------------------------------------------- kernel32 */

EXPORT uint32_t GetLastError(void) { return last_error; }

EXPORT void *LoadLibrary(const WCHAR *file_name)
{
    char path[4096];
    from_wide(path, sizeof path, file_name);
    for (char *p = path; *p; p++)
        if (*p == '\\')
            *p = '/';
    void *module = *path ? dlopen(path, RTLD_NOW) : NULL;
    if (!module)
        set_error(ERROR_MOD_NOT_FOUND);
    return module;
}

EXPORT void *GetProcAddress(void *module, const char *name)
{
    void *proc = module && name ? dlsym(module, name) : NULL;
    if (!proc)
        set_error(ERROR_PROC_NOT_FOUND);
    return proc;
}

EXPORT int32_t FreeLibrary(void *module)
{
    if (module && dlclose(module) == 0)
        return 1;
    set_error(ERROR_INVALID_HANDLE);
    return 0;
}

/* ---------------------------------------------------------------- setupapi and advapi32: the driver keys */

static const GUID CLASS_DISPLAY = {0x4d36e968, 0xe325, 0x11ce, {0xbf, 0xc1, 0x08, 0x00, 0x2b, 0xe1, 0x03, 0x18}};
static const GUID CLASS_SOFTWARE_COMPONENT = {0x5c4c3332, 0x344d, 0x483c, {0x87, 0x39, 0x25, 0x9e, 0x93, 0x4c, 0x9c, 0xc8}};

/* Device sets and driver keys are these addresses: [0] the adapter, [1] the control panel
   component, [2] an empty set (any other class). */
static char device_sets[3], driver_keys[2];

EXPORT void *SetupDiGetClassDevsW(const GUID *class_guid, int32_t enumerator, void *parent, int32_t flags)
{
    (void)enumerator, (void)parent, (void)flags;
    if (class_guid && memcmp(class_guid, &CLASS_DISPLAY, sizeof(GUID)) == 0)
        return &device_sets[0];
    if (class_guid && memcmp(class_guid, &CLASS_SOFTWARE_COMPONENT, sizeof(GUID)) == 0)
        return &device_sets[1];
    return &device_sets[2];
}

static int device_set(void *set) { return set == &device_sets[0] ? 0 : set == &device_sets[1] ? 1 : set == &device_sets[2] ? 2 : -1; }

EXPORT int32_t SetupDiEnumDeviceInfo(void *set, uint32_t index, SP_DEVINFO_DATA *data)
{
    int s = device_set(set);
    if (s < 0 || !data || data->cbSize != (int32_t)sizeof *data) {
        set_error(s < 0 ? ERROR_INVALID_HANDLE : ERROR_INVALID_PARAMETER);
        return 0;
    }
    if (s == 2 || index != 0) {
        set_error(ERROR_NO_MORE_ITEMS);
        return 0;
    }
    data->ClassGuid = s == 0 ? CLASS_DISPLAY : CLASS_SOFTWARE_COMPONENT;
    data->DevInst = (uint32_t)s + 1;
    return 1;
}

EXPORT void *SetupDiOpenDevRegKey(void *set, SP_DEVINFO_DATA *data, int32_t scope, int32_t profile, int32_t key_type, uint32_t sam)
{
    (void)scope, (void)profile, (void)sam;
    int s = device_set(set);
    if (s < 0 || s == 2 || !data || data->DevInst != (uint32_t)s + 1 || key_type != 2 /* DIREG_DRV */) {
        set_error(ERROR_FILE_NOT_FOUND);
        return (void *)(intptr_t)-1;
    }
    return &driver_keys[s];
}

EXPORT int32_t SetupDiDestroyDeviceInfoList(void *set)
{
    if (device_set(set) >= 0)
        return 1;
    set_error(ERROR_INVALID_HANDLE);
    return 0;
}

#define REG_SZ 1
#define REG_DWORD 4

EXPORT uint32_t RegQueryValueExW(void *key, const WCHAR *value_name, int32_t reserved, int32_t *type, uint8_t *data, int32_t *size)
{
    (void)reserved;
    char name[128], dir[4096], text[4200];
    uint32_t dword = 0, kind = 0;
    from_wide(name, sizeof name, value_name);
    if (key == &driver_keys[0]) { /* the adapter's driver key */
        struct { const char *name; uint32_t value; } dwords[] = {
            {"ShowGaming", 1}, {"DisableRotation", 0}, {"ConnectedStandbyPlatform", 0}, {"IgnoreIGCCMediaStartup", 0},
        };
        for (size_t i = 0; i < sizeof dwords / sizeof dwords[0]; i++)
            if (strcasecmp(name, dwords[i].name) == 0)
                kind = REG_DWORD, dword = dwords[i].value;
        if (strcasecmp(name, "DriverStorePathForMDF") == 0) {
            state_dir(dir, sizeof dir);
            snprintf(text, sizeof text, "%s/DriverStore", dir);
            kind = REG_SZ;
        }
    } else if (key == &driver_keys[1]) { /* the control panel component's driver key */
        if (strcasecmp(name, "Inst") == 0)
            kind = REG_SZ, snprintf(text, sizeof text, "igfxcui");
        if (strcasecmp(name, "Version") == 0)
            kind = REG_SZ, snprintf(text, sizeof text, "3.0.0.0");
    } else {
        return ERROR_INVALID_HANDLE;
    }
    if (!kind)
        return ERROR_FILE_NOT_FOUND;
    int32_t needed = kind == REG_DWORD ? 4 : (int32_t)(strlen(text) + 1) * 2;
    if (type)
        *type = (int32_t)kind;
    if (!data) {
        if (size)
            *size = needed;
        return ERROR_SUCCESS;
    }
    if (!size)
        return ERROR_INVALID_PARAMETER;
    if (*size < needed) {
        *size = needed;
        return ERROR_MORE_DATA;
    }
    if (kind == REG_DWORD) {
        memcpy(data, &dword, 4);
    } else {
        for (int32_t i = 0; i < needed / 2; i++) {
            WCHAR c = (unsigned char)text[i];
            memcpy(data + 2 * i, &c, 2);
        }
    }
    *size = needed;
    return ERROR_SUCCESS;
}

EXPORT uint32_t RegCloseKey(void *key)
{
    return key == &driver_keys[0] || key == &driver_keys[1] ? ERROR_SUCCESS : ERROR_INVALID_HANDLE;
}

/* ---------------------------------------------------------------- powrprof */

static const GUID SCHEME_BALANCED = {0x381b4222, 0xf694, 0x41f0, {0x96, 0x85, 0xff, 0x5b, 0xb2, 0x60, 0xdf, 0x2e}};
static const GUID SUBGROUP_GFX = {0x44f3beca, 0xa7c0, 0x460e, {0x9d, 0xf2, 0xbb, 0x8b, 0x99, 0xe0, 0xcb, 0xa6}};
static const GUID SETTING_GFX_POWER_PLAN = {0x3619c3f2, 0xafb2, 0x4afc, {0xb0, 0xe9, 0xe7, 0xfe, 0xf3, 0x72, 0xde, 0x36}};
static const GUID SUBGROUP_VIDEO = {0x7516b95f, 0xf776, 0x4464, {0x8c, 0x53, 0x06, 0x16, 0x7f, 0x40, 0xcc, 0x99}};
static const GUID SETTING_ADAPTIVE_BRIGHTNESS = {0xfbd9aa66, 0x9553, 0x4097, {0xba, 0x44, 0xed, 0x6e, 0x9d, 0x65, 0xea, 0xb8}};

EXPORT uint32_t PowerGetActiveScheme(void *root, GUID **scheme)
{
    (void)root;
    if (!scheme)
        return ERROR_INVALID_PARAMETER;
    *scheme = malloc(sizeof(GUID)); /* the caller frees it (Marshal.FreeHGlobal) */
    if (!*scheme)
        return 8; /* ERROR_NOT_ENOUGH_MEMORY */
    **scheme = SCHEME_BALANCED;
    return ERROR_SUCCESS;
}

static int same_guid(const GUID *a, const GUID *b) { return memcmp(a, b, sizeof(GUID)) == 0; }

static uint32_t read_power_value(const GUID *scheme, const GUID *subgroup, const GUID *setting, uint32_t dc, uint32_t *value)
{
    if (!scheme || !subgroup || !setting || !value)
        return ERROR_INVALID_PARAMETER;
    struct machine *m = lock_state();
    uint32_t result = ERROR_FILE_NOT_FOUND;
    for (uint32_t i = 0; i < m->n_power; i++)
        if (same_guid(&m->power_value[i].scheme, scheme) && same_guid(&m->power_value[i].subgroup, subgroup) &&
            same_guid(&m->power_value[i].setting, setting) && m->power_value[i].dc == dc) {
            *value = m->power_value[i].value;
            result = ERROR_SUCCESS;
        }
    unlock_state(0);
    if (result != ERROR_SUCCESS && same_guid(subgroup, &SUBGROUP_GFX) && same_guid(setting, &SETTING_GFX_POWER_PLAN))
        *value = 1, result = ERROR_SUCCESS; /* balanced graphics power plan */
    if (result != ERROR_SUCCESS && same_guid(subgroup, &SUBGROUP_VIDEO) && same_guid(setting, &SETTING_ADAPTIVE_BRIGHTNESS))
        *value = dc, result = ERROR_SUCCESS; /* adaptive brightness on battery only */
    return result;
}

static uint32_t write_power_value(const GUID *scheme, const GUID *subgroup, const GUID *setting, uint32_t dc, uint32_t value)
{
    if (!scheme || !subgroup || !setting)
        return ERROR_INVALID_PARAMETER;
    struct machine *m = lock_state();
    uint32_t i = 0;
    while (i < m->n_power && !(same_guid(&m->power_value[i].scheme, scheme) && same_guid(&m->power_value[i].subgroup, subgroup) &&
                               same_guid(&m->power_value[i].setting, setting) && m->power_value[i].dc == dc))
        i++;
    if (i == sizeof m->power_value / sizeof m->power_value[0]) {
        unlock_state(0);
        return ERROR_NOT_SUPPORTED;
    }
    if (i == m->n_power)
        m->n_power++;
    m->power_value[i].scheme = *scheme;
    m->power_value[i].subgroup = *subgroup;
    m->power_value[i].setting = *setting;
    m->power_value[i].dc = dc;
    m->power_value[i].value = value;
    unlock_state(1);
    return ERROR_SUCCESS;
}

EXPORT uint32_t PowerReadACValueIndex(void *root, const GUID *scheme, const GUID *subgroup, const GUID *setting, uint32_t *value)
{
    (void)root;
    return read_power_value(scheme, subgroup, setting, 0, value);
}

EXPORT uint32_t PowerReadDCValueIndex(void *root, const GUID *scheme, const GUID *subgroup, const GUID *setting, uint32_t *value)
{
    (void)root;
    return read_power_value(scheme, subgroup, setting, 1, value);
}

EXPORT uint32_t PowerWriteACValueIndex(void *root, const GUID *scheme, const GUID *subgroup, const GUID *setting, uint32_t value)
{
    (void)root;
    return write_power_value(scheme, subgroup, setting, 0, value);
}

EXPORT uint32_t PowerWriteDCValueIndex(void *root, const GUID *scheme, const GUID *subgroup, const GUID *setting, uint32_t value)
{
    (void)root;
    return write_power_value(scheme, subgroup, setting, 1, value);
}

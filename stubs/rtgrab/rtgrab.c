/*
 * Stand-in for the capture SDK RTGrab.dll (a screen recorder these machines lack), as the tray's
 * TitanSDK loads it through LoadLibrary and calls its two exports: StartStreaming takes the
 * recording parameters and opens its output file at the path given (StrStreamingURL); StopStreaming
 * closes it. What the file holds is this stand-in's own: a text header with the parameters at the
 * start, and at the stop the recording's length and the number of frames it spans at its FPS.
 * It answers the SDK's status codes (TitanSDK's TitanReturnStatus).
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))

enum { ErrorSuccess = 0, ErrorNotInitialized = 3, ErrorInvalidParams = 4, ErrorUndefinedBehavior = 5,
       ErrorInvalidVideoParam = 8, ErrorUnsupportedParams = 9, ErrorAudioDeviceNotFound = 10 };

/* TitanSDK.SharedStartStreamingParams: sequential, packed to 1 byte, strings UTF-16. */
#pragma pack(push, 1)
typedef struct {
    uint32_t PID;
    const uint16_t *StrProcessName;
    uint32_t FPS, Bitrate;
    uint16_t PresetId;
    uint32_t OutWidth, OutHeight, EnableMouse;
    const uint16_t *StrStreamingURL, *StrAudioDeviceName;
    uint32_t CaptureType, DisplayId, EnableAudio, AudioBitrate;
} SharedStartStreamingParams;
#pragma pack(pop)

static FILE *output;
static uint32_t fps;
static struct timespec started;

static void from_wide(char *out, size_t size, const uint16_t *in)
{
    size_t n = 0;
    for (; in && in[n] && n + 1 < size; n++)
        out[n] = in[n] < 0x80 ? (char)(in[n] == '\\' ? '/' : in[n]) : '?';
    out[n] = 0;
}

EXPORT int32_t StartStreaming(SharedStartStreamingParams *params)
{
    char path[4096];
    if (output)
        return ErrorUndefinedBehavior;
    if (!params)
        return ErrorInvalidParams;
    from_wide(path, sizeof path, params->StrStreamingURL);
    if (!*path)
        return ErrorInvalidParams;
    if (strstr(path, "://"))
        return ErrorUnsupportedParams; /* streaming to a server */
    if (!params->OutWidth || !params->OutHeight || !params->FPS || !params->Bitrate)
        return ErrorInvalidVideoParam;
    if (params->EnableAudio && access("/dev/snd", F_OK) != 0)
        return ErrorAudioDeviceNotFound;
    if (!(output = fopen(path, "w")))
        return ErrorInvalidParams;
    fps = params->FPS;
    clock_gettime(CLOCK_MONOTONIC, &started);
    fprintf(output, "RTGrab stand-in recording\ncapture=%s display=%u size=%ux%u fps=%u bitrate=%u mouse=%u audio=%u audio_bitrate=%u\n",
            params->CaptureType == 1 ? "desktop" : "render-target", params->DisplayId, params->OutWidth, params->OutHeight,
            params->FPS, params->Bitrate, params->EnableMouse, params->EnableAudio, params->AudioBitrate);
    fflush(output);
    return ErrorSuccess;
}

EXPORT int32_t StopStreaming(void)
{
    struct timespec now;
    if (!output)
        return ErrorNotInitialized;
    clock_gettime(CLOCK_MONOTONIC, &now);
    long ms = (now.tv_sec - started.tv_sec) * 1000 + (now.tv_nsec - started.tv_nsec) / 1000000;
    fprintf(output, "duration_ms=%ld frames=%ld\n", ms, ms * fps / 1000);
    fclose(output);
    output = NULL;
    return ErrorSuccess;
}

/*
 * Stand-in for Windows CE's coredll and its BKL1: backlight driver (built into out/libcoredll.so,
 * which Mono finds for DllImport("coredll.dll")). Only the functions the panel's code calls, under
 * the plain names of its DllImports; strings arrive as UTF-8.
 * - CreateFile opens only the device "BKL1:"; DeviceIoControl on it keeps the AC and battery
 *   levels in the process, as the driver would. CreateEvent/SetEvent/CloseHandle: event handles.
 * - GetFileVersionInfoSize/GetFileVersionInfo/VerQueryValue("\\"): the PE version resource
 *   (VS_VERSIONINFO) of a file and its VS_FIXEDFILEINFO block.
 * - SetCursor: no pointer here, so the previous cursor is always none.
 * - waveOutOpen/Write/SetVolume/Close: the wave output device writes the PCM it gets, scaled by its
 *   volume, into a WAV file named by COREDLL_WAVE_FILE (default "waveout.wav" in the working folder).
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define INVALID_HANDLE ((intptr_t)-1)
#define BKL_HANDLE ((intptr_t)0x424b4c31)
/* CTL_CODE(FILE_DEVICE_UNKNOWN, 0x801/0x802, METHOD_BUFFERED, FILE_ANY_ACCESS), as NativeMethods */
#define IOCTL_BKL_SET_SETTINGS 0x00222004u
#define IOCTL_BKL_GET_BRIGHTNESS 0x00222008u

typedef struct {
    uint32_t dwBrightness_ExPower;
    int32_t fEnable_ExPower;
    uint32_t dwBrightness_Battery;
    int32_t fEnable_Battery;
} BKL_SETTINGS_INFO;

static uint32_t bkl_ac = 255, bkl_battery = 255;

intptr_t SetCursor(intptr_t cursor)
{
    return 0;
}

intptr_t CreateFile(const char *name, uint32_t access, uint32_t share, void *security,
                    uint32_t disposition, uint32_t flags, intptr_t templ)
{
    if (name != NULL && strcmp(name, "BKL1:") == 0)
        return BKL_HANDLE;
    errno = ENOENT;
    return INVALID_HANDLE;
}

int DeviceIoControl(intptr_t device, uint32_t code, void *in, uint32_t inSize, void *out,
                    uint32_t outSize, uint32_t *returned, void *overlapped)
{
    if (returned != NULL)
        *returned = 0;
    if (device != BKL_HANDLE) {
        errno = EBADF;
        return 0;
    }
    if (code == IOCTL_BKL_SET_SETTINGS && in != NULL && inSize >= sizeof(BKL_SETTINGS_INFO)) {
        const BKL_SETTINGS_INFO *info = in;
        if (info->fEnable_ExPower)
            bkl_ac = info->dwBrightness_ExPower;
        if (info->fEnable_Battery)
            bkl_battery = info->dwBrightness_Battery;
        return 1;
    }
    if (code == IOCTL_BKL_GET_BRIGHTNESS && out != NULL && outSize >= sizeof(uint32_t)) {
        memcpy(out, &bkl_ac, sizeof(uint32_t));
        if (returned != NULL)
            *returned = sizeof(uint32_t);
        return 1;
    }
    errno = EINVAL;
    return 0;
}

/* Events: a handle points at its signalled flag. */
intptr_t CreateEvent(void *attributes, int manualReset, int initialState, const char *name)
{
    int *signalled = malloc(sizeof(int));
    if (signalled == NULL)
        return 0;
    *signalled = initialState;
    return (intptr_t)signalled;
}

int SetEvent(intptr_t event)
{
    if (event == 0 || event == INVALID_HANDLE)
        return 0;
    *(int *)event = 1;
    return 1;
}

int CloseHandle(intptr_t handle)
{
    if (handle == 0 || handle == INVALID_HANDLE)
        return 0;
    if (handle != BKL_HANDLE)
        free((void *)handle);
    return 1;
}

/* ---- file version: the RT_VERSION resource of a PE file ---- */

static uint32_t rd32(const unsigned char *p) { return p[0] | p[1] << 8 | p[2] << 16 | (uint32_t)p[3] << 24; }
static uint16_t rd16(const unsigned char *p) { return p[0] | p[1] << 8; }

static unsigned char *read_file(const char *path, long *size)
{
    FILE *f = fopen(path, "rb");
    unsigned char *buf = NULL;
    if (f == NULL)
        return NULL;
    if (fseek(f, 0, SEEK_END) == 0 && (*size = ftell(f)) > 0 && fseek(f, 0, SEEK_SET) == 0) {
        buf = malloc(*size);
        if (buf != NULL && fread(buf, 1, *size, f) != (size_t)*size) {
            free(buf);
            buf = NULL;
        }
    }
    fclose(f);
    return buf;
}

/* File offset of an RVA through the section table, or -1. */
static long rva_to_offset(const unsigned char *sections, int count, uint32_t rva)
{
    for (int i = 0; i < count; i++) {
        const unsigned char *s = sections + 40 * i;
        uint32_t va = rd32(s + 12), vsize = rd32(s + 8), raw = rd32(s + 20);
        if (vsize < rd32(s + 16))
            vsize = rd32(s + 16);
        if (rva >= va && rva < va + vsize)
            return raw + (rva - va);
    }
    return -1;
}

/* Finds the version resource: its offset and size in the file, 0 when there is none. */
static int find_version(const unsigned char *pe, long size, long *offset, uint32_t *length)
{
    if (size < 0x40 || pe[0] != 'M' || pe[1] != 'Z')
        return 0;
    long nt = rd32(pe + 0x3c);
    if (nt + 24 > size || memcmp(pe + nt, "PE\0\0", 4) != 0)
        return 0;
    int nsections = rd16(pe + nt + 6);
    long opt = nt + 24;
    long sections = opt + rd16(pe + nt + 20);
    long dirs = opt + (rd16(pe + opt) == 0x20b ? 112 : 96);
    if (sections + 40L * nsections > size || dirs + 24 > size)
        return 0;
    uint32_t rsrc_rva = rd32(pe + dirs + 16);
    long rsrc = rva_to_offset(pe + sections, nsections, rsrc_rva);
    if (rsrc_rva == 0 || rsrc < 0)
        return 0;
    /* three levels: type 16 (RT_VERSION), then the first name and the first language */
    long dir = rsrc;
    for (int level = 0; level < 3; level++) {
        if (dir + 16 > size)
            return 0;
        int n = rd16(pe + dir + 12) + rd16(pe + dir + 14);
        long entry = -1;
        for (int i = 0; i < n && dir + 16 + 8L * (i + 1) <= size; i++) {
            const unsigned char *e = pe + dir + 16 + 8 * i;
            if (level > 0 || rd32(e) == 16) {
                entry = rd32(e + 4);
                break;
            }
        }
        if (entry < 0 || ((entry & 0x80000000) != 0) != (level < 2))
            return 0;
        dir = rsrc + (entry & 0x7fffffff);
    }
    if (dir + 16 > size)
        return 0;
    *offset = rva_to_offset(pe + sections, nsections, rd32(pe + dir));
    *length = rd32(pe + dir + 4);
    return *offset >= 0 && *offset + (long)*length <= size && *length > 0;
}

int GetFileVersionInfoSize(const char *filename, int *handle)
{
    long size = 0, offset;
    uint32_t length = 0;
    unsigned char *pe = read_file(filename, &size);
    if (handle != NULL)
        *handle = 0;
    if (pe == NULL)
        return 0;
    if (!find_version(pe, size, &offset, &length))
        length = 0;
    free(pe);
    return (int)length;
}

int GetFileVersionInfo(const char *filename, int handle, int len, void *buffer)
{
    long size = 0, offset;
    uint32_t length = 0;
    int ok = 0;
    unsigned char *pe = read_file(filename, &size);
    if (pe == NULL || buffer == NULL || len <= 0)
        return 0;
    if (find_version(pe, size, &offset, &length)) {
        memcpy(buffer, pe + offset, length < (uint32_t)len ? length : (uint32_t)len);
        ok = 1;
    }
    free(pe);
    return ok;
}

/* Only the root block "\": VS_FIXEDFILEINFO follows the key "VS_VERSION_INFO" at a 4-byte boundary. */
int VerQueryValue(const unsigned char *buffer, const char *subBlock, void **block, int *len)
{
    if (buffer == NULL || subBlock == NULL || strcmp(subBlock, "\\") != 0)
        return 0;
    int valueLength = rd16(buffer + 2);
    const unsigned char *value = buffer + 6;
    while (rd16(value) != 0)
        value += 2;
    value += 2;
    value = buffer + ((value - buffer + 3) & ~3);
    if (valueLength < 52 || rd32(value) != 0xFEEF04BDu)
        return 0;
    *block = (void *)value;
    *len = valueLength;
    return 1;
}

/* ---- wave output: PCM into a WAV file ---- */

typedef struct {
    uint16_t wFormatTag, nChannels;
    uint32_t nSamplesPerSec, nAvgBytesPerSec;
    uint16_t nBlockAlign, wBitsPerSample, cbSize;
} WAVEFORMATEX;

typedef struct {
    char *lpData;
    uint32_t dwBufferLength, dwBytesRecorded;
    uintptr_t dwUser;
    uint32_t dwFlags, dwLoops;
    void *lpNext;
    uintptr_t reserved;
} WAVEHDR;

typedef struct {
    FILE *file;
    uint32_t volume, data;
    uint16_t bits, channels;
} WAVEOUT;

#define MMSYSERR_NOERROR 0
#define MMSYSERR_INVALHANDLE 5
#define MMSYSERR_INVALPARAM 11
#define WAVERR_BADFORMAT 32
#define WHDR_DONE 1

static uint32_t device_volume = 0xFFFFFFFFu;

static void wr32(FILE *f, uint32_t v) { unsigned char b[4] = { v, v >> 8, v >> 16, v >> 24 }; fwrite(b, 1, 4, f); }
static void wr16(FILE *f, uint16_t v) { unsigned char b[2] = { v, v >> 8 }; fwrite(b, 1, 2, f); }

int waveOutOpen(intptr_t *handle, uint32_t device, const WAVEFORMATEX *format, intptr_t callback,
                intptr_t instance, uint32_t flags)
{
    if (handle == NULL || format == NULL)
        return MMSYSERR_INVALPARAM;
    if (format->wFormatTag != 1 || (format->wBitsPerSample != 8 && format->wBitsPerSample != 16))
        return WAVERR_BADFORMAT;
    const char *name = getenv("COREDLL_WAVE_FILE");
    WAVEOUT *wo = calloc(1, sizeof(WAVEOUT));
    if (wo == NULL || (wo->file = fopen(name != NULL && *name ? name : "waveout.wav", "wb")) == NULL) {
        free(wo);
        return MMSYSERR_INVALPARAM;
    }
    wo->volume = device_volume;
    wo->bits = format->wBitsPerSample;
    wo->channels = format->nChannels;
    fwrite("RIFF", 1, 4, wo->file);
    wr32(wo->file, 36);
    fwrite("WAVEfmt ", 1, 8, wo->file);
    wr32(wo->file, 16);
    wr16(wo->file, 1);
    wr16(wo->file, format->nChannels);
    wr32(wo->file, format->nSamplesPerSec);
    wr32(wo->file, format->nSamplesPerSec * format->nBlockAlign);
    wr16(wo->file, format->nBlockAlign);
    wr16(wo->file, format->wBitsPerSample);
    fwrite("data", 1, 4, wo->file);
    wr32(wo->file, 0);
    fflush(wo->file);
    *handle = (intptr_t)wo;
    return MMSYSERR_NOERROR;
}

int waveOutWrite(intptr_t handle, WAVEHDR *header, uint32_t size)
{
    WAVEOUT *wo = (WAVEOUT *)handle;
    if (wo == NULL)
        return MMSYSERR_INVALHANDLE;
    if (header == NULL || size < sizeof(WAVEHDR))
        return MMSYSERR_INVALPARAM;
    uint32_t left = wo->volume & 0xFFFF, right = wo->volume >> 16, step = wo->bits / 8;
    uint32_t length = header->dwBufferLength - header->dwBufferLength % step;
    for (uint32_t i = 0; i < length; i += step) {
        int32_t scale = wo->channels == 2 && (i / step) % 2 ? right : left;
        if (wo->bits == 16)
            wr16(wo->file, (uint16_t)(int16_t)((int16_t)rd16((const unsigned char *)header->lpData + i) * scale / 0xFFFF));
        else
            fputc(128 + ((unsigned char)header->lpData[i] - 128) * scale / 0xFFFF, wo->file);
    }
    wo->data += length;
    fseek(wo->file, 4, SEEK_SET);
    wr32(wo->file, 36 + wo->data);
    fseek(wo->file, 40, SEEK_SET);
    wr32(wo->file, wo->data);
    fseek(wo->file, 0, SEEK_END);
    fflush(wo->file);
    header->dwFlags |= WHDR_DONE;
    return MMSYSERR_NOERROR;
}

/* A null handle sets the device's volume (low word left, high word right). */
int waveOutSetVolume(intptr_t handle, uint32_t volume)
{
    if (handle == 0)
        device_volume = volume;
    else
        ((WAVEOUT *)handle)->volume = volume;
    return MMSYSERR_NOERROR;
}

int waveOutClose(intptr_t handle)
{
    WAVEOUT *wo = (WAVEOUT *)handle;
    if (wo == NULL)
        return MMSYSERR_INVALHANDLE;
    fclose(wo->file);
    free(wo);
    return MMSYSERR_NOERROR;
}

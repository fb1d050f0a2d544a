/* Stand-in for CameraAPI.dll, the handheld's camera library wrapped by
 * MiveRix.Embedded.CameraCapture.CameraAPIAssembly. Built with gcc as libCameraAPI.so, the name
 * Mono probes for DllImport("CameraAPI.dll"). It holds only the entry points the wrapper imports.
 * There is no camera: it keeps the resolution and properties it is given, reports the media type and
 * one blank frame when the preview starts, and a snap writes a blank (white) 24-bit BMP of the chosen
 * resolution to the file asked for (a caption is not drawn: there is no font here). A "Flash=0" line
 * in the EXM file's section of the profile named at init tells of a module without flash, whose flash
 * properties are refused. Strings arrive as UTF-16 (CharSet.Unicode). Results are the wrapper's
 * CamResult values. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum { OK, ERR_NOTCONNECTED, ERR_DRIVER, ERR_PARAMETER, ERR_UNSUPPORTED, ERR_LOAD_EXMFILE,
       ERR_PROFILE, ERR_MEMORY, ERR_NOIMAGE, ERR_NORESPONSE, ERR_GENERALFAULT };
enum { CAM_AUTO = 1, CAM_MANUAL = 2, FLASH = 16, FOCUS_MODE = 213, FOCUS_TRIGGER = 2, FLASH_EX = 214 };

typedef void (*frame_cb)(void *buf, int len, int height, int width, int stride);
typedef void (*media_cb)(int height, int width, int size, int stride);

static const int res_w[] = { 320, 640, 800, 1600 }, res_h[] = { 240, 480, 600, 1200 };
static int inited, previewing, res, no_flash;
static void *events_window;
static frame_cb on_frame;
static media_cb on_media;
static unsigned char *frame;
static struct { int set, value, flags; } props[215];

static int stride(void) { return (res_w[res] * 3 + 3) & ~3; }

/* Property ids the wrapper's CamPropertyType names: 0..16 and 209..214. */
static int valid_prop(int p) { return (p >= 0 && p <= 16) || (p >= 209 && p <= 214); }

/* UTF-16 -> UTF-8 into out (a path for fopen). */
static void utf8(const uint16_t *s, char *out, size_t n)
{
    size_t o = 0;
    for (; s && *s && o + 4 < n; s++) {
        uint32_t c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
        if (c < 0x80) out[o++] = c;
        else if (c < 0x800) { out[o++] = 0xC0 | c >> 6; out[o++] = 0x80 | (c & 63); }
        else if (c < 0x10000) { out[o++] = 0xE0 | c >> 12; out[o++] = 0x80 | (c >> 6 & 63); out[o++] = 0x80 | (c & 63); }
        else { out[o++] = 0xF0 | c >> 18; out[o++] = 0x80 | (c >> 12 & 63); out[o++] = 0x80 | (c >> 6 & 63); out[o++] = 0x80 | (c & 63); }
    }
    out[o] = 0;
}

static void put(FILE *f, uint32_t v, int bytes) { while (bytes--) { fputc(v & 255, f); v >>= 8; } }

static int write_blank_bmp(const uint16_t *name, int quality)
{
    char path[4096];
    if (!inited) return ERR_NOTCONNECTED;
    if (quality < 0 || quality > 2) return ERR_PARAMETER;
    utf8(name, path, sizeof path);
    if (!path[0]) return ERR_PARAMETER;
    FILE *f = fopen(path, "wb");
    if (!f) return ERR_GENERALFAULT;
    int w = res_w[res], h = res_h[res], size = stride() * h;
    fputs("BM", f); put(f, 54 + size, 4); put(f, 0, 4); put(f, 54, 4);
    put(f, 40, 4); put(f, w, 4); put(f, h, 4); put(f, 1, 2); put(f, 24, 2);
    put(f, 0, 4); put(f, size, 4); put(f, 2835, 4); put(f, 2835, 4); put(f, 0, 4); put(f, 0, 4);
    for (int i = 0; i < size; i++) fputc(0xFF, f);
    return fclose(f) == 0 ? OK : ERR_GENERALFAULT;
}

int camGetDllRevision(uint16_t *revision)
{
    static const char text[] = "CameraAPI stand-in 1.0";
    if (!revision) return ERR_PARAMETER;
    for (size_t i = 0; i < sizeof text; i++) revision[i] = text[i];
    return OK;
}

int camGetCameraID(int *id)
{
    if (!inited) return ERR_NOTCONNECTED;
    if (!id) return ERR_PARAMETER;
    *id = 0; /* no camera module */
    return OK;
}

/* The EXM file, when one is named, must be there to be read; the profile names its section. */
int camInit(void *hwnd, const uint16_t *ini_file, const uint16_t *profile)
{
    char path[4096], section[260] = "[", line[512];
    int in_section = 0;
    (void)hwnd;
    utf8(ini_file, path, sizeof path);
    utf8(profile, section + 1, sizeof section - 2);
    strcat(section, "]");
    no_flash = 0;
    if (path[0]) {
        FILE *f = fopen(path, "rb");
        if (!f) return ERR_LOAD_EXMFILE;
        while (fgets(line, sizeof line, f)) {
            line[strcspn(line, "\r\n")] = 0;
            if (line[0] == '[') in_section = strcmp(line, section) == 0;
            else if (in_section && strcmp(line, "Flash=0") == 0) no_flash = 1;
        }
        fclose(f);
    }
    inited = 1; previewing = 0; res = 0;
    memset(props, 0, sizeof props);
    return OK;
}

int camSetEventsWindow(void *hwnd)
{
    if (!inited) return ERR_NOTCONNECTED;
    events_window = hwnd; /* no window messages are sent here */
    return OK;
}

int camRegisterCallback(frame_cb cb) { if (!inited) return ERR_NOTCONNECTED; on_frame = cb; return OK; }
int camRegisterMediaTypeCallback(media_cb cb) { if (!inited) return ERR_NOTCONNECTED; on_media = cb; return OK; }

int camStartPreview(void)
{
    if (!inited) return ERR_NOTCONNECTED;
    int w = res_w[res], h = res_h[res], size = stride() * h;
    free(frame);
    if (!(frame = malloc(size))) return ERR_MEMORY;
    memset(frame, 0xFF, size);
    previewing = 1;
    if (on_media) on_media(h, w, size, stride());
    if (on_frame) on_frame(frame, size, h, w, stride());
    return OK;
}

int camStopPreview(void)
{
    if (!inited) return ERR_NOTCONNECTED;
    previewing = 0;
    free(frame); frame = NULL;
    return OK;
}

int camSnapPicture(const uint16_t *file_name, int quality) { return write_blank_bmp(file_name, quality); }

int camSnapPictureWithText(const uint16_t *file_name, int quality, const uint16_t *caption,
                           unsigned length, unsigned location, unsigned color, void *font)
{
    (void)caption; (void)length; (void)color; (void)font;
    if (location > 10 || location % 4 == 3) return ERR_PARAMETER; /* OverlayLoc: row * 4 + column */
    return write_blank_bmp(file_name, quality);
}

int camShutDown(void)
{
    if (!inited) return ERR_NOTCONNECTED;
    camStopPreview();
    inited = 0; on_frame = NULL; on_media = NULL; events_window = NULL;
    return OK;
}

int camGetPropertyRange(int p, int *min, int *max, int *step, int *def, int *caps)
{
    (void)min; (void)max; (void)step; (void)def; (void)caps;
    if (!inited) return ERR_NOTCONNECTED;
    if (!valid_prop(p)) return ERR_PARAMETER;
    return ERR_UNSUPPORTED; /* no hardware, so no ranges */
}

/* A property never set is under automatic control with value 0. */
int camGetProperty(int p, int *value, int *flags)
{
    if (!inited) return ERR_NOTCONNECTED;
    if (!valid_prop(p) || !value || !flags) return ERR_PARAMETER;
    *value = props[p].value;
    *flags = props[p].set ? props[p].flags : CAM_AUTO;
    return OK;
}

int camSetProperty(int p, int value, int flags)
{
    if (!inited) return ERR_NOTCONNECTED;
    if (!valid_prop(p) || (flags != CAM_AUTO && flags != CAM_MANUAL)) return ERR_PARAMETER;
    if (no_flash && (p == FLASH || p == FLASH_EX)) return ERR_UNSUPPORTED;
    props[p].set = 1; props[p].value = value; props[p].flags = flags;
    return OK;
}

int camGetResolutionCount(int *count)
{
    if (!inited) return ERR_NOTCONNECTED;
    if (!count) return ERR_PARAMETER;
    *count = 4;
    return OK;
}

int camGetResolutionDimensions(int *height, int *width, int index)
{
    if (!inited) return ERR_NOTCONNECTED;
    if (!height || !width || index < 0 || index > 3) return ERR_PARAMETER;
    *height = res_h[index]; *width = res_w[index];
    return OK;
}

int camSetResolution(unsigned index)
{
    if (!inited) return ERR_NOTCONNECTED;
    if (index > 3) return ERR_PARAMETER;
    res = index;
    return OK;
}

/* Focus can be fired only in trigger mode (what AutoFocus sets first). */
int camTriggerFocus(void)
{
    if (!inited) return ERR_NOTCONNECTED;
    return props[FOCUS_MODE].value == FOCUS_TRIGGER ? OK : ERR_PARAMETER;
}

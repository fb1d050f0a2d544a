/* Stand-in for SD2.dll, the handheld's barcode decoder library wrapped by
 * MiveRix.Embedded.SwiftDecoder (SwiftDecoderAssembly, SDDecodeException). Built with gcc as
 * libSD2.so, the name Mono probes for DllImport("SD2.dll"). It holds only the entry points the
 * wrapper imports. Each decoder object keeps the numeric properties it is given (ids 0x4xxxxxxx;
 * the image pointer and the callbacks at pointer size, the rest as Int32). A decode goes over the
 * image in bands of 64 lines, calling the progress callback after each (and stopping when
 * PROP_PROGRESS_CANCEL is set), then reports STATUS_COARSE_FIND_COMPLETE through the status
 * callback. It decodes nothing: no symbol is found, so the result callback is never called.
 * As the wrapper expects, a call returns 0 on failure and SD_GetLastError gives the reason. */
#include <stdint.h>
#include <stdlib.h>

enum { ERR_INVALID_HANDLE = 1001, ERR_READ_ONLY, ERR_UNKNOWN_PROPERTY, ERR_TOO_MANY_OBJECTS,
       ERR_PROPERTY_LIFETIME, ERR_COMPONENT_ABSENT, ERR_COMPONENT_UNAUTHORIZED, ERR_PROPERTY_VALUE,
       ERR_IMAGE_PROPERTY_VALUE, ERR_INSUFFICIENT_MEMORY };
enum { CALLBACK_RESULT = 0x40003001, CALLBACK_PROGRESS, CALLBACK_TIMER, CALLBACK_STATUS,
       IMAGE_HEIGHT = 0x40004001, IMAGE_LINE_DELTA, IMAGE_POINTER = 0x40004004, IMAGE_WIDTH,
       PROP_PROGRESS_CANCEL = 0x40006001, PROGRESS_CANCEL = 1, STATUS_COARSE_FIND_COMPLETE = 2,
       MAX_PROPS = 128, BAND = 64 };

typedef void (*sd_cb)(void *handle);
typedef void (*sd_status_cb)(void *handle, int status);

typedef struct decoder {
    struct decoder *next;
    int count;
    struct { uint32_t id; intptr_t value; } props[MAX_PROPS];
} decoder;

static decoder *live;
static int last_error;

static int fail(int error) { last_error = error; return 0; }

static decoder *find(void *handle)
{
    for (decoder *d = live; d; d = d->next)
        if (d == handle) return d;
    return NULL;
}

static int is_pointer(uint32_t id) { return id == IMAGE_POINTER || (id >> 12) == 0x40003; }

static intptr_t *slot(decoder *d, uint32_t id)
{
    for (int i = 0; i < d->count; i++)
        if (d->props[i].id == id) return &d->props[i].value;
    return NULL;
}

static intptr_t get(decoder *d, uint32_t id) { intptr_t *v = slot(d, id); return v ? *v : 0; }

void *SD_Create(void)
{
    decoder *d = calloc(1, sizeof *d);
    if (!d) { fail(ERR_INSUFFICIENT_MEMORY); return NULL; }
    d->next = live; live = d;
    last_error = 0;
    return d;
}

int SD_Destroy(void *handle)
{
    for (decoder **p = &live; *p; p = &(*p)->next)
        if (*p == handle) { *p = (*p)->next; free(handle); last_error = 0; return 1; }
    return fail(ERR_INVALID_HANDLE);
}

int SD_GetLastError(void) { return last_error; }

/* Results (module 0x7) and version (0x8) are read-only; only numeric properties are kept. */
int SD_Set(void *handle, uint32_t id, intptr_t data)
{
    decoder *d = find(handle);
    if (!d) return fail(ERR_INVALID_HANDLE);
    if ((id >> 28) != 4) return fail(ERR_UNKNOWN_PROPERTY);
    if ((id >> 12 & 0xFFFF) == 7 || (id >> 12 & 0xFFFF) == 8) return fail(ERR_READ_ONLY);
    intptr_t value = is_pointer(id) ? data : (int32_t)data;
    intptr_t *v = slot(d, id);
    if (!v) {
        if (d->count == MAX_PROPS) return fail(ERR_INSUFFICIENT_MEMORY);
        d->props[d->count].id = id;
        v = &d->props[d->count++].value;
    }
    *v = value;
    last_error = 0;
    return 1;
}

int SD_Get(void *handle, uint32_t id, void *data)
{
    decoder *d = find(handle);
    if (!d) return fail(ERR_INVALID_HANDLE);
    intptr_t *v = slot(d, id);
    if (!v) return fail(ERR_UNKNOWN_PROPERTY);
    if (is_pointer(id)) *(intptr_t *)data = *v;
    else *(int32_t *)data = (int32_t)*v;
    last_error = 0;
    return 1;
}

static int check_image(decoder *d)
{
    if (!get(d, IMAGE_POINTER) || get(d, IMAGE_WIDTH) <= 0 || get(d, IMAGE_HEIGHT) <= 0
        || (slot(d, IMAGE_LINE_DELTA) && get(d, IMAGE_LINE_DELTA) < get(d, IMAGE_WIDTH)))
        return fail(ERR_IMAGE_PROPERTY_VALUE);
    return 1;
}

int SD_Decode(void *handle)
{
    decoder *d = find(handle);
    if (!d) return fail(ERR_INVALID_HANDLE);
    if (!check_image(d)) return 0;
    sd_cb progress = (sd_cb)get(d, CALLBACK_PROGRESS);
    sd_status_cb status = (sd_status_cb)get(d, CALLBACK_STATUS);
    SD_Set(d, PROP_PROGRESS_CANCEL, 0);
    for (intptr_t line = 0; line < get(d, IMAGE_HEIGHT); line += BAND) {
        if (progress) progress(d);
        if (get(d, PROP_PROGRESS_CANCEL) == PROGRESS_CANCEL) break;
    }
    if (status) status(d, STATUS_COARSE_FIND_COMPLETE);
    last_error = 0;
    return 1;
}

/* Automatic gain control needs an image too; the stand-in has no gain to change. */
int SD_ComputeAGC(void *handle)
{
    decoder *d = find(handle);
    if (!d) return fail(ERR_INVALID_HANDLE);
    if (!check_image(d)) return 0;
    last_error = 0;
    return 1;
}

/* Stand-in for Windows' shell32.dll (not Windows): SHGetFileInfo gives every path the same blank
 * placeholder icon. Under Mono an HICON is a libgdiplus image, so the icon is a blank 16x16
 * bitmap that DestroyIcon in libuser32.so frees. */
#include <stddef.h>
#include <stdint.h>

#define PixelFormat32bppARGB 0x0026200A

int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, uint8_t *scan0, void **bitmap);

typedef struct
{
    void *hIcon;
    int iIcon;
    uint32_t dwAttributes;
} SHFILEINFO_HEAD;

intptr_t SHGetFileInfo(const char *path, uint32_t attributes, SHFILEINFO_HEAD *info, uint32_t size, uint32_t flags)
{
    void *bitmap = NULL;

    (void)path;
    (void)size;
    (void)flags;
    if (GdipCreateBitmapFromScan0(16, 16, 0, PixelFormat32bppARGB, NULL, &bitmap) != 0)
        return 0;
    info->hIcon = bitmap;
    info->iIcon = 0;
    info->dwAttributes = attributes;
    return 1;
}

/* Stand-in for Windows' user32.dll (not Windows): DestroyIcon frees the libgdiplus image that
 * SHGetFileInfo in libshell32.so handed out as an icon. */
int GdipDisposeImage(void *image);

int DestroyIcon(void *icon)
{
    return GdipDisposeImage(icon) == 0;
}

/*
 * Stand-in for Windows' user32.dll, built as libuser32.so: DestroyIcon, which DriveLedTray calls
 * on each handle Bitmap.GetHicon gave it. It frees nothing and succeeds.
 */
int DestroyIcon(void *hIcon)
{
    return 1;
}

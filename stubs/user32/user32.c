/* Stand-in for the Windows call GetScrollPos of user32.dll, which Mono cannot
   reach: the device list here is never scrolled, so the position is 0. */
int GetScrollPos(void *hWnd, int nBar)
{
    return 0;
}

/*
 * Stand-in for the two user32 calls of FrmMessagebox's drag handlers (Windows is not here).
 * ReleaseCapture and SendMessage only let the handlers run: no window is moved here.
 */

int ReleaseCapture(void)
{
    return 1;
}

int SendMessage(void *hWnd, int msg, int wParam, int lParam)
{
    (void)hWnd; (void)msg; (void)wParam; (void)lParam;
    return 0;
}

namespace FrameworkTools.Win32
{
    /// <summary>
    /// Window messages, with Windows' values.
    /// </summary>
    public enum Msgs
    {
        WM_DRAWCLIPBOARD = 0x0308,
        WM_CHANGECBCHAIN = 0x030D,
        WM_HOTKEY = 0x0312,
    }
}

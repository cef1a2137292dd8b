namespace VHelper.Views
{
    /// <summary>
    /// What the tray view model asks of the view that owns the tray icon.
    /// </summary>
    public interface INotifyIconView
    {
        void OpenTrayPopup();
    }
}

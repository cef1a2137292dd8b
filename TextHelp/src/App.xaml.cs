using System.Windows;
using System.Windows.Controls.Primitives;
using H.NotifyIcon;
using TextHelp.Controls;
using VHelper.Views;

namespace TextHelp
{
    /// <summary>
    /// Start of the program: the tray icon with its view model, the hotkey window and the welcome
    /// balloon.
    /// </summary>
    public partial class App : Application, INotifyIconView
    {
        private TaskbarIcon notifyIcon;
        private HotKeyTools hotKeyTools;

        private void OnStartup(object sender, StartupEventArgs e)
        {
            notifyIcon = (TaskbarIcon)FindResource("NotifyIcon");
            // The icon comes from resources rather than a visual tree, so it has to be created
            // here before the view model is reached or a balloon is shown.
            notifyIcon.ForceCreate();
            ((NotifyIconViewModel)notifyIcon.DataContext).View = this;
            hotKeyTools = new HotKeyTools();
            // The balloon closes by itself after 4000 ms.
            notifyIcon.ShowCustomBalloon(new WelcomeBalloon { BalloonText = "TextHelp 已启动：Ctrl+Shift+W 截图识别文字。" }, PopupAnimation.Slide, 4000);
        }

        public void OpenTrayPopup()
        {
            notifyIcon.TrayPopupResolved.Placement = PlacementMode.Mouse;
            notifyIcon.TrayPopupResolved.IsOpen = true;
        }

        private void OnExit(object sender, ExitEventArgs e)
        {
            // The hotkeys are released before the icon goes away.
            hotKeyTools.Exit();
            notifyIcon.Dispose();
        }
    }
}

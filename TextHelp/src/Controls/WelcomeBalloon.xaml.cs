using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using H.NotifyIcon;

namespace TextHelp.Controls
{

    public partial class WelcomeBalloon : UserControl
    {
        /// <summary>
        /// A flag to avoid hovering while fading out.
        /// </summary>
        private bool isClosing;

        /// <summary>
        /// Text shown in the balloon, bound by element name from the XAML.
        /// </summary>
        public string BalloonText
        {
            get { return (string)GetValue(BalloonTextProperty); }
            set { SetValue(BalloonTextProperty, value); }
        }

        public static readonly DependencyProperty BalloonTextProperty = DependencyProperty.Register("BalloonText", typeof(string), typeof(WelcomeBalloon), new FrameworkPropertyMetadata(""));

        public WelcomeBalloon()
        {
            InitializeComponent();
            // Lets the balloon take over closing so the fade-out can play first.
            TaskbarIcon.AddBalloonClosingHandler(this, OnBalloonClosing);
        }

        /// <summary>
        /// Keeps the balloon open and marks it as closing so that the
        /// fade-out animation can run.
        /// </summary>
        private void OnBalloonClosing(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops the tray icon from closing the popup at once;
            // OnFadeOutCompleted closes it instead.
            e.Handled = true; //suppresses the popup from being closed immediately
            isClosing = true;
        }

        private void imgClose_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TaskbarIcon taskbarIcon = TaskbarIcon.GetParentTaskbarIcon(this);
            // CloseBalloon raises the closing event, which starts the fade-out, not an instant
            // close.
            taskbarIcon.CloseBalloon();
        }

        /// <summary>
        /// Restarts the close timer while the mouse is over the balloon,
        /// unless the balloon is already closing.
        /// </summary>
        private void grid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Once fading out, hovering must not restart the close timer, or the balloon could
            // stay open.
            if (isClosing) return;

            //the tray icon assigned this attached property to simplify access
            TaskbarIcon taskbarIcon = TaskbarIcon.GetParentTaskbarIcon(this);
            taskbarIcon.ResetBalloonCloseTimer();
        }


        /// <summary>
        /// Is called when the fade-out animation ends.
        /// </summary>
        private void OnFadeOutCompleted(object sender, EventArgs e)
        {
            // The balloon is hosted directly in a Popup, so closing the Popup removes it.
            Popup pp = (Popup)this.Parent;
            pp.IsOpen = false;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            //the tray icon assigned this attached property to simplify access
            TaskbarIcon taskbarIcon = TaskbarIcon.GetParentTaskbarIcon(this);
            taskbarIcon.CloseBalloon();
        }
    }
}

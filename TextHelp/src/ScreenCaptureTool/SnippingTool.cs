using System;
using System.Drawing;
using System.Windows.Forms;

namespace ScreenCaptureTool
{
    /// <summary>
    /// Full-screen form over a capture of the screen: a mouse drag selects the area kept in Image,
    /// Esc cancels.
    /// </summary>
    public class SnippingTool : Form
    {
        /// <summary>
        /// Set by the callers before Snip and cleared by their AreaSelected and Cancel handlers.
        /// </summary>
        public static bool mIsCapturing;

        public static Image Image { get; private set; }

        public static event EventHandler AreaSelected;
        public static event EventHandler Cancel;

        private readonly Bitmap screen;
        private Point start;
        private Rectangle selection;

        /// <summary>
        /// Captures the screen and shows the selection form without waiting for it.
        /// </summary>
        public static void Snip()
        {
            Rectangle bounds = Screen.PrimaryScreen.Bounds;
            var screen = new Bitmap(bounds.Width, bounds.Height);
            using (var g = Graphics.FromImage(screen))
            {
                g.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
            }
            new SnippingTool(screen, bounds).Show();
        }

        private SnippingTool(Bitmap screen, Rectangle bounds)
        {
            this.screen = screen;
            BackgroundImage = screen;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            Bounds = bounds;
            TopMost = true;
            ShowInTaskbar = false;
            DoubleBuffered = true;
            Cursor = Cursors.Cross;
        }

        private Rectangle SelectionTo(Point end)
        {
            return Rectangle.FromLTRB(Math.Min(start.X, end.X), Math.Min(start.Y, end.Y), Math.Max(start.X, end.X), Math.Max(start.Y, end.Y));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            start = e.Location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            selection = SelectionTo(e.Location);
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            selection = SelectionTo(e.Location);
            // A click without a drag selects nothing; the form stays for another drag or Esc.
            if (selection.Width == 0 || selection.Height == 0) return;
            Image = screen.Clone(selection, screen.PixelFormat);
            Close();
            AreaSelected?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Escape) return;
            Close();
            Cancel?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var pen = new Pen(Color.Red, 2))
            {
                e.Graphics.DrawRectangle(pen, selection);
            }
        }
    }
}

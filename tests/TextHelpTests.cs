using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FrameworkTools.HotkeyTool;
using ScreenCaptureTool;
using TextHelp;
using TextHelp.Helper;
using Xunit;

// The forms, the hotkeys and the capture flag are shared by the whole program.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class TextHelpTests
    {
        // From stubs/user32: the id and window that hold a combination, as Windows knows them.
        [DllImport("user32.dll")]
        private static extern int FindHotKey(uint modifiers, uint vk, out IntPtr hwnd);

        /// <summary>
        /// MOD_CONTROL (0x0002) | MOD_SHIFT (0x0004).
        /// </summary>
        private const uint CtrlShift = 0x0006;

        // Hands a message to the window the way its message loop does.
        private static void Deliver(Control window, int msg, int wParam, int lParam)
        {
            var m = Message.Create(window.Handle, msg, (IntPtr)wParam, (IntPtr)lParam);
            window.WindowTarget.OnMessage(ref m);
        }

        private static SnippingTool SelectionForm() => Application.OpenForms.OfType<SnippingTool>().SingleOrDefault();

        [Fact]
        public void ParseTextReadsTheImage()
        {
            using (var image = ImgOcrTests.DrawText("Hello brave world"))
            {
                Assert.Equal("Hello brave world", new OCRHelper().ParseText(image).Trim());
            }
        }

        [Fact]
        public void ParseTextThrowsWhenTesseractFailsAndLeavesNoTempFile()
        {
            var before = Directory.GetFiles(Path.GetTempPath());
            // Lang is static. An unknown language makes Tesseract fail, and it is reset in finally
            // so later tests read English again.
            OCRHelper.Lang = new[] { "no_such_language" };
            try
            {
                using (var image = ImgOcrTests.DrawText("Hello"))
                {
                    var error = Assert.Throws<Exception>(() => new OCRHelper().ParseText(image));
                    Assert.StartsWith("Error. Tesseract stopped with an error code = ", error.Message);
                }
            }
            finally
            {
                OCRHelper.Lang = new[] { "eng" };
            }
            // Any file the failed call left in the temp folder shows up here.
            Assert.Empty(Directory.GetFiles(Path.GetTempPath()).Except(before));
        }

        [Fact]
        public void HotkeyStartsSnippingAndEscCancelsIt()
        {
            var tools = new HotKeyTools();
            bool cancelled = false;
            EventHandler onCancel = (s, e) => cancelled = true;
            SnippingTool.Cancel += onCancel;
            try
            {
                int id = FindHotKey(CtrlShift, (uint)Keys.W, out IntPtr hwnd);
                Assert.Equal(tools.Handle, hwnd);
                // 0x0312 is WM_HOTKEY. Like Windows, it carries the key in the high word and the
                // modifiers in the low word: (0x57 << 16) | 6.
                Deliver(tools, 0x0312, id, ((int)Keys.W << 16) | (int)CtrlShift);

                Assert.True(SnippingTool.mIsCapturing);
                // 0x0100 is WM_KEYDOWN, with Escape as the key.
                Deliver(SelectionForm(), 0x0100, (int)Keys.Escape, 0);
                Assert.True(cancelled);
                Assert.Null(SelectionForm());
            }
            finally
            {
                SnippingTool.Cancel -= onCancel;
                // The capture flag is shared, so it is cleared for the tests that follow, even
                // after a failed assert.
                SnippingTool.mIsCapturing = false;
                tools.Exit();
            }
        }

        [Fact]
        public void TakenHotkeyIsSkippedAndExitReleasesTheOthers()
        {
            var other = new Form();
            var taken = new Hotkey { KeyCode = Keys.W, Control = true, Shift = true };
            // The other form takes Ctrl+Shift+W first, so HotKeyTools cannot register it and has
            // to go on to Ctrl+Shift+D.
            Assert.True(taken.Register(other));
            try
            {
                var tools = new HotKeyTools();
                FindHotKey(CtrlShift, (uint)Keys.W, out IntPtr imageWindow);
                FindHotKey(CtrlShift, (uint)Keys.D, out IntPtr wordWindow);
                Assert.Equal(other.Handle, imageWindow);
                Assert.Equal(tools.Handle, wordWindow);

                tools.Exit();
                // -1 means no window holds Ctrl+Shift+D any more.
                Assert.Equal(-1, FindHotKey(CtrlShift, (uint)Keys.D, out _));
            }
            finally
            {
                taken.Unregister();
                other.Dispose();
            }
        }

        [Fact]
        public void DragSelectsTheArea()
        {
            EventArgs selected = null;
            EventHandler onSelected = (s, e) => selected = e;
            SnippingTool.AreaSelected += onSelected;
            try
            {
                SnippingTool.Snip();
                var form = SelectionForm();
                // WM_LBUTTONDOWN with the left button flag. lParam is y << 16 | x, so the press
                // lands at (10, 20). The move and release at (110, 70) span 100 × 50.
                Deliver(form, 0x0201, 1, (20 << 16) | 10);
                Deliver(form, 0x0200, 1, (70 << 16) | 110);
                Deliver(form, 0x0202, 0, (70 << 16) | 110);

                Assert.NotNull(selected);
                Assert.Equal(new System.Drawing.Size(100, 50), SnippingTool.Image.Size);
                Assert.Null(SelectionForm());
            }
            finally
            {
                SnippingTool.AreaSelected -= onSelected;
            }
        }
    }
}

/*
 * Uses a hidden WinForms form as the window that receives global hotkey messages. The constructor
 * registers Ctrl+Shift+W and Ctrl+Shift+D and keeps them in mHotkeys by name; WndProc offers each
 * incoming message to every hotkey, which raises its Pressed event. Ctrl+Shift+W starts a screen
 * snip, guarded by the static SnippingTool capture flag. Exit must run before the form goes away
 * so the hotkeys are released while the window handle still exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using FrameworkTools.HotkeyTool;
using FrameworkTools.Win32;
using ScreenCaptureTool;
using Message = System.Windows.Forms.Message;

namespace TextHelp
{
    public class HotKeyTools : Form
    {
        private bool mIsCapturing;

        /// <summary>
        /// Keyed "image" and "word"; assigning through the indexer replaces any earlier hotkey
        /// stored under the same name.
        /// </summary>
        private readonly Dictionary<string, Hotkey> mHotkeys = new Dictionary<string, Hotkey>();

        public HotKeyTools()
        {

            RegisterHotKey();
        }

        private void StartSnipping()
        {
            // The static flag blocks a second snip while one is open; NotifyIconViewModel clears
            // it on AreaSelected or Cancel.
            if (!SnippingTool.mIsCapturing)
            {
                SnippingTool.mIsCapturing = true;
                SnippingTool.Snip();
            }
        }

        private void RegisterImageCapture()
        {
            mHotkeys["image"] = new Hotkey();
            mHotkeys["image"].KeyCode = Keys.W;
            mHotkeys["image"].Windows = false;
            mHotkeys["image"].Control = true;
            mHotkeys["image"].Shift = true;
            mHotkeys["image"].Pressed += Hk_Image_OnPressed;

            // If the combination is already taken, registration is skipped and Pressed will not
            // fire, but the entry stays in mHotkeys.
            if (!mHotkeys["image"].GetCanRegister(this))
            {
                Console.WriteLine("Already registered");
                return;
            }
            mHotkeys["image"].Register(this);
        }
        private void RegisterWordCapture()
        {
            mHotkeys["word"] = new Hotkey();
            mHotkeys["word"].KeyCode = Keys.D;
            mHotkeys["word"].Shift = true;
            mHotkeys["word"].Control = true;
            mHotkeys["word"].Pressed += Hk_Word_OnPressed;

            if (!mHotkeys["word"].GetCanRegister(this))
            {
                Console.WriteLine("Already registered");
                return;
            }
            mHotkeys["word"].Register(this);
        }

        private void RegisterHotKey()
        {
            RegisterImageCapture();
            RegisterWordCapture();
        }

        private void Hk_Word_OnPressed(object sender, HandledEventArgs e)
        {
            if (string.IsNullOrEmpty(Clipboard.GetText())) return;
        }

        private void Hk_Image_OnPressed(object sender, HandledEventArgs e)
        {
            StartSnipping();
        }

        private void UnregisterHotkey()
        {
           
            foreach (var k in mHotkeys.Keys)
            {
                // Checking Registered is needed because hotkeys that failed to register also sit
                // in the dictionary.
                if (mHotkeys[k].Registered)
                {
                    mHotkeys[k].Unregister();
                }
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Every message goes to every hotkey before the switch below, so hotkey presses are
            // seen whatever happens next.
            foreach (var k in mHotkeys.Keys)
            {
                mHotkeys[k].PreFilterMessage(ref m);
            }

            switch ((Msgs)m.Msg)
            {
                
                // Clipboard-chain messages are consumed here and never reach base.WndProc.
                case Msgs.WM_DRAWCLIPBOARD: break;

                case Msgs.WM_CHANGECBCHAIN: break;

                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        public void Exit()
        {
            // Unregistering comes first because Close destroys the window handle the hotkeys were
            // registered against.
            UnregisterHotkey();
            Close();
        }
    }
}

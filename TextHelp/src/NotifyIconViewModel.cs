/*
 * Backs the tray icon with commands that show or close the main window, start a screen capture,
 * pick the OCR language and exit. The constructor subscribes to the static SnippingTool events.
 * When an area is selected, the handler clears the capture flag, copies the image to the
 * clipboard, runs OCRHelper synchronously, stores the text in OCRResult and opens the tray popup
 * through View. A language choice rewrites the static OCRHelper.Lang, so the next capture uses it.
 */
using H.NotifyIcon;
using System;
using System.Windows.Input;
using TextHelp.Controls;
using VHelper;
using VHelper.Extensions;
using VHelper.Views;


namespace TextHelp
{
    public class NotifyIconViewModel:ViewModelBase
    {
        string mOCRResult;
        public NotifyIconViewModel()
        {
            // Sets English as the starting language and fills LangText before any binding reads
            // it.
            ConfigLang("1");
            ScreenCaptureTool.SnippingTool.AreaSelected += CaptureToolOnAreaSelected;
            ScreenCaptureTool.SnippingTool.Cancel += CaptureToolOnCancel;
        }

        private void CaptureToolOnCancel(object sender, EventArgs e)
        {
            
            // Clearing the flag lets the next StartSnipping call begin a new capture.
            ScreenCaptureTool.SnippingTool.mIsCapturing = false;
        }

        private void CaptureToolOnAreaSelected(object sender, EventArgs e)
        {
            ScreenCaptureTool.SnippingTool.mIsCapturing = false;
            // The image goes on the clipboard before OCR runs, so it stays there even if ParseText
            // throws; ParseText blocks this handler until tesseract exits.
            System.Windows.Forms.Clipboard.SetImage(ScreenCaptureTool.SnippingTool.Image);
            var text = new TextHelp.Helper.OCRHelper().ParseText(ScreenCaptureTool.SnippingTool.Image);
            OCRResult = text;
            // View is assigned from outside and must be set before a capture finishes.
            View.OpenTrayPopup();
        }

        public string OCRResult { get => mOCRResult; set=>this.MutateVerbose(ref mOCRResult, value, RaisePropertyChanged()); }

       
        /// <summary>
        /// Each read of a command property builds a new DelegateCommand.
        /// </summary>
        public ICommand CopyToClipBoardCommand
        {
            get
            {
                return new DelegateCommand { CanExecuteFunc = () => true,
                    CommandAction = () =>{
                        // A null or empty result leaves the clipboard untouched.
                        if (string.IsNullOrEmpty(this.OCRResult)) return;
                    System.Windows.Clipboard.SetText(this.OCRResult);
                } };
            }
        }




        public ICommand ShowWindowCommand
        {
            get
            {
                return new DelegateCommand
                {
                    CanExecuteFunc = () => System.Windows.Application.Current.MainWindow == null,
                    CommandAction = () =>
                    {
                        System.Windows.Application.Current.MainWindow = new MainWindow();
                        System.Windows.Application.Current.MainWindow.Show();
                    }
                };
            }
        }

        public ICommand HideWindowCommand
        {
            get
            {
                return new DelegateCommand
                {
                    CommandAction = () =>
                    {
                        System.Windows.Application.Current.MainWindow.Close();
                    },
                    CanExecuteFunc = () => System.Windows.Application.Current.MainWindow != null
                };
            }
        }

        public ICommand ExitApplicationCommand
        {
            get
            {
                return new DelegateCommand
                {
                    CommandAction = () =>
                    {
                        // Removing the handlers drops the static events' references to this
                        // instance before the application shuts down.
                        ScreenCaptureTool.SnippingTool.AreaSelected -= CaptureToolOnAreaSelected;
                        ScreenCaptureTool.SnippingTool.Cancel  -= CaptureToolOnCancel;
                        System.Windows.Application.Current.Shutdown();
                    }
                };
            }
        }


        public ICommand OCR
        {
            get
            {
                return new DelegateCommand
                {
                    CommandAction = () =>
                    {
                        StartSnipping();
                    },
                    CanExecuteFunc = () => true
                };
            }
        }


        private void StartSnipping()
        {
            // Same guard as in HotKeyTools: the shared static flag stops a capture from starting
            // while another is open.
            if (!ScreenCaptureTool.SnippingTool.mIsCapturing)
            {
                ScreenCaptureTool.SnippingTool.mIsCapturing = true;
                ScreenCaptureTool.SnippingTool.Snip();
            }
        }

        private string LangArgs = "eng";
        private string mLangText;
        public string LangText {

            get => mLangText;
            set => this.MutateVerbose(ref mLangText, value, RaisePropertyChanged());
        }

        private int LangIndex = 1;
        public ICommand SelectLangCommand
        {
            get
            {
                // The parameter is turned into a string, so "2" and 2 both select Chinese.
                return new AnotherCommandImplementation((x) => {
                    Console.WriteLine(x);
                    this.ConfigLang(x.ToString());
                 });
            }

        }

        private MainWindow window;

        public INotifyIconView View { get; set; }

        private void ConfigLang(string i)

        {
            // Values other than "1", "2" or "3" change nothing. For example, "3" sets Lang to {
            // "eng", "chi_sim" }, which RunTesseract passes as "-l eng+chi_sim", and stores 3 in
            // LangIndex.
            switch (i)
            {
                case "1":
                    LangText = "语言(英语)";
                    TextHelp.Helper.OCRHelper.Lang = new[] { "eng" };
                   LangIndex = 1;
                    break;
                case "2":
                    LangText = "语言(中文)";
                    TextHelp.Helper.OCRHelper.Lang = new[] { "chi_sim" };
                    LangIndex = 2;
                    break;
                case "3":
                    LangText = "语言(中文+英语)";
                    TextHelp.Helper.OCRHelper.Lang = new[] { "eng", "chi_sim" };
                    LangIndex = 3;
                    break;
            }
        }
    }
}

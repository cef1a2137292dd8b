// Stand-in for the Tesseract wrapper that RendaNia and TextHelp call (namespaces Tesseract and
// Leptonica): no registry serves it, so this small replacement holds only the members they call,
// each doing the work through Debian's libtesseract5 C API and leptonica.
using System;
using System.Runtime.InteropServices;
using System.Text;
using Leptonica;

namespace Tesseract
{
    /// <summary>
    /// libtesseract5 reads 1 as LSTM only, so in this stub CUBE_ONLY selects the LSTM engine and
    /// not the cube engine the name suggests.
    /// </summary>
    public enum OcrEngineMode { TESSERACT_ONLY = 0, CUBE_ONLY = 1 }

    public enum PageSegmentationMode { AUTO_OSD = 1, AUTO_ONLY = 2, AUTO = 3 }

    public enum PageIteratorLevel { RIL_PARA = 1, RIL_TEXTLINE = 2 }

    internal static class Native
    {
        const string Lib = "libtesseract.so.5";
        [DllImport(Lib)] public static extern IntPtr TessBaseAPICreate();
        [DllImport(Lib)] public static extern void TessBaseAPIEnd(IntPtr api);
        [DllImport(Lib)] public static extern void TessBaseAPIDelete(IntPtr api);
        [DllImport(Lib)] public static extern int TessBaseAPIInit2(IntPtr api, string dataPath, string language, OcrEngineMode oem);
        [DllImport(Lib)] public static extern void TessBaseAPISetPageSegMode(IntPtr api, PageSegmentationMode mode);
        [DllImport(Lib)] public static extern void TessBaseAPISetImage2(IntPtr api, IntPtr pix);
        [DllImport(Lib)] public static extern int TessBaseAPIRecognize(IntPtr api, IntPtr monitor);
        [DllImport(Lib)] public static extern IntPtr TessBaseAPIGetIterator(IntPtr api);
        [DllImport(Lib)] public static extern void TessBaseAPISetInputName(IntPtr api, string name);
        [DllImport(Lib)] public static extern IntPtr TessResultIteratorGetUTF8Text(IntPtr iterator, PageIteratorLevel level);
        [DllImport(Lib)] public static extern int TessResultIteratorNext(IntPtr iterator, PageIteratorLevel level);
        [DllImport(Lib)] public static extern void TessResultIteratorDelete(IntPtr iterator);
        [DllImport(Lib)] public static extern void TessDeleteText(IntPtr text);
        [DllImport(Lib)] public static extern IntPtr TessPDFRendererCreate(string outputBase, string dataDir, int textOnly);
        [DllImport(Lib)] public static extern int TessResultRendererBeginDocument(IntPtr renderer, string title);
        [DllImport(Lib)] public static extern int TessResultRendererAddImage(IntPtr renderer, IntPtr api);
        [DllImport(Lib)] public static extern int TessResultRendererEndDocument(IntPtr renderer);
        [DllImport(Lib)] public static extern void TessDeleteResultRenderer(IntPtr renderer);
    }

    public class TessBaseAPI : IDisposable
    {
        internal IntPtr Handle = Native.TessBaseAPICreate();

        public TessBaseAPI() { }

        public TessBaseAPI(string dataPath, string language, OcrEngineMode oem, PageSegmentationMode psm)
        {
            if (!Init(dataPath, language, oem))
            {
                throw new Exception("Could not initialize tesseract.");
            }
            SetPageSegMode(psm);
        }

        public bool Init(string dataPath, string language, OcrEngineMode oem)
        {
            return Native.TessBaseAPIInit2(Handle, dataPath, language, oem) == 0;
        }

        public void SetPageSegMode(PageSegmentationMode mode) => Native.TessBaseAPISetPageSegMode(Handle, mode);

        public Pix SetImage(string file)
        {
            Pix pix = new Pix(file);
            Native.TessBaseAPISetImage2(Handle, pix.Handle);
            return pix;
        }

        public void Recognize()
        {
            if (Native.TessBaseAPIRecognize(Handle, IntPtr.Zero) != 0)
            {
                throw new Exception("Tesseract could not recognize the image.");
            }
        }

        public ResultIterator GetIterator() => new ResultIterator(Native.TessBaseAPIGetIterator(Handle));

        public void SetInputName(string name) => Native.TessBaseAPISetInputName(Handle, name);

        public void Dispose()
        {
            if (Handle == IntPtr.Zero) return;
            Native.TessBaseAPIEnd(Handle);
            Native.TessBaseAPIDelete(Handle);
            Handle = IntPtr.Zero;
        }
    }

    public class ResultIterator : IDisposable
    {
        private IntPtr handle;

        internal ResultIterator(IntPtr handle)
        {
            this.handle = handle;
        }

        public string GetUTF8Text(PageIteratorLevel level)
        {
            IntPtr text = Native.TessResultIteratorGetUTF8Text(handle, level);
            if (text == IntPtr.Zero) return null;
            int length = 0;
            while (Marshal.ReadByte(text, length) != 0) length++;
            byte[] bytes = new byte[length];
            Marshal.Copy(text, bytes, 0, length);
            Native.TessDeleteText(text);
            return Encoding.UTF8.GetString(bytes);
        }

        public bool Next(PageIteratorLevel level) => Native.TessResultIteratorNext(handle, level) != 0;

        public void Dispose()
        {
            if (handle == IntPtr.Zero) return;
            Native.TessResultIteratorDelete(handle);
            handle = IntPtr.Zero;
        }
    }

    public class PdfRenderer : IDisposable
    {
        private IntPtr handle;

        public PdfRenderer(string outputBase, string dataDir, bool textOnly)
        {
            handle = Native.TessPDFRendererCreate(outputBase, dataDir, textOnly ? 1 : 0);
        }

        public bool BeginDocument(string title) => Native.TessResultRendererBeginDocument(handle, title) != 0;

        public bool AddImage(TessBaseAPI api) => Native.TessResultRendererAddImage(handle, api.Handle) != 0;

        public bool EndDocument() => Native.TessResultRendererEndDocument(handle) != 0;

        public void Dispose()
        {
            if (handle == IntPtr.Zero) return;
            Native.TessDeleteResultRenderer(handle);
            handle = IntPtr.Zero;
        }
    }
}

namespace Leptonica
{
    public class Pix : IDisposable
    {
        [DllImport("liblept.so.5")] private static extern IntPtr pixRead(string file);
        [DllImport("liblept.so.5")] private static extern void pixDestroy(ref IntPtr pix);

        internal IntPtr Handle;

        internal Pix(string file)
        {
            Handle = pixRead(file);
            if (Handle == IntPtr.Zero)
            {
                throw new Exception("Could not read image " + file);
            }
        }

        public void Dispose()
        {
            if (Handle != IntPtr.Zero) pixDestroy(ref Handle);
        }
    }
}

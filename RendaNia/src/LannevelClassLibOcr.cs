/*
 * Runs OCR on one image and writes the results beside it, under the image's base name: a text file
 * holding the recognized lines, then a PDF built from the same recognition. Every engine object is
 * released in a finally block.
 */
using System;
using System.IO;
using Tesseract;

namespace RendaNia {
    public class LannevelClassLibOcr {
        public static void ImgOcr(string xcFile) {
            // Base name: the file name cut at its last dot, so "scan.v2.png" gives "scan.v2", and a
            // name with no dot is its own base name.
            string fnGlavni = Path.Combine(Path.GetDirectoryName(xcFile), Path.GetFileNameWithoutExtension(xcFile));

            // Language data is loaded from ./TessData relative to the working directory.
            TessBaseAPI ocr = new TessBaseAPI("./TessData", "eng+srp_latin", OcrEngineMode.TESSERACT_ONLY, PageSegmentationMode.AUTO_OSD);
            ResultIterator iterator = null;
            StreamWriter txtWriter = null;
            PdfRenderer pdfRenderer = null;
            try {
                // Replaces the constructor's AUTO_OSD mode before the image is recognized.
                ocr.SetPageSegMode(PageSegmentationMode.AUTO);
                ocr.SetImage(xcFile);
                ocr.Recognize();

                iterator = ocr.GetIterator();
                string tekst = "";
                PageIteratorLevel nivo = PageIteratorLevel.RIL_TEXTLINE;
                // The do-while reads the first line before calling Next, and every line gets a
                // CRLF appended.
                do {
                    tekst = tekst + iterator.GetUTF8Text(nivo) + "\r\n";
                } while (iterator.Next(nivo));

                txtWriter = File.CreateText(fnGlavni + ".txt");
                txtWriter.Write(tekst);
                // Closing here flushes the text before the PDF step starts.
                txtWriter.Close();

                ocr.SetInputName(xcFile);
                pdfRenderer = new PdfRenderer(fnGlavni, "./TessData", false);
                pdfRenderer.BeginDocument("Skenirani dokument");
                pdfRenderer.AddImage(ocr);
                pdfRenderer.EndDocument();
            } finally {
                iterator?.Dispose();
                txtWriter?.Dispose();
                pdfRenderer?.Dispose();
                // A reference whose object was never created is still null, so the
                // null-conditional calls skip it.
                ocr.Dispose();
            }
        }
    }
}

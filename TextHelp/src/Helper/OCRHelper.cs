/*
 * Turns a System.Drawing image into encoded bytes, writes them to a temp file, and runs the
 * bundled tesseract.exe on that file as a hidden child process, then reads back the text file it
 * writes. The languages come from the static Lang array, which all instances share and which
 * ParseText reads at each call, so whoever changes it last decides the next run. Two further
 * methods run recognition in-process through TessBaseAPI instead, gathering the recognized text
 * paragraph by paragraph.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using Leptonica;
using Tesseract;

namespace TextHelp.Helper
{
    public class OCRHelper
    {
        /// <summary>
        /// Joined with '+' into the -l argument, so { "eng", "chi_sim" } becomes "-l eng+chi_sim";
        /// callers replace the whole array instead of editing it.
        /// </summary>
        public static string[] Lang=new[] { "eng" };

        private ImageConverter imageConverter;
        /// <summary>
        /// Resolved from the folder of the executing assembly, not the current directory;
        /// RunTesseract uses it both as the working directory and as the folder holding
        /// tesseract.exe.
        /// </summary>
        private string tesseractPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "tesseract-master.1153");

        public OCRHelper()
        {
            imageConverter = new ImageConverter();
        }
        public byte[] ImageToByteArray(Image imageIn)
        {
            // ImageConverter serializes the image into an encoded byte array, which is what gets
            // written to the input file for tesseract.
            return (byte[])imageConverter.ConvertTo(imageIn, typeof(byte[]));
        }




        public string ParseText(Image imageFile)
        {
            return RunTesseract(tesseractPath, ImageToByteArray(imageFile),Lang);
        }

        /// <summary>
        /// Blocks until tesseract.exe exits.
        /// </summary>
        private string RunTesseract(string tesseractPath,byte[] imageFile, params string[] lang)
        {
            var text = string.Empty;

            // A base name with no extension, because tesseract appends ".txt" itself; GetTempPath
            // ends with a separator, so plain concatenation yields a file inside the temp folder.
            var fileOut = Path.GetTempPath() + Guid.NewGuid();
            // GetTempFileName creates an empty file on disk, which WriteAllBytes then overwrites
            // with the image.
            var fileIn = Path.GetTempFileName();

            try
            {
                File.WriteAllBytes(fileIn, imageFile);
                ProcessStartInfo info = new ProcessStartInfo();
                info.WorkingDirectory = tesseractPath;
                info.WindowStyle = ProcessWindowStyle.Hidden;
                // Output and error are redirected and read in the background, then dropped.
                info.RedirectStandardOutput = true;
                info.RedirectStandardError = true;
                info.UseShellExecute = false;
                info.CreateNoWindow = true;
                info.FileName = Path.Combine(tesseractPath, "tesseract.exe");
                // Both paths are quoted so spaces survive, e.g. "C:\Temp\tmp1.tmp"
                // "C:\Temp\<guid>" --oem 1 -l eng; --oem 1 picks Tesseract's LSTM engine.
                info.Arguments = "\"" + fileIn + "\" \"" + fileOut + "\" --oem 1  -l " + string.Join("+", lang);


                using var p = Process.Start(info);
                // Starting asynchronous reads on both redirected streams drains the pipes, so the
                // child cannot stall on a full pipe buffer while WaitForExit is blocking.
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                p.WaitForExit();

                // Only a zero exit code reads the output; any other code throws, and the finally
                // block still removes both temp files.
                if (p.ExitCode == 0)
                {
                    text = File.ReadAllText(fileOut + ".txt");
                }
                else
                {
                    throw new Exception("Error. Tesseract stopped with an error code = " + p.ExitCode);
                }
            }
            finally
            {
                // File.Delete does not throw when the file is absent, so cleanup also works if
                // tesseract never wrote its output.
                File.Delete(fileIn);
                File.Delete(fileOut + ".txt");
            }

            return text;
        }
        /// <summary>
        /// In-process variant: tesseractPath is passed to Init as the data path, and the result is
        /// built from the recognizer's iterator instead of an output file.
        /// </summary>
        private string ParseTextNew(string tesseractPath,byte[] imageFile, params string[] lang)
        {
            var fileOut = Path.GetTempPath() + Guid.NewGuid();
            var fileIn = Path.GetTempFileName();

            StringBuilder sb = new StringBuilder();
            try
            {
                File.WriteAllBytes(fileIn, imageFile);

                // Only the first language is used, so { "eng", "chi_sim" } runs with "eng" alone.
                var searchLangs = lang[0];
                OcrEngineMode engine = OcrEngineMode.CUBE_ONLY;
                PageSegmentationMode psm = PageSegmentationMode.AUTO_ONLY;

                TessBaseAPI api = new TessBaseAPI();
                if (!api.Init(tesseractPath, searchLangs, engine))
                {
                    throw new Exception("Could not initialize tesseract.");
                }

                api.SetPageSegMode(psm);



                Pix image = api.SetImage(fileIn);

                api.Recognize();


                ResultIterator iter = api.GetIterator();




                PageIteratorLevel level = PageIteratorLevel.RIL_PARA;
                // GetUTF8Text is called before the first Next, so the first paragraph is included;
                // the loop ends when Next reports no further paragraph.
                do
                {
                    sb.Append(iter.GetUTF8Text(level));
                } while (iter.Next(level));
                Console.WriteLine(sb.ToString());

                api.Dispose();
                image.Dispose();

            }
            finally
            {
                File.Delete(fileIn);
                File.Delete(fileOut + ".txt");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Uses fixed relative paths, so the tessdata folder and input.png are resolved against the
        /// process's current directory rather than the assembly folder.
        /// </summary>
        private string  example3()
        {

            string tessDataPath = "./tesseract-master.1153/tessdata/";
            string searchLangs = "eng";
            string img = "./input.png";
            OcrEngineMode engine = OcrEngineMode.CUBE_ONLY;
            PageSegmentationMode psm = PageSegmentationMode.AUTO_ONLY;

            TessBaseAPI api = new TessBaseAPI();
            if (!api.Init(tessDataPath, searchLangs, engine))
            {
                throw new Exception("Could not initialize tesseract.");
            }

            api.SetPageSegMode(psm);

            Pix image = api.SetImage(img);

            api.Recognize();


            ResultIterator iter = api.GetIterator();

            StringBuilder sb = new StringBuilder();

            PageIteratorLevel level = PageIteratorLevel.RIL_PARA;
            do
            {
                sb.Append(iter.GetUTF8Text(level));
            } while (iter.Next(level));
            Console.WriteLine(sb.ToString());

            api.Dispose();
            image.Dispose();
            return sb.ToString();
        }

        public bool IsCapturing { get; set; }
    }
}

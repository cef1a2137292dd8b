using System;
using System.Drawing;
using System.IO;
using RendaNia;
using Xunit;

namespace Tests
{
    public class ImgOcrTests
    {
        // Draws the given lines in a large font, black on white.
        public static Bitmap DrawText(params string[] lines)
        {
            // Each line gets 90 pixels, plus 30 above and 30 below: two lines give 900 × 240.
            var bitmap = new Bitmap(900, 90 * lines.Length + 60);
            using (var g = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 36))
            {
                g.Clear(Color.White);
                for (int i = 0; i < lines.Length; i++)
                {
                    g.DrawString(lines[i], font, Brushes.Black, 30, 30 + 90 * i);
                }
            }
            return bitmap;
        }

        // The folder holding TessData, which ImgOcr reads from the working directory.
        public static string RepositoryRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "TessData"))) dir = dir.Parent;
            return dir.FullName;
        }

        [Fact]
        public void ImgOcrWritesTextAndPdfBesideTheImage()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            // The two dots check that only the last extension is replaced, giving scan.v2.txt and
            // scan.v2.pdf.
            var image = Path.Combine(folder, "scan.v2.png");
            using (var bitmap = DrawText("Hello brave world", "Second line here"))
            {
                bitmap.Save(image);
            }
            var previous = Environment.CurrentDirectory;
            Environment.CurrentDirectory = RepositoryRoot();
            try
            {
                LannevelClassLibOcr.ImgOcr(image);
            }
            finally
            {
                // Restored even when ImgOcr throws, so later tests keep their relative paths.
                Environment.CurrentDirectory = previous;
            }

            // Tesseract ends each line's own text with "\n"; ImgOcr adds "\r\n" after it.
            Assert.Matches("^Hello brave world\n*\r\nSecond line here\n*\r\n$", File.ReadAllText(Path.Combine(folder, "scan.v2.txt")));
            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(folder, "scan.v2.pdf")));
            Directory.Delete(folder, true);
        }
    }
}

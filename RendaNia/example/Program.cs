using RendaNia;

namespace RendaNiaExample {
    // Runs ImgOcr on each image path given on the command line.
    public class Program {
        public static void Main(string[] args) {
            foreach (string xcFile in args) {
                LannevelClassLibOcr.ImgOcr(xcFile);
            }
        }
    }
}

/*
 * Turns a byte count into short text using powers of 1024, giving whole bytes below 1024, else two
 * decimals with a K, M or G suffix.
 */
namespace IxriTix {
    internal class FormatFileSize {
        public static string Format(long size) {
            // Negative counts also take this branch and print as bytes.
            if (size < 1024) {
                return string.Format("{0:D}B", size);
            } else if (size < 1024 * 1024) {
                // For example 1536 gives 1.5, printed as 1.50K, and exactly 1024 lands here as
                // 1.00K.
                return string.Format("{0:F2}K", size/1024.0f);
            } else if (size < 1024 * 1024 * 1024) {
                return string.Format("{0:F2}M", size/1024.0f/1024.0f);
            } else {
                return string.Format("{0:F2}G", size/1024.0f/1024.0f/1024.0f);
            }
        }
    }
}

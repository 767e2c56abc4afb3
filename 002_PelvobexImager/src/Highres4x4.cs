/*
 * Shrinks an 8-bit grayscale byte image by four in each direction, replacing every 4x4 block of
 * input bytes with their truncated average. filter4x4 walks the output rows, pointing four row
 * offsets at consecutive input rows and moving them four bytes to the right for each output pixel.
 * The Box struct carries those offsets and the running sum.
 */
namespace Pelvobex.Imager
{
    static class Highres4x4
    {
        internal static byte[] filter4x4(byte[] image,int hiResWidth,int height, int width)
        {
            // Output is row-major with width bytes per row; the input must hold at least 4*height
            // rows of hiResWidth bytes, and 4*width must not exceed hiResWidth.
            byte[] b = new byte[height * width];

            Box kern;
            int count = 0;

            kern.line1address = 0;
            kern.line2address = 0;
            kern.line3address = 0;
            kern.line4address = 0;

            // index counts input rows and gains four per output row, so output row n reads input
            // rows 4n to 4n+3.
            int index = 0;
            for (int nlines = 0; nlines < height; nlines++)
            {
                kern.line1address = (index++) * hiResWidth;
                kern.line2address = (index++) * hiResWidth;
                kern.line3address = (index++) * hiResWidth;
                kern.line4address = (index++) * hiResWidth;

                for (int nb = 0; nb < width; nb++)
                {
                    kern.total = 0;
                    kern.total += image[kern.line1address];
                    kern.total += image[kern.line2address];
                    kern.total += image[kern.line3address];
                    kern.total += image[kern.line4address];

                    kern.total += image[kern.line1address + 1];
                    kern.total += image[kern.line2address + 1];
                    kern.total += image[kern.line3address + 1];
                    kern.total += image[kern.line4address + 1];

                    kern.total += image[kern.line1address + 2];
                    kern.total += image[kern.line2address + 2];
                    kern.total += image[kern.line3address + 2];
                    kern.total += image[kern.line4address + 2];

                    kern.total += image[kern.line1address + 3];
                    kern.total += image[kern.line2address + 3];
                    kern.total += image[kern.line3address + 3];
                    kern.total += image[kern.line4address + 3];

                    // Moving all four offsets together keeps them on the same column of their
                    // rows.
                    kern.line1address = kern.line1address + 4;
                    kern.line2address = kern.line2address + 4;
                    kern.line3address = kern.line3address + 4;
                    kern.line4address = kern.line4address + 4;

                    // A 16-byte sum is at most 4080, so the quotient always fits a byte; fifteen
                    // 10s and one 26 total 176, giving 11.
                    b[count++] = (byte)(kern.total / 16);
                }
            }

            return b;
        }

        /// <summary>
        /// Holds the four input row offsets of the block being summed and its sum.
        /// </summary>
        private struct Box
        {
            public int line1address;
            public int line2address;
            public int line3address;
            public int line4address;
            public int total;
        }
    }
}

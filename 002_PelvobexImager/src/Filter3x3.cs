using System.Linq;

namespace Pelvobex.Imager
{
    static class Filter3x3
    {
        // this function is specialised it can deal in
        // 3x3 byte arrays only where the width and height are greater than 1
        public static byte[] filter3x3(ref byte[] image, int height, int width, bool keepBlack)
        {
            // The output has the same height*width size as the input. With fewer than 3 lines the
            // loop never runs and an all-zero array is returned.
            byte[] newimage = new byte[height * width];
            Box box;
            // Writing starts at line 1, the first line filtered; lines 0 and height - 1 stay zero.
            int imgpos = width;

            // Struct fields must be assigned before the struct is used.
            box.line1address = 0;
            box.line2address = 0;
            box.line3address = 0;

            for (int lineaddress = 1; lineaddress < height - 1; lineaddress++)
            {
                // calculate the line addresses for each iteration
                box.line1address = (lineaddress - 1) * width;
                box.line2address = lineaddress * width;
                box.line3address = (lineaddress + 1) * width;
                // Seed the sum with the first three columns of the three lines. This read needs
                // width of at least 3.
                box.total = 0;

                for (int boxpos = 0; boxpos < 3; boxpos++)
                {
                    // Each address ends one past column 2, so "address - 3" below is always the
                    // column leaving the window.
                    box.total += image[box.line1address++];
                    box.total += image[box.line2address++];
                    box.total += image[box.line3address++];
                }

                // the first pixel in the line is copied, not averaged
                if (keepBlack && image[imgpos] == 254)
                    newimage[imgpos++] = 254;
                else
                    newimage[imgpos++] = image[lineaddress * width];

                // Sliding sum: each step subtracts one column and adds one, instead of re-adding
                // nine pixels. The total is at most 9*255 = 2295, so int never overflows. Nine
                // pixels of 90 give 810, and 810/9 = 90.
                for (int currentaddress = 1; currentaddress < (width - 1); currentaddress++)
                {
                    // add the average pixel to the image object
                    if (keepBlack && image[imgpos] == 254)
                        newimage[imgpos++] = 254;
                    else
                        newimage[imgpos++] = (byte)(box.total / 9);
                    // the line's last average is written: no column is left to slide in
                    if (currentaddress == width - 2)
                        break;

                    // update the box sum, take away the pixels that are left
                    // behind from the old positions
                    box.total = box.total - image[box.line1address - 3];
                    // Subtract before adding, otherwise the index would already point at the next
                    // column.
                    box.total = box.total - image[box.line2address - 3];
                    box.total = box.total - image[box.line3address - 3];

                    // add in new pixels from the latest positions
                    box.total += image[box.line1address++];
                    box.total += image[box.line2address++];
                    box.total += image[box.line3address++];
                }
                // skip the last pixel in the line
                imgpos++;
            }
            return newimage;
        }
        /// <summary>
        /// The running window: the current read address in each of the three lines, plus the sum of
        /// the nine pixels.
        /// </summary>
        private struct Box
        {
            public int line1address;
            public int line2address;
            public int line3address;
            public int total;
        }
    }
}

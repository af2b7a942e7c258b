/*
 * Builds edge-style grayscale channel images from a source bitmap and merges three of them into
 * one colour image. Each Create*ChannelBitmap call first loads the shared 3x3 kernel through
 * makeConvMatrix, then runs EmbossFilter and the per-pixel passes, disposing each intermediate
 * bitmap along the way. ResultBmp then writes the green and blue results into byte positions of
 * the red result. Every pixel pass locks the bitmap as Format24bppRgb, walks raw bytes through
 * unsafe pointers and skips the row padding at the end of each row. All filters except ResultBmp
 * work on a clone and return a new bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace CallaVio {
    class Filters {
        /// <summary>
        /// Kernel shared by all calls. EmbossFilter reads whatever makeConvMatrix last stored here,
        /// so the kernel must be set before the filter runs.
        /// </summary>
        private KonvolucionaMatrica matrix;

        public Filters() {
            // Starts from SetAll(1). The Create methods replace these values through
            // makeConvMatrix before each filter pass.
            matrix = new KonvolucionaMatrica();
            matrix.SetAll(1);
        }

        /// <summary>
        /// Overwrites and returns the red bitmap: each pixel's byte 0 takes blue's byte 0 and byte
        /// 1 takes green's byte 1, while byte 2 keeps red's own value. Green and blue must be at
        /// least as large as red; all three are locked as Format24bppRgb, so they share its stride.
        /// </summary>
        public Bitmap ResultBmp(Bitmap red, Bitmap green, Bitmap blue) {
            // No clone is made. The caller's red bitmap is changed in place and is the same object
            // that is returned.
            Bitmap rezult = red;
            BitmapData bitmap_data = rezult.LockBits(new Rectangle(0, 0, rezult.Width, rezult.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            BitmapData bitmap_data_green = green.LockBits(new Rectangle(0, 0, green.Width, green.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            BitmapData bitmap_data_blue = blue.LockBits(new Rectangle(0, 0, blue.Width, blue.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            int strideR = bitmap_data.Stride;

            IntPtr pok = bitmap_data.Scan0;
            IntPtr pokBlue = bitmap_data_blue.Scan0;
            IntPtr pokGreen = bitmap_data_green.Scan0;

            unsafe {
                byte* pRed = (byte*)(void*)pok;
                byte* pGreen = (byte*)(void*)pokGreen;
                byte* pBlue = (byte*)(void*)pokBlue;

                // These are the padding bytes at the end of each row. The same count is applied to
                // all three pointers.
                int pok_offset = strideR - rezult.Width * 3;

                for (int i = 0; i < rezult.Height; i++) {
                    for (int j = 0; j < rezult.Width; j++) {

                        //b
                        *pRed = *pBlue;
                        //g
                        *(pRed + 1) = *(pGreen + 1);

                        // 3 bytes per pixel in all three locks.
                        pRed += 3;
                        pGreen += 3;
                        pBlue += 3;
                    }
                    pRed += pok_offset;
                    pBlue += pok_offset;
                    pGreen += pok_offset;
                }
            }

            // Releases all three locks before returning, so the bitmaps can be drawn or locked
            // again.
            rezult.UnlockBits(bitmap_data);
            green.UnlockBits(bitmap_data_green);
            blue.UnlockBits(bitmap_data_blue);

            return rezult;
        }


        /// <summary>
        /// Angle 0 gives a left-minus-right column kernel, so the result responds to horizontal
        /// changes. Grayscale then averages the three filtered channels. Only the returned bitmap
        /// outlives the call, and the caller owns it.
        /// </summary>
        public Bitmap CreateRedChannelBitmap(Bitmap inp, int offset, int factor) {
            makeConvMatrix(0, offset, factor);
            Bitmap emboss = EmbossFilter(inp);
            Bitmap ret = toGrayScale(emboss);
            emboss.Dispose();
            return ret;
        }

        /// <summary>
        /// Angle 90 gives a top-minus-bottom row kernel, so the result responds to vertical
        /// changes. Otherwise it takes the same path as the red channel.
        /// </summary>
        public Bitmap CreateGreenChannelBitmap(Bitmap inp, int offset, int factor) {
            makeConvMatrix(90, offset, factor);
            Bitmap emboss = EmbossFilter(inp);
            Bitmap ret = toGrayScale(emboss);
            emboss.Dispose();
            return ret;
        }

        /// <summary>
        /// Angle -1 gives a centre-versus-all-neighbours kernel. Its grayscale result is inverted
        /// and then shifted by brightness, which Brightness requires to be within -255..255.
        /// </summary>
        public Bitmap CreateBlueChannelBitmap(Bitmap inp, int offset, int factor, int brightness) {
            makeConvMatrix(-1, offset, factor);
            Bitmap emboss = EmbossFilter(inp), gray = toGrayScale(emboss), inverted = Invert(gray);
            Bitmap ret = Brightness(brightness, inverted);
            emboss.Dispose(); gray.Dispose(); inverted.Dispose();
            return ret;
        }

        public Bitmap EmbossFilter(Bitmap ulaz) {
            // The sums read only from copy while result is written, so every window sees original
            // values. The one-pixel border of result keeps the input's values.
            Bitmap result = (Bitmap)ulaz.Clone();
            Bitmap copy = (Bitmap)result.Clone();

            BitmapData takenResult = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            BitmapData takenCopy = copy.LockBits(new Rectangle(0, 0, copy.Width, copy.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);


            int offset = takenResult.Stride;
            // Stride reaches the middle row of the 3x3 window, and doubleOffset reaches its bottom
            // row.
            int doubleOffset = offset * 2;

            IntPtr scan0Result = takenResult.Scan0;
            IntPtr scan0Copy = takenCopy.Scan0;

            unsafe {
                byte* pixelResult = (byte*)(void*)scan0Result;
                byte* pixelCopy = (byte*)(void*)scan0Copy;
                // Past a row, the step is Stride less the Width - 2 pixels walked.
                int remainingPixels = offset - (result.Width - 2) * 3;

                int chan;
                // pixelCopy points at the window's top-left pixel, and each output goes to the
                // centre, one pixel right and one row down (+3 + offset). If width or height is
                // under 3, no pixel is written.
                for (int i = 0; i < result.Height - 2; i++) {
                    for (int j = 0; j < result.Width - 2; j++) {
                        // In the Format24bppRgb memory order B, G, R, red sits at +2 in each
                        // pixel. The weighted sum is integer-divided by Factor, then Offset is
                        // added and the result clamped. Example with kernel 0, factor 3, offset
                        // 128: a left column of 100 and a right column of 160 give (-300 + 480) /
                        // 3 + 128 = 188.
                        chan = (
                            //R
                            *(pixelCopy + 2) * matrix.TopL +
                            *(pixelCopy + 5) * matrix.TopM +
                            *(pixelCopy + 8) * matrix.TopR +
                            *(pixelCopy + 2 + offset) * matrix.MidL + *(pixelCopy + 5 + offset) * matrix.Pixel + *(pixelCopy + 8 + offset) * matrix.MidR +
                            *(pixelCopy + 2 + doubleOffset) * matrix.BottomL + *(pixelCopy + 5 + doubleOffset) * matrix.BottomM + *(pixelCopy + 8 + doubleOffset) * matrix.BottomR) / matrix.Factor + matrix.Offset;
                        if (chan < 0) chan = 0;
                        if (chan > 255) chan = 255;
                        *(pixelResult + 5 + offset) = (byte)chan;

                        chan = (
                            //G
                            *(pixelCopy + 1) * matrix.TopL +
                            *(pixelCopy + 4) * matrix.TopM +
                            *(pixelCopy + 7) * matrix.TopR +
                            *(pixelCopy + 1 + offset) * matrix.MidL + *(pixelCopy + 4 + offset) * matrix.Pixel + *(pixelCopy + 7 + offset) * matrix.MidR +
                            *(pixelCopy + 1 + doubleOffset) * matrix.BottomL + *(pixelCopy + 4 + doubleOffset) * matrix.BottomM + *(pixelCopy + 7 + doubleOffset) * matrix.BottomR) / matrix.Factor + matrix.Offset;
                        if (chan < 0) chan = 0;
                        if (chan > 255) chan = 255;
                        *(pixelResult + 4 + offset) = (byte)chan;

                        chan = (
                            //B
                            *(pixelCopy) * matrix.TopL +
                            *(pixelCopy + 3) * matrix.TopM +
                            *(pixelCopy + 6) * matrix.TopR +
                            *(pixelCopy + offset) * matrix.MidL + *(pixelCopy + 3 + offset) * matrix.Pixel + *(pixelCopy + 6 + offset) * matrix.MidR +
                            *(pixelCopy + doubleOffset) * matrix.BottomL + *(pixelCopy + 3 + doubleOffset) * matrix.BottomM + *(pixelCopy + 6 + doubleOffset) * matrix.BottomR) / matrix.Factor + matrix.Offset;
                        if (chan < 0) chan = 0;
                        if (chan > 255) chan = 255;
                        *(pixelResult + 3 + offset) = (byte)chan;

                        pixelResult += 3;
                        pixelCopy += 3;
                    }
                    pixelResult += remainingPixels;
                    pixelCopy += remainingPixels;
                }
            }
            result.UnlockBits(takenResult);
            copy.UnlockBits(takenCopy);
            // Only the scratch copy is freed. The caller owns the returned result.
            copy.Dispose();
            return result;
        }

        /// <summary>
        /// All three kernels sum to zero, so flat areas come out as exactly Offset, and edges move
        /// the value away from it.
        /// </summary>
        public void makeConvMatrix(int angle, int offset, int factor) {
            if (0 == angle) {
                //[ -1 0 1
                //  -1 0 1
                //  -1 0 1 ]
                matrix.SetAll(1);
                // The right column stays at 1 from SetAll(1). This gives -1 on the left, 0 in the
                // middle and 1 on the right.
                matrix.TopL = matrix.MidL = matrix.BottomL = -1;
                matrix.TopM = matrix.Pixel = matrix.BottomM = 0;
                matrix.Offset = offset;
                matrix.Factor = factor;
            } else if (90 == angle) {
                //[  1  1  1
                //   0  0  0
                //  -1 -1 -1 ]
                matrix.SetAll(1);
                // The top row stays at 1 from SetAll(1).
                matrix.BottomR = matrix.BottomM = matrix.BottomL = -1;
                matrix.MidR = matrix.MidL = matrix.Pixel = 0;

                matrix.Offset = offset;
                matrix.Factor = factor;
            } else if (-1 == angle) {
                //[ -1 -1 -1
                //  -1  8 -1
                //  -1 -1 -1 ]
                matrix.SetAll(-1);
                // Example with factor 1: a centre of 200 with all neighbours at 100 gives 1600 -
                // 800 = 800, which clamps to 255 after Offset is added.
                matrix.Pixel = 8;

                matrix.Offset = offset;
                matrix.Factor = factor;
            } else {
                // Any other angle throws before any kernel value is changed, so the previous
                // kernel stays in place.
                throw new Exception("Wrong angle");
            }
        }
        
        /// <summary>
        /// Averages B, G and R into all three bytes. The largest possible sum, 765, divided by 3 is
        /// 255, so the clamps never fire. Locks as Format24bppRgb, so the 3-byte stepping holds
        /// whatever the source format.
        /// </summary>
        public Bitmap toGrayScale(Bitmap inp) {
            // Works on a clone, so the input stays as it was. The division truncates: 10 + 10 + 11
            // = 31 becomes 10.
            Bitmap ret = (Bitmap)inp.Clone();
            BitmapData bitmap_data = ret.LockBits(new Rectangle(0, 0, ret.Width, ret.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

            int offset = bitmap_data.Stride;
            IntPtr ptr = bitmap_data.Scan0;

            unsafe {
                byte* pixelRes = (byte*)(void*)ptr;
                // These padding bytes are skipped after each row, so the next row starts on its
                // first pixel.
                int remainingPixels = offset - ret.Width * 3;
                int gray;

                for (int i = 0; i < ret.Height; i++) {
                    for (int j = 0; j < ret.Width; j++) {

                        gray = System.Convert.ToInt32(*pixelRes);
                        gray += System.Convert.ToInt32(*(pixelRes + 1));
                        gray += System.Convert.ToInt32(*(pixelRes + 2));
                        gray /= 3;
                        
                        if (gray > 255) gray = 255;
                        if (gray < 0) gray = 0;

                        *(pixelRes + 2) = System.Convert.ToByte(gray);
                        *(pixelRes + 1) = System.Convert.ToByte(gray);
                        *(pixelRes) = System.Convert.ToByte(gray);

                        pixelRes += 3;
                    }
                    pixelRes += remainingPixels;
                }
            }
            ret.UnlockBits(bitmap_data);

            return ret;
        }

        /// <summary>
        /// Replaces each byte with 255 - v, 3 bytes a pixel in a Format24bppRgb lock.
        /// </summary>
        public Bitmap Invert(Bitmap inp) {
            // Works on a clone, so the input stays as it was. Applying Invert twice gives back the
            // original bytes.
            Bitmap ret = (Bitmap)inp.Clone();

            BitmapData bitmap_data = ret.LockBits(new Rectangle(0, 0, ret.Width, ret.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            int oneRow = bitmap_data.Stride;
            IntPtr scan0 = bitmap_data.Scan0;

            unsafe {
                byte* pixelRes = (byte*)(void*)scan0;
                int remainingPixels = oneRow - ret.Width * 3;
                int res_width = ret.Width;

                for (int i = 0; i < ret.Height; i++) {
                    for (int j = 0; j < res_width; j++) {

                        *(pixelRes + 2) = (byte)(255 - *(pixelRes + 2));
                        *(pixelRes + 1) = (byte)(255 - *(pixelRes + 1));
                        *(pixelRes) = (byte)(255 - *(pixelRes));

                        pixelRes += 3;
                    }
                    pixelRes += remainingPixels;
                }
            }
            ret.UnlockBits(bitmap_data);

            return ret;
        }

        public Bitmap Brightness(int bright, Bitmap inp) {
            // Values outside ±255 throw. Any value within the range is valid, since each channel
            // is clamped later.
            if (bright < -255 || bright > 255) {
                throw new Exception("Wrong brightness");
            }

            // Works on a clone, so the input stays as it was.
            Bitmap ret = (Bitmap)inp.Clone();

            BitmapData bitmap_data = ret.LockBits(new Rectangle(0, 0, ret.Width, ret.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            int offset = bitmap_data.Stride;
            IntPtr ptr = bitmap_data.Scan0;
            int res;

            unsafe {
                byte* pixelRes = (byte*)(void*)ptr;
                int remainingPixels = offset - ret.Width * 3;

                int width = ret.Width;
                for (int i = 0; i < ret.Height; i++) {
                    for (int j = 0; j < width; j++) {

                        // The same shift is applied to B, G and R, each clamped on its own. With
                        // bright = 80, 200 becomes 255 and 30 becomes 110. With bright = -50, 30
                        // becomes 0.
                        res = *pixelRes + bright;
                        if (res < 0) res = 0;
                        if (res > 255) res = 255;
                        *pixelRes = (byte)res;

                        res = *(pixelRes + 1) + bright;
                        if (res < 0) res = 0;
                        if (res > 255) res = 255;
                        *(pixelRes + 1) = (byte)res;

                        res = *(pixelRes + 2) + bright;
                        if (res < 0) res = 0;
                        if (res > 255) res = 255;
                        *(pixelRes + 2) = (byte)res;

                        pixelRes += 3;
                    }
                    pixelRes += remainingPixels;
                }
            }

            ret.UnlockBits(bitmap_data);
            return ret;
        }
    }
}

/*
 * Runs Filters and Form1.napraviNormalMapu on small generated grayscale bitmaps. Each pixel's gray
 * level depends only on its column, so expected channel values can be read off by column.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Xunit;

namespace CallaVio.Tests
{
    public class FiltersTests
    {
        /// <summary>
        /// Every row is the same and R=G=B, so each channel filter sees the same values.
        /// </summary>
        private static Bitmap slika(int sirina, int visina, Func<int, int> vrednost, PixelFormat format = PixelFormat.Format24bppRgb)
        {
            Bitmap bmp = new Bitmap(sirina, visina, format);
            for (int y = 0; y < visina; y++)
                for (int x = 0; x < sirina; x++)
                    bmp.SetPixel(x, y, Color.FromArgb(vrednost(x), vrednost(x), vrednost(x)));
            return bmp;
        }

        // JPEG se ucitava kao 24-bitna slika, PNG kao 32-bitna
        [Theory]
        [InlineData(PixelFormat.Format24bppRgb)]
        [InlineData(PixelFormat.Format32bppArgb)]
        public void NormalMapaIzSlikeSaIvicom(PixelFormat format)
        {
            // An 8x6 image with columns 0-3 at 0 and columns 4-7 at 200. Flat areas must map to
            // (128,128,255). At the edge column x=3, red must change while green stays 128, since
            // the gray level varies only along x.
            Bitmap mapa = Form1.napraviNormalMapu(slika(8, 6, x => x < 4 ? 0 : 200, format), 128, 1, 128);

            Assert.Equal(Color.FromArgb(128, 128, 255), mapa.GetPixel(1, 2));
            Assert.Equal(Color.FromArgb(128, 128, 255), mapa.GetPixel(6, 3));
            Assert.NotEqual(128, mapa.GetPixel(3, 2).R);
            Assert.Equal(128, mapa.GetPixel(3, 2).G);
        }

        [Fact]
        public void PogresanUgaoIOsvetljenjeBacajuIzuzetak()
        {
            Filters filteri = new Filters();
            // Assert.Throws needs exactly Exception, not a subclass. Angle 45 and brightness ±256
            // must each be rejected.
            Assert.Throws<Exception>(() => filteri.makeConvMatrix(45, 128, 1));
            Assert.Throws<Exception>(() => filteri.Brightness(256, slika(3, 3, x => 0)));
            Assert.Throws<Exception>(() => filteri.Brightness(-256, slika(3, 3, x => 0)));
        }

        [Fact]
        public void EmbossFilterCuvaIviceIFiltriraPoslednjiUnutrasnjiRed()
        {
            Filters filteri = new Filters();
            filteri.makeConvMatrix(0, 0, 1);
            Bitmap izlaz = filteri.EmbossFilter(slika(6, 5, x => 40 * x));

            // Input columns are 40*x. Rows 0 and 4 and columns 0 and 5 must stay unchanged, while
            // every interior pixel, including those in the last interior row y=3, becomes 240.
            int[] ulazniRed = { 0, 40, 80, 120, 160, 200 }, filtriraniRed = { 0, 240, 240, 240, 240, 200 };
            for (int y = 0; y < 5; y++)
                for (int x = 0; x < 6; x++)
                    Assert.Equal(y == 0 || y == 4 ? ulazniRed[x] : filtriraniRed[x], (int)izlaz.GetPixel(x, y).R);
        }
    }
}

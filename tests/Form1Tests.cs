using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OpenTK.Graphics;
using Xunit;

namespace CallaVio.Tests
{
    public class Form1Tests
    {
        [Fact]
        public void GlavniProzorCrtaPodrazumevanuScenu()
        {
            // GLRenderer cita sejdere i podrazumevane fajlove iz radnog foldera
            Directory.SetCurrentDirectory(System.AppDomain.CurrentDomain.BaseDirectory);
            using (Form1 prozor = new Form1())
            {
                prozor.Show();
                Application.DoEvents();
                GLRenderer r = prozor.renderer;
                byte[] podrazumevana = modelJeNacrtan(r);
                // prazan naziv modela uz bitmapu zadrzava trenutni model
                r.renderuj("", new Bitmap(r.nazivDiffuseTexture), r.nazivNormalTexture, r.nazivSpecularTexture);
                Assert.Equal(podrazumevana, modelJeNacrtan(r));

                // bez normal mappinga otvorena normal tekstura se pamti za kasnije
                string normala = r.nazivSpecularTexture;
                r.renderuj(r.nazivModela, r.nazivDiffuseTexture, normala, r.nazivSpecularTexture);
                foreach (bool d in new[] { false, true })
                {
                    prozor.normalMapping.Checked = d;
                    modelJeNacrtan(r);
                }
                Assert.Equal(normala, r.nazivNormalTexture);

                // ponovno renderovanje i nova difuzna tekstura ne ostavljaju teksture van slotova 0-2
                prozor.normalMapping.Checked = false;
                prozor.normalMapping.Checked = true;
                r.renderuj(r.nazivModela, r.nazivNormalTexture, r.nazivNormalTexture, r.nazivSpecularTexture);
                r.draw();
                int[] vezane = new int[3];
                for (int slot = 0; slot < 3; slot++)
                {
                    GL.ActiveTexture(TextureUnit.Texture0 + slot);
                    GL.GetInteger(GetPName.TextureBinding2D, out vezane[slot]);
                }
                Assert.Equal(vezane.Distinct().OrderBy(t => t), Enumerable.Range(1, 500).Where(t => GL.IsTexture(t)));
            }
        }

        private static byte[] modelJeNacrtan(GLRenderer r)
        {
            r.draw();
            byte[] piksel = new byte[3];
            // prednji bafer se pod Xvfb cita kao crn, zadnji zadrzava poslednju sliku
            GL.ReadBuffer(ReadBufferMode.Back);
            GL.ReadPixels(r.ClientSize.Width / 2, r.ClientSize.Height / 2, 1, 1,
                OpenTK.Graphics.PixelFormat.Rgb, PixelType.UnsignedByte, piksel);
            Assert.NotEqual(new byte[] { Color.SkyBlue.R, Color.SkyBlue.G, Color.SkyBlue.B }, piksel);
            return piksel;
        }
    }
}

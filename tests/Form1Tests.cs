using System.Drawing;
using System.IO;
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
                // bez normal mappinga otvorena normal tekstura se pamti za kasnije
                GLRenderer r = prozor.renderer;
                string normala = r.nazivSpecularTexture;
                r.renderuj(r.nazivModela, r.nazivDiffuseTexture, normala, r.nazivSpecularTexture);
                foreach (bool d in new[] { false, true })
                {
                    prozor.normalMapping.Checked = d;
                    r.draw();

                    byte[] piksel = new byte[3];
                    GL.ReadBuffer(ReadBufferMode.Front);
                    GL.ReadPixels(r.ClientSize.Width / 2, r.ClientSize.Height / 2, 1, 1,
                        OpenTK.Graphics.PixelFormat.Rgb, PixelType.UnsignedByte, piksel);
                    Assert.NotEqual(new byte[] { Color.SkyBlue.R, Color.SkyBlue.G, Color.SkyBlue.B }, piksel);
                }
                Assert.Equal(normala, r.nazivNormalTexture);
            }
        }
    }
}

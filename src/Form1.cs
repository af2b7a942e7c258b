/*
 * Connects window controls to a GLRenderer: each button, checkbox or number field changes renderer
 * state, then reloads through renderuj or repaints through Invalidate. renderuj always takes four
 * paths (model, diffuse, normal, specular), so every control passes the renderer's current names
 * for the slots it leaves alone. Number fields are bound to public float fields of GLRenderer by
 * name through reflection. On Load and on Resize, width and height are copied from the client
 * size, and Paint runs draw.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace CallaVio
{
    /// <summary>
    /// Main window: the GLRenderer fills it, and the panel of controls on the right opens the
    /// model and textures, switches normal mapping, sets every float that draw() reads and makes
    /// a normal map from the diffuse texture with Filters.
    /// </summary>
    public class Form1 : Form
    {
        public GLRenderer renderer = new GLRenderer();
        /// <summary>
        /// Internal so the tests can toggle Checked and run the same handler the user triggers.
        /// </summary>
        internal CheckBox normalMapping = new CheckBox();
        private FlowLayoutPanel panel = new FlowLayoutPanel();
        private NumericUpDown offset, factor, brightness;

        public Form1()
        {
            Text = "CallaVio";
            ClientSize = new Size(1000, 740);
            renderer.Dock = DockStyle.Fill;
            panel.Dock = DockStyle.Right;
            panel.Width = 215;
            panel.AutoScroll = true;
            // The renderer is added before the panel because WinForms docks from the last-added
            // control. The panel takes its 215 pixels on the right first, and Fill gets what
            // remains.
            Controls.Add(renderer);
            Controls.Add(panel);

            string slike = "Slike|*.jpg;*.jpeg;*.png;*.bmp|Svi fajlovi|*.*";
            // Each lambda replaces one slot and passes the renderer's current names for the other
            // three, so opening a texture keeps the model and the other textures.
            dodajDugme("Otvori model (.obj)", "OBJ|*.obj", put => renderer.renderuj(put, renderer.nazivDiffuseTexture, renderer.nazivNormalTexture, renderer.nazivSpecularTexture));
            dodajDugme("Diffuse tekstura", slike, put => renderer.renderuj(renderer.nazivModela, put, renderer.nazivNormalTexture, renderer.nazivSpecularTexture));
            dodajDugme("Normal tekstura", slike, put => renderer.renderuj(renderer.nazivModela, renderer.nazivDiffuseTexture, put, renderer.nazivSpecularTexture));
            dodajDugme("Specular tekstura", slike, put => renderer.renderuj(renderer.nazivModela, renderer.nazivDiffuseTexture, renderer.nazivNormalTexture, put));

            normalMapping.Text = "Normal mapping";
            normalMapping.Width = 190;
            normalMapping.CheckedChanged += (s, e) =>
            {
                renderer.normalMapping = normalMapping.Checked;
                // The flag is set before renderuj is called again with the same four paths, so the
                // reload sees the new value.
                renderer.renderuj(renderer.nazivModela, renderer.nazivDiffuseTexture, renderer.nazivNormalTexture, renderer.nazivSpecularTexture);
                renderer.Invalidate();
            };
            panel.Controls.Add(normalMapping);

            //svaki float koji draw() cita dobija svoje polje za unos
            foreach (string naziv in new[] { "svetloX", "svetloY", "svetloZ", "jacinaSvetla", "jacinaSpeculara", "modelX", "modelY", "modelZ",
                "ugaoRotiranja", "scale", "lookFromX", "lookFromY", "lookFromZ", "lookAtX", "lookAtY", "lookAtZ" })
            {
                // GetField finds only public fields. A name that is not one gives null, and
                // GetValue then throws. The field must hold a float, because the boxed value is
                // unboxed to float before it becomes decimal.
                FieldInfo polje = typeof(GLRenderer).GetField(naziv);
                // The field's current value must lie in -1000..1000, or setting Value throws
                // ArgumentOutOfRangeException.
                NumericUpDown unos = dodajBroj(naziv, -1000, 1000, (decimal)(float)polje.GetValue(renderer));
                unos.DecimalPlaces = 2;
                unos.Increment = 0.1m;
                // Each iteration captures its own polje and unos. For example, 1.25m is written to
                // the field as 1.25f, and Invalidate raises Paint, which calls draw.
                unos.ValueChanged += (s, e) => { polje.SetValue(renderer, (float)unos.Value); renderer.Invalidate(); };
            }

            //normal mapa iz difuzne teksture
            offset = dodajBroj("offset", -255, 255, 128);
            factor = dodajBroj("factor", 1, 255, 1);
            brightness = dodajBroj("brightness", -255, 255, 128);
            Button normalMapa = new Button { Text = "Napravi normal mapu", Width = 190 };
            normalMapa.Click += (s, e) =>
            {
                // Both bitmaps are disposed when renderuj returns, so renderuj must take what it
                // needs from mapa during the call.
                using (Bitmap slika = new Bitmap(renderer.nazivDiffuseTexture))
                using (Bitmap mapa = napraviNormalMapu(slika, (int)offset.Value, (int)factor.Value, (int)brightness.Value))
                {
                    // Checked is set first. If it changes, its handler calls renderuj with the
                    // stored normal path, and the next line then passes the generated bitmap, so
                    // that call must come last.
                    normalMapping.Checked = true;
                    renderer.renderuj(renderer.nazivModela, renderer.nazivDiffuseTexture, mapa, renderer.nazivSpecularTexture);
                }
                renderer.Invalidate();
            };
            panel.Controls.Add(normalMapa);

            Load += (s, e) =>
            {
                renderer.width = renderer.ClientSize.Width;
                renderer.height = renderer.ClientSize.Height;
                renderer.renderuj(renderer.nazivModela, renderer.nazivDiffuseTexture, renderer.nazivNormalTexture, renderer.nazivSpecularTexture);
            };
            renderer.Paint += (s, e) => renderer.draw();
            renderer.Resize += (s, e) =>
            {
                OpenTK.Graphics.GL.Viewport(renderer.ClientSize);
                renderer.width = renderer.ClientSize.Width;
                renderer.height = renderer.ClientSize.Height;
                renderer.Invalidate();
            };
        }

        /// <summary>
        /// The red, green and blue channel bitmaps made by Filters, joined by ResultBmp.
        /// </summary>
        public static Bitmap napraviNormalMapu(Bitmap slika, int offset, int factor, int brightness)
        {
            Filters filteri = new Filters();
            Bitmap crvena = filteri.CreateRedChannelBitmap(slika, offset, factor);
            Bitmap zelena = filteri.CreateGreenChannelBitmap(slika, offset, factor);
            // Only the blue channel uses brightness; red and green use just offset and factor.
            Bitmap plava = filteri.CreateBlueChannelBitmap(slika, offset, factor, brightness);
            Bitmap mapa = filteri.ResultBmp(crvena, zelena, plava);
            zelena.Dispose(); plava.Dispose();
            return mapa;
        }

        private void dodajDugme(string tekst, string filter, Action<string> otvori)
        {
            Button dugme = new Button { Text = tekst, Width = 190 };
            dugme.Click += (s, e) =>
            {
                using (OpenFileDialog dijalog = new OpenFileDialog { Filter = filter })
                    if (dijalog.ShowDialog() == DialogResult.OK)
                    {
                        otvori(dijalog.FileName);
                        renderer.Invalidate();
                    }
            };
            panel.Controls.Add(dugme);
        }

        private NumericUpDown dodajBroj(string naziv, decimal min, decimal max, decimal vrednost)
        {
            panel.Controls.Add(new Label { Text = naziv, Width = 100, TextAlign = ContentAlignment.MiddleLeft });
            // The initializer assigns in written order, so Minimum and Maximum are set before
            // Value. With the default 0..100 range, a starting value such as -255 would throw.
            NumericUpDown unos = new NumericUpDown { Minimum = min, Maximum = max, Value = vrednost, Width = 80 };
            panel.Controls.Add(unos);
            return unos;
        }
    }
}

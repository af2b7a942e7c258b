using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using OpenTK;
using OpenTK.Graphics;

namespace CallaVio
{
    /// <summary>
    /// Windows Forms control that owns every GL object for one model: a main shader program, a
    /// second program for the light rings, one VBO per vertex attribute, an index buffer and up to
    /// three textures. Each call to renderuj first frees what changed and then rebuilds it.
    /// </summary>
    public class GLRenderer : GLControl
    {
        private ObjMesh model;

        /// <summary>
        /// These hold the model path and texture paths last passed in. The renderuj overloads
        /// compare new paths against them to decide what to free; after a Bitmap upload the
        /// matching name is set to the empty string.
        /// </summary>
        public string nazivDiffuseTexture, nazivNormalTexture, nazivSpecularTexture, nazivModela;
        //dimenzije renderovacih vrednosti
        public float width, height;

        //kordinate svetla
        public float svetloX, svetloY, svetloZ;

        //ta tacka u prostoru zivo tebi u fokusu sa pocetka;
        public float lookAtX,lookAtY, lookAtZ;

        //pozicija sa koje se gleda a koja nema podudarnosti sa lookAt tackom, 
        // lookFrom oko u odnosu na lookAt tacku ima ekvivalento dve mogucnosti od kojih je jedna samo ova druga je ceo pogled namestiti
        //tako da oko gleda u tacku
        public float lookFromX,lookFromY, lookFromZ;


        //renderovacki matricni parametri
        public float modelX, modelY, modelZ, ugaoRotiranja, scale;


        //podesavanja jacine svetla i reflektivne komponente svetla
        public float jacinaSvetla, jacinaSpeculara;

        //promenljiva koja ce da kaze da li imamo mapiranu normalu ili ne.. koja ce da promeni shader koji ce da se koristi
        public bool normalMapping;

        //primitivna grafika
        private int ViewMatrixID, MatrixID, ModelMatrixID, ModelView3x3MatrixID, mvpZaSvetlo;

        //za normal mapping svetla
        private int VertexArrayID,vertexbuffer, uvbuffer, diffuseTex, diffuseTexID, normalTex, normalTexID, specularTex, specularTexID, specularPowerID,LightID, LightPowerID;
        /// <summary>
        /// Tangents and bitangents are uploaded as separate buffers so the normal-mapping shader
        /// can read them at attribute locations 3 and 4.
        /// </summary>
        private int normalbuffer, elementbuffer, tangentsbuffer, bitangentsbuffer;
        private int vertex_shader_object, fragment_shader_object, shader_program;


        //za kvadrat, koji sluzi da predstavi izvor svetlosti
        private int vertexShaderZaSvetlo, fragmentShaderZaSvetlo, shaderZaSvetlo, bojaPoligona;



        
        

        //ova promenljiva sluzi za GLControl da povezemo sa armaturnom plocom tj. panel kontrole da bi mogli odakle da se pozivaju promene u parametrima renderovanja
        public GLControl kontrola;



        /// <summary>
        /// Sets a default scene: the camera sits at (0,3,4) looking at (0,0,-5), which is exactly
        /// where the model is placed, so the model starts out centred in view.
        /// </summary>
        public GLRenderer() {

            this.scale = 4;
            this.normalMapping = false;

            //rotiranje oko y-ose sa pocetka stvarno ne vidjas
            this.ugaoRotiranja = 0;

            //pocetna tacka lookAt-tacka koja cini da se pogled uvek koncentrise u nju
            this.lookAtX = this.lookAtY = this.lookAtZ = 0;

            //posto je lookAt tacka u ishodistu da bi se cele teksture videle mora da se ode malo unazad
            this.lookFromX = 0;
            this.lookFromY = 3;
            this.lookFromZ = 4;


            //kordinate svetla
            this.svetloX = this.svetloY = this.svetloZ = 0;


            //pocetna pozicija modela u vs-u
            this.modelX = this.modelY = 0; this.modelZ = -5;

            //lookAt je ishodiste onda je podrazumevani model odmah od obzira jel tako ?
            this.lookAtZ = -5;


            //defaultna svetlost
            this.jacinaSvetla = 0.5f;

            //defaultan specular
            this.jacinaSpeculara = 1.5f;
            
            // Default files are found relative to the current working directory, not the
            // executable's folder, so starting the program from another folder breaks them.
            String put = Directory.GetCurrentDirectory();

            put += Path.DirectorySeparatorChar + "DefaultModeliTexture" + Path.DirectorySeparatorChar;

            //smara mi za foldere nece defaultni da ucitava pa sam stavio putanju prvo od koje nema nista od dinamickog
            this.nazivModela = put + @"lopta.obj";
            this.nazivDiffuseTexture = put + @"dafaultDiffuse.jpg";

            this.nazivNormalTexture = put + @"defaultNormal.jpg";

            this.nazivSpecularTexture = put + @"defaultSpecular4.jpg";

        }


        //ovo je staticka poziva se iz objekta
        static private int loadTexture(String filename,Bitmap slika)
        {
            //promenljiva nam govori da li je stvarno data slika, ili cemo ucitati bitmap iz fajla
            Bitmap btMap;

            // A ready bitmap takes priority; the file name is read only when no bitmap is given.
            if (slika == null)
                btMap = new Bitmap(filename);
            else
                btMap = slika;
            

            // The pixels are locked as 24-bit RGB, which GDI+ stores in BGR order, so the upload
            // below uses Bgr. A source image in any other format is converted during the lock.
            BitmapData data = btMap.LockBits(new Rectangle(0, 0, btMap.Width, btMap.Height), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);


            //napravi texture buffer clear
            int texBuffer;
            GL.GenTextures(1, out texBuffer);
            //poveri mu to sto je sledece spoljno menjamo
            GL.BindTexture(TextureTarget.Texture2D, texBuffer);

            
            // Output rezultata se zumira umanjuje koriscenjem linearnog filtriranja
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
            // The min filter is linear, not a mipmap mode, so the mipmaps generated below are
            // never sampled.
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);

            //poveri za pixele tako sto ce azurirati texturu trebuje mu informacije o pixelima u texture 
            // int u, radi zbog ovog pixel fromata kako mora, item type, bitmap sa podacima o pixelima ili bolje scan0 koji dobar tip podatka za pass
            GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgb, data.Width, data.Height, 0, OpenTK.Graphics.PixelFormat.Bgr, PixelType.UnsignedByte, data.Scan0);

            // generise mipmape
            GL.GenerateMipmap(GenerateMipmapTarget.Texture2D);

            // Safe to unlock here because TexImage2D has already copied the pixels into GL memory.
            btMap.UnlockBits(data);
            //slika ucitana iz fajla se oslobadja, data slika ostaje pozivaocu
            if (slika == null)
                btMap.Dispose();
            

            return texBuffer;
        }





        //nek se metoda zove napuni buffere shader i teksture 
        //ovo je bas glavna metoda. 
        public void napuniBuffere(String mod,String diff,String norm,String spec
            ,Bitmap diffBM,Bitmap normBM,Bitmap specBM) {


            //poslucaj samo za shader za boju poligona, mora na pocetku da se upali
            //ovom malom zgodnom if-u
            //posto pozivamo napuniBuffere po svakoj izmeni shadera znaci u svakom pasu
            //mora blog if ovde
            if (shaderZaSvetlo == 0)
            {
                // Runs only while shaderZaSvetlo is still 0, so the ring shader is compiled on the
                // first call and reused after that.
                using (StreamReader vsReader = new StreamReader("SimpleVertexShader.vertexshader"))
                using (StreamReader fsReader = new StreamReader("SimpleFragmentShader.fragmentshader"))
                    this.CreateShaders(vsReader.ReadToEnd(), fsReader.ReadToEnd(),
                        out vertexShaderZaSvetlo, out fragmentShaderZaSvetlo, out shaderZaSvetlo);

            }


            //napravi i popuni buffere
            GL.ClearColor(Color.SkyBlue);

            //ukljuci depth test
            GL.Enable(EnableCap.Normalize);
            GL.Enable(EnableCap.DepthTest);
            GL.DepthFunc(DepthFunction.Less);


            GL.GenVertexArrays(1, out VertexArrayID);

            //kaci za posao VertexArrayID koji ce da izvuce indekse
            GL.BindVertexArray(VertexArrayID);

            
            // Because && binds tighter than ||, this reads: no mesh yet, or a non-empty path that
            // differs from the loaded one. An empty path keeps the current mesh, unless there is
            // no mesh at all, in which case it tries to load "".
            if (this.model == null || this.model.path != mod && mod != "")
            {
                this.CreateVBO(mod); this.nazivModela = mod;
            }


            // normalMapping picks the shader pair. When true, the normal-mapping program is used and
            // all three textures may be loaded; when false, only the diffuse texture is loaded.
            if (this.normalMapping)
            {
                using (StreamReader vsReader = new StreamReader("NormalMapping.vertexshader"))
                using (StreamReader fsReader = new StreamReader("NormalMapping.fragmentshader"))
                    this.CreateShaders(vsReader.ReadToEnd(), fsReader.ReadToEnd(),
                        out vertex_shader_object, out fragment_shader_object, out shader_program);


                // A texture is loaded only when obriSve freed it or it was never loaded, and a path
                // or a bitmap was supplied. Otherwise the previous texture handle is kept.
                if (diffuseTex == 0 && (diff != "" || diffBM != null)) {
                    diffuseTex = loadTexture(diff,diffBM);
                    nazivDiffuseTexture = diff;
                }



                if (normalTex == 0 && (norm != "" || normBM != null))  {

                    normalTex = loadTexture(norm, normBM);
                    nazivNormalTexture = norm;
                }

                
                if (specularTex == 0 && (spec != "" || specBM != null)){

                    specularTex = loadTexture(spec, specBM);
                    nazivSpecularTexture = spec;
                }

            }
            else
            {
                //ucitaj sejdere u buffere
                using (StreamReader vsReader = new StreamReader("TransformVertexShader.vertexshader"))
                using (StreamReader fsReader = new StreamReader("TextureFragmentShader.fragmentshader"))
                    this.CreateShaders(vsReader.ReadToEnd(), fsReader.ReadToEnd(),
                        out vertex_shader_object, out fragment_shader_object, out shader_program);
                //ucitaj difuznu tex


                if (diffuseTex == 0 && (diff != "" || diffBM != null)){
                    nazivDiffuseTexture = diff;
                    diffuseTex = loadTexture(diff,diffBM);
                }
                //ostale teksture se ne ucitavaju, ali se njihove putanje pamte za normal mapping
                nazivNormalTexture = norm; nazivSpecularTexture = spec;
            }

            //get buffered sejder vars
            MatrixID = GL.GetUniformLocation(shader_program, "MVP");
            // Uniform locations are looked up again after every relink. A name the active program
            // lacks returns -1, and setting a uniform at -1 does nothing, so the simple shader
            // tolerates the normal-mapping names.
            ViewMatrixID = GL.GetUniformLocation(shader_program, "V");
            ModelMatrixID = GL.GetUniformLocation(shader_program, "M");
            ModelView3x3MatrixID = GL.GetUniformLocation(shader_program, "MV3x3");
            LightID = GL.GetUniformLocation(shader_program, "LightPosition_worldspace");
            LightPowerID = GL.GetUniformLocation(shader_program, "lightPower");
            specularPowerID = GL.GetUniformLocation(shader_program, "specularPower");
            diffuseTexID = GL.GetUniformLocation(shader_program, "DiffuseTextureSampler");
            normalTexID = GL.GetUniformLocation(shader_program, "NormalTextureSampler");
            specularTexID = GL.GetUniformLocation(shader_program, "SpecularTextureSampler");

            //shader za licni polygon
            mvpZaSvetlo = GL.GetUniformLocation(shaderZaSvetlo, "MVP");
            // Looked up on every call, but the ring program is built once, so these values never
            // change after the first call.
            bojaPoligona = GL.GetUniformLocation(shaderZaSvetlo, "boja");

        }


        //mora da se zove nakon loada modela
        private void CreateVBO(string nazivModela)
        {
            // The mesh must expose parallel arrays, one entry per vertex, since every attribute
            // below is indexed by the same ushort indices.
            model = new ObjMesh(nazivModela);

            // Buffer for vertex positions
            GL.GenBuffers(1, out vertexbuffer);
            GL.BindBuffer(BufferTarget.ArrayBuffer, vertexbuffer);
            // Byte size equals element count times element size. For example, 100 vertices × 3
            // floats × 4 bytes gives 1200 bytes.
            GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(model.verticesArray.Length * sizeof(float)),
                model.verticesArray, BufferUsageHint.StaticDraw);

            // Buffer for Texture Map Coordinaet
            GL.GenBuffers(1, out uvbuffer);
            GL.BindBuffer(BufferTarget.ArrayBuffer, uvbuffer);
            GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(model.textCoordsArray.Length * sizeof(float)),
                model.textCoordsArray, BufferUsageHint.StaticDraw);

            // Buffer for element normals
            GL.GenBuffers(1, out normalbuffer);
            GL.BindBuffer(BufferTarget.ArrayBuffer, normalbuffer);
            GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(model.normalArray.Length * sizeof(float)),
                model.normalArray, BufferUsageHint.StaticDraw);

            //--------------------------
            // tangenti
            //--------------------------
            GL.GenBuffers(1, out tangentsbuffer);
            GL.BindBuffer(BufferTarget.ArrayBuffer, tangentsbuffer);
            GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(model.tangentsArray.Length * sizeof(float)),
                model.tangentsArray, BufferUsageHint.StaticDraw);

            //-----------------
            // bitangenti
            //-----------------
            GL.GenBuffers(1, out bitangentsbuffer);
            GL.BindBuffer(BufferTarget.ArrayBuffer, bitangentsbuffer);
            GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(model.bitangentsArray.Length * sizeof(float)),
                model.bitangentsArray, BufferUsageHint.StaticDraw);

            //-----------------
            // indices
            //-----------------
            GL.GenBuffers(1, out elementbuffer);
            GL.BindBuffer(BufferTarget.ElementArrayBuffer, elementbuffer);
            // Indices are ushort, so a mesh can address at most 65,536 vertices. This must match
            // DrawElementsType.UnsignedShort in draw.
            GL.BufferData(BufferTarget.ElementArrayBuffer, (IntPtr)(model.indicesArray.Length * sizeof(ushort)),
                model.indicesArray, BufferUsageHint.StaticDraw);
        }

        //poziva se konstatno i u ovoj metodi sve uradi ucita buffere i renderuj
        public void draw() {

            
            // Called every frame. It assumes napuniBuffere has already run, so a program, a mesh
            // and its buffers exist.
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);

            GL.UseProgram(shader_program);


            Matrix4 proj, view, model;
            // If height is 0, for example with a minimised control, ar becomes infinity or NaN.
            float ar = width / height;
            
            //parametri ove funkcije ustedi minut-dva 
            //za razumevanje primita pogledaj Matrix.cs iz OpenTk-a 
            proj = Matrix4.Perspective(45, ar, 1, 1000000);

            // The up vector is +Y, so a camera looking straight along Y degenerates.
            view = Matrix4.LookAt(lookFromX, lookFromY, lookFromZ, lookAtX, lookAtY, lookAtZ, 0, 1, 0);


            //polje ponasanja
            Matrix3 modelView3x3;


            model = Matrix4.Identity;
            Matrix4 scalem = Matrix4.CreateScale(this.scale);
            Matrix4 translatem = Matrix4.CreateTranslation(this.modelX, this.modelY, this.modelZ);
            Matrix4 rotmate = Matrix4.CreateRotationY(this.ugaoRotiranja);


            //kompozicija transformacije
            Matrix4.Mult(ref scalem, ref rotmate, out model);
            // OpenTK uses row vectors, so scale, then rotate, then translate is multiplied in that
            // left-to-right order. The same convention gives model·view·proj below.
            Matrix4.Mult(ref model, ref translatem, out model);



            //deformacija
            Matrix4 modelView;
            // Only the upper-left 3×3 block of modelView goes to MV3x3.
            Matrix4.Mult(ref model, ref view, out modelView);
            Matrix4 mvp;
            Matrix4.Mult(ref modelView, ref proj, out mvp);


            //ovoliko 3x3 ne moze po sto na glavna dijagonala ne ostavaljju identicnu matricu 4x4 zato mi pravimo 
            //posebnu matricu
            // ili da ne prepisujes ovo , ili da se namucis oko bindovanja
            modelView3x3 = new Matrix3(modelView);

            // Row-major order matches the row-vector matrices, which is why transpose is false.
            float[] modelView3x3Array = { modelView3x3.M11, modelView3x3.M12, modelView3x3.M13 , modelView3x3.M21, modelView3x3.M22, modelView3x3.M23, modelView3x3.M31, modelView3x3.M32, modelView3x3.M33 };

            //trnasponovanje se ne radi 
            //vec se lako moze promeniti
            GL.UniformMatrix4(MatrixID, false, ref mvp);
            GL.UniformMatrix4(ModelMatrixID, false, ref model);
            GL.UniformMatrix4(ViewMatrixID, false, ref view);
            GL.UniformMatrix3(ModelView3x3MatrixID, 1, false, modelView3x3Array);


            //pozicija svetlosti 
            GL.Uniform3(LightID, svetloX, svetloY, svetloZ);

            GL.Uniform1(LightPowerID,jacinaSvetla);
            GL.Uniform1(specularPowerID, jacinaSpeculara);


            // Texture units 0, 1 and 2 are fixed for the diffuse, normal and specular maps, and
            // the sampler uniforms are pointed at them here.
            GL.ActiveTexture(TextureUnit.Texture0);
            GL.BindTexture(TextureTarget.Texture2D, diffuseTex);
            GL.Uniform1(diffuseTexID, 0);


            //ostali parametri sejdera
            //Normal mapping
            //upali slotove samo za normal mapping
            GL.ActiveTexture(TextureUnit.Texture1);
            // These are bound in every mode. With the simple shader, normalTexID and specularTexID
            // are -1, and the uniform calls do nothing.
            GL.BindTexture(TextureTarget.Texture2D, normalTex);
            GL.Uniform1(normalTexID, 1);

            GL.ActiveTexture(TextureUnit.Texture2);
            GL.BindTexture(TextureTarget.Texture2D, specularTex);
            GL.Uniform1(specularTexID, 2);
            

            //matrice
            #region vertex buffers
            //vertici
            GL.EnableVertexAttribArray(0);
            GL.BindBuffer(BufferTarget.ArrayBuffer, vertexbuffer);
            // Attribute locations 0 to 4 must match the layout the shaders expect: position, UV,
            // normal, tangent, bitangent.
            GL.VertexAttribPointer(0, 3, VertexAttribPointerType.Float, false, 0, 0);

            // UVs
            GL.EnableVertexAttribArray(1);
            GL.BindBuffer(BufferTarget.ArrayBuffer, uvbuffer);
            GL.VertexAttribPointer(1, 2, VertexAttribPointerType.Float, false, 0, 0);

            //normals
            GL.EnableVertexAttribArray(2);
            GL.BindBuffer(BufferTarget.ArrayBuffer, normalbuffer);
            GL.VertexAttribPointer(2, 3, VertexAttribPointerType.Float, false, 0, 0);

            //tangents
            GL.EnableVertexAttribArray(3);
            GL.BindBuffer(BufferTarget.ArrayBuffer, tangentsbuffer);
            GL.VertexAttribPointer(3, 3, VertexAttribPointerType.Float, false, 0, 0);

            //bitangents
            GL.EnableVertexAttribArray(4);
            GL.BindBuffer(BufferTarget.ArrayBuffer, bitangentsbuffer);
            GL.VertexAttribPointer(4, 3, VertexAttribPointerType.Float, false, 0, 0);

            //Index buffer
            GL.BindBuffer(BufferTarget.ElementArrayBuffer, elementbuffer);

            #endregion

            //broj indeksa
            GL.DrawElements(BeginMode.Triangles, this.model.indicesArray.Length, DrawElementsType.UnsignedShort, new IntPtr(0));


            //posto polazna tacka za gledanje, tj lookAtX-Y-Z, odakle se gleda, nije u odnosu na svetlo konstatno te hocu da vecem izvor svetlosti 
            //sve parametre za poziciju gledanja, rotacije... treba da procesiram da bih drugom funkcijom povezan projekcionu matricu preveo u boje
            this.napraviKrug(3, 40, 1, OpenTK.Matrix4.CreateScale(this.jacinaSvetla * 0.6f), OpenTK.Matrix4.CreateTranslation(this.svetloX, this.svetloY, this.svetloZ), OpenTK.Matrix4.CreateRotationX(0), ref view, ref proj,Color.SkyBlue);

            // Three circles drawn around the X, Y and Z axes form a wire sphere at the light
            // position. Its radius is jacinaSvetla × 0.6; for example, power 0.5 gives 0.3.
            this.napraviKrug(3, 40, 1, OpenTK.Matrix4.CreateScale(this.jacinaSvetla * 0.6f), OpenTK.Matrix4.CreateTranslation(this.svetloX, this.svetloY, this.svetloZ), OpenTK.Matrix4.CreateRotationX((float)Math.PI / 2), ref view,ref proj, Color.SkyBlue);

            this.napraviKrug(3, 40, 1, OpenTK.Matrix4.CreateScale(this.jacinaSvetla * 0.6f), OpenTK.Matrix4.CreateTranslation(this.svetloX, this.svetloY, this.svetloZ), OpenTK.Matrix4.CreateRotationY((float)Math.PI / 2), ref view, ref proj, Color.SkyBlue);

            
            #region oslobodi buffere
            // The arrays are disabled only after the rings are drawn, so the immediate-mode rings
            // are drawn while these arrays are still enabled.
            GL.DisableVertexAttribArray(0);
            GL.DisableVertexAttribArray(1);
            GL.DisableVertexAttribArray(2);
            GL.DisableVertexAttribArray(3);
            GL.DisableVertexAttribArray(4);

            
            #endregion

            // Presents the frame. The clear at the top of the next draw depends on this buffer
            // swap.
            SwapBuffers();
        }

        //funkcija za crtarn kruga za indikaciju poz svetlosti
        private void napraviKrug(float lineWidth,int brSegmenta,float poluprecnik,Matrix4 scale,Matrix4 translate,Matrix4 rot,ref Matrix4 view,ref Matrix4 proj,Color boja) {

            // Switches programs. The next draw call sets shader_program again at its start.
            GL.UseProgram(this.shaderZaSvetlo);


            GL.LineWidth(lineWidth);
            //kompozicija rotation-of-the-line-a-Rxyz,scale-the-line,lookAtTranslation
            Matrix4 LineModel = Matrix4.Identity;
            // Order is rotate, then scale, then translate, so the circle is turned, sized and then
            // moved to the light.
            Matrix4.Mult(ref LineModel, ref rot, out LineModel);
            Matrix4.Mult(ref LineModel, ref scale, out LineModel);
            Matrix4.Mult(ref LineModel, ref translate, out LineModel);
            //deformacija kruga
            Matrix4 LineMVP;
            Matrix4.Mult(ref LineModel, ref view, out LineMVP);
            Matrix4.Mult(ref LineMVP, ref proj, out LineMVP);


            //DA BI SE DOBILA BOJA POLIGONA
            GL.Uniform3(this.bojaPoligona, 0.5f, 0.5f, 0.2f);
            //da bi se to sve ovo moglo
            GL.UniformMatrix4(this.mvpZaSvetlo, false, ref LineMVP);
            //radi wire-overlay za provere
            GL.Begin(BeginMode.LineLoop);

            //display loop    

            for (int i = 0; i < brSegmenta; i++)
            {
                // Each point lies on a circle in the local XY plane. For example, with 40
                // segments, i=10 gives the angle π/2, so the point is (0, r, 0).
                GL.Vertex3((Math.Cos(i * 2 * Math.PI / brSegmenta)) * poluprecnik, (Math.Sin(i * 2 * Math.PI / brSegmenta)) * poluprecnik, 0);
            }

            GL.End();


        }





        //kompajler standardni objektno-orijentisani kakav stfs
        private void CreateShaders(string vs, string fs, out int vertexObject, out int fragmentObject, out int program)
        {



            // Create and compile the vertex shader
            #region shader compiler

            vertexObject = GL.CreateShader(ShaderType.VertexShader);
            // Both shader objects are created before either one is compiled, so a throw from the
            // vertex check leaves the fragment object created but unused.
            fragmentObject = GL.CreateShader(ShaderType.FragmentShader);

            GL.ShaderSource(vertexObject, vs);
            GL.CompileShader(vertexObject);

            //ovaj apparat prijavi ako postoji greska
            int status_code;
            string info;
            // The log is read before the status is checked so the exception message carries the
            // compiler's text.
            GL.GetShaderInfoLog(vertexObject, out info);
            GL.GetShader(vertexObject, ShaderParameter.CompileStatus, out status_code);


            // A status of 1 means GL_TRUE. Anything else aborts by throwing, and the program is
            // never created.
            if (status_code != 1)
                throw new ApplicationException(info);


            // To je isti posao sa fragment shader-om
            GL.ShaderSource(fragmentObject, fs);
            GL.CompileShader(fragmentObject);

            GL.GetShaderInfoLog(fragmentObject, out info);
            GL.GetShader(fragmentObject, ShaderParameter.CompileStatus, out status_code);

            if (status_code != 1)
                throw new ApplicationException(info);

            // The final step is to create a program object
            // to which you attach out two compiled shaders.
            // The output of the vertex shader is automatically
            // passed to the fragment shader once the program
            // is complete.
            program = GL.CreateProgram();
            GL.AttachShader(program, fragmentObject);
            GL.AttachShader(program, vertexObject);
            GL.LinkProgram(program);
            // The link status is not checked. A failed link shows up only as broken uniforms or a
            // broken draw.
            GL.UseProgram(program);

            #endregion
        }













        /// <summary>
        /// Always deletes the main program, its two shaders and the vertex array object, which
        /// napuniBuffere makes anew on every call. Meshes and textures are deleted only when their
        /// flag is set. The shader parameter is ignored.
        /// </summary>
        public void obriSve(bool model,bool diffuseTexture,bool normalTexture,bool specTexture,bool shader) {



            // A zero handle is skipped, so the first call, before anything exists, is harmless.
            if (shader_program != 0)
                GL.DeleteProgram(shader_program);

            if (fragment_shader_object != 0)
                GL.DeleteShader(fragment_shader_object);

            if (vertex_shader_object != 0)
                GL.DeleteShader(vertex_shader_object);

            if (VertexArrayID != 0)
                GL.DeleteVertexArrays(1, ref VertexArrayID);


            if (model)
            {
                if (vertexbuffer != 0)
                    GL.DeleteBuffers(1, ref vertexbuffer);
                if (uvbuffer != 0)
                    GL.DeleteBuffers(1, ref uvbuffer);
                if (normalbuffer != 0)
                    GL.DeleteBuffers(1, ref normalbuffer);

                if (elementbuffer != 0)
                    GL.DeleteBuffers(1, ref elementbuffer);

                if (tangentsbuffer != 0)
                    GL.DeleteBuffers(1, ref tangentsbuffer);

                if (bitangentsbuffer != 0)
                    GL.DeleteBuffers(1, ref bitangentsbuffer);


            }

            // A freed texture's handle goes back to 0, so napuniBuffere knows to load it again.
            if (diffuseTexture && this.diffuseTex != 0) {
                GL.DeleteTextures(1, ref diffuseTex); diffuseTex = 0;
            }

            if (normalTexture && this.normalTex != 0) {
                GL.DeleteTextures(1, ref normalTex); normalTex = 0;
            }

            if (specTexture && this.specularTex != 0) {
                GL.DeleteTextures(1, ref specularTex); specularTex = 0;
            }
                       
        }

        #region renderuj sa fileovima

        //prototip metode za renderovanje
        // da, ovo je to

        public void renderuj(String mod,String diff,String norm,String spec) 
        {

            //ukloni sve
            this.obriSve(mod != this.nazivModela && mod != "", diff != this.nazivDiffuseTexture, norm != this.nazivNormalTexture, spec != this.nazivSpecularTexture, false);
            //napuni sve
            this.napuniBuffere(mod,diff,norm,spec,null,null,null);
        }


        public void renderuj(String mod, Bitmap diff, String norm, String spec)
        {
            // A bitmap argument always forces that texture to be freed and reloaded, because two
            // bitmaps cannot be compared by name.
            this.obriSve(mod != this.nazivModela && mod != "", true, norm != this.nazivNormalTexture, spec != this.nazivSpecularTexture, false);
            this.napuniBuffere(mod,"",norm,spec,diff,null,null);

        }


        public void renderuj(String mod, String diff, Bitmap norm, String spec)
        {
            this.obriSve(mod != this.nazivModela && mod != "", diff != this.nazivDiffuseTexture, true, spec != this.nazivSpecularTexture, false);
            this.napuniBuffere(mod,diff,"",spec,null,norm,null);
        }


        public void renderuj(String mod, String diff, String norm, Bitmap spec)
        {
            this.obriSve(mod != this.nazivModela && mod != "", diff != this.nazivDiffuseTexture, norm != this.nazivNormalTexture, true, false);
            this.napuniBuffere(mod,diff,norm,"",null,null,spec);

        }


        public void renderuj(String mod, Bitmap diff, String norm, Bitmap spec)
        {
            this.obriSve(mod != this.nazivModela && mod != "", true, norm != this.nazivNormalTexture, true, false);
            this.napuniBuffere(mod,"",norm,"",diff,null,spec);
        }


        public void renderuj(String mod, Bitmap diff, Bitmap norm, String spec)
        {
            this.obriSve(mod != this.nazivModela && mod != "", true, true, spec != this.nazivSpecularTexture, false);
            this.napuniBuffere(mod,"","",spec,diff,norm,null);
        }


        public void renderuj(String mod, String diff, Bitmap norm, Bitmap spec)
        {
            this.obriSve(mod != this.nazivModela && mod != "", diff != this.nazivDiffuseTexture, true, true, false);
            this.napuniBuffere(mod,diff,"","",null,norm,spec);
        }


        public void renderuj(String mod, Bitmap diff, Bitmap norm, Bitmap spec)
        {
            this.obriSve(mod != this.nazivModela && mod != "", true, true, true, false);
            this.napuniBuffere(mod,"","","",diff,norm,spec);
        }


        #endregion
    }
}

/*
 * Builds mesh data in one pass over the lines. Positions, UVs and normals go into lists, and each
 * face corner is looked up or created in the vertex list, adding triangle or quad records and
 * triangle indices. After the pass, vertices are flattened into float arrays with a stride of 3 or
 * 2. Per-triangle tangents and bitangents are then summed into each vertex and normalized.
 */
using OpenTK.Math;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace CallaVio
{
    /// <summary>
    /// Reads a Wavefront OBJ file into an ObjMesh: v, vt, vn and f lines with three or four
    /// corners written v, v/vt, v//vn or v/vt/vn; every other line is skipped. Each distinct
    /// corner becomes one vertex, and all flat arrays are indexed by that vertex number.
    /// </summary>
    static class ObjMeshLoader
    {
        /// <summary>
        /// Faces can only use v, vt and vn lines that come before them, with positive 1-based
        /// indices. A later or negative index makes the list lookup throw.
        /// </summary>
        public static void Load(ObjMesh mesh, string fileName)
        {
            List<Vector3> pozicije = new List<Vector3>(), normale = new List<Vector3>();
            List<Vector2> uvKordinate = new List<Vector2>();
            List<ObjMesh.ObjVertex> temena = new List<ObjMesh.ObjVertex>();
            // The key is the corner text itself, so "1/1/1" and "1/1" become two vertices even
            // though they share a position.
            Dictionary<string, int> indeksTemena = new Dictionary<string, int>();
            List<ObjMesh.ObjTriangle> trouglovi = new List<ObjMesh.ObjTriangle>();
            List<ObjMesh.ObjQuad> kvadovi = new List<ObjMesh.ObjQuad>();
            // Indices are stored as ushort, so vertex numbers above 65535 do not fit.
            List<ushort> indeksi = new List<ushort>();

            foreach (string linija in File.ReadAllLines(fileName))
            {
                // Splitting on spaces and tabs without empty entries lets repeated whitespace
                // through, and blank lines give zero tokens.
                string[] delovi = linija.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (delovi.Length == 0) continue;

                // Matching is exact, so comments, o, usemtl and similar lines fall through. A v
                // line with fewer than three numbers throws IndexOutOfRangeException.
                if (delovi[0] == "v")
                    pozicije.Add(new Vector3(broj(delovi[1]), broj(delovi[2]), broj(delovi[3])));
                else if (delovi[0] == "vt")
                    uvKordinate.Add(new Vector2(broj(delovi[1]), broj(delovi[2])));
                else if (delovi[0] == "vn")
                    normale.Add(new Vector3(broj(delovi[1]), broj(delovi[2]), broj(delovi[3])));
                else if (delovi[0] == "f" && (delovi.Length == 4 || delovi.Length == 5))
                {
                    int[] ugao = new int[delovi.Length - 1];
                    for (int i = 0; i < ugao.Length; i++)
                    {
                        // isti zapis ugla je isto teme, cuva se samo jednom
                        if (!indeksTemena.TryGetValue(delovi[i + 1], out ugao[i]))
                        {
                            string[] brojevi = delovi[i + 1].Split('/');
                            ObjMesh.ObjVertex teme = new ObjMesh.ObjVertex();
                            teme.Vertex = pozicije[int.Parse(brojevi[0]) - 1];
                            // In "v//vn" the middle part is empty and is skipped, so TexCoord
                            // stays zero. A missing normal likewise stays zero.
                            if (brojevi.Length > 1 && brojevi[1] != "")
                                teme.TexCoord = uvKordinate[int.Parse(brojevi[1]) - 1];
                            if (brojevi.Length > 2 && brojevi[2] != "")
                                teme.Normal = normale[int.Parse(brojevi[2]) - 1];
                            // The new index is the count before Add, so the first vertex gets 0.
                            ugao[i] = indeksTemena[delovi[i + 1]] = temena.Count;
                            temena.Add(teme);
                        }
                    }

                    if (ugao.Length == 3)
                        trouglovi.Add(new ObjMesh.ObjTriangle { Index0 = ugao[0], Index1 = ugao[1], Index2 = ugao[2] });
                    else
                        kvadovi.Add(new ObjMesh.ObjQuad { Index0 = ugao[0], Index1 = ugao[1], Index2 = ugao[2], Index3 = ugao[3] });

                    // kvad se crta kao dva trougla 0-1-2 i 0-2-3
                    for (int i = 1; i + 1 < ugao.Length; i++)
                        indeksi.AddRange(new[] { (ushort)ugao[0], (ushort)ugao[i], (ushort)ugao[i + 1] });
                }
            }

            mesh.Vertices = temena.ToArray();
            mesh.Triangles = trouglovi.ToArray();
            mesh.Quads = kvadovi.ToArray();
            mesh.indicesArray = indeksi.ToArray();

            int n = temena.Count;
            mesh.verticesArray = new float[n * 3];
            mesh.normalArray = new float[n * 3];
            mesh.textCoordsArray = new float[n * 2];
            for (int i = 0; i < n; i++)
            {
                upisi(mesh.verticesArray, i, temena[i].Vertex);
                upisi(mesh.normalArray, i, temena[i].Normal);
                mesh.textCoordsArray[i * 2] = temena[i].TexCoord.X;
                mesh.textCoordsArray[i * 2 + 1] = temena[i].TexCoord.Y;
            }

            // tangent i bitangent svakog trougla iz ivica i razlika tekstura, sabrani u temena
            Vector3[] tangenti = new Vector3[n], bitangenti = new Vector3[n];
            // Worked example with the quad's first triangle: ivica1=(1,0,0), ivica2=(1,1,0),
            // duv1=(1,0), duv2=(1,1). That gives det=1, tangent=(1,0,0) and
            // bitangent=(1,1,0)-(1,0,0)=(0,1,0).
            for (int t = 0; t < indeksi.Count; t += 3)
            {
                ObjMesh.ObjVertex a = temena[indeksi[t]], b = temena[indeksi[t + 1]], c = temena[indeksi[t + 2]];
                Vector3 ivica1 = b.Vertex - a.Vertex, ivica2 = c.Vertex - a.Vertex;
                Vector2 duv1 = b.TexCoord - a.TexCoord, duv2 = c.TexCoord - a.TexCoord;
                float det = duv1.X * duv2.Y - duv1.Y * duv2.X;
                // Triangles whose UVs span no area give det 0 and are skipped, which avoids 1/det.
                if (det == 0) continue;

                Vector3 tangent = Vector3.Mult(Vector3.Mult(ivica1, duv2.Y) - Vector3.Mult(ivica2, duv1.Y), 1 / det);
                Vector3 bitangent = Vector3.Mult(Vector3.Mult(ivica2, duv1.X) - Vector3.Mult(ivica1, duv2.X), 1 / det);
                for (int k = t; k < t + 3; k++)
                {
                    // A vertex shared by several triangles gets the sum of their unnormalized
                    // vectors.
                    tangenti[indeksi[k]] += tangent;
                    bitangenti[indeksi[k]] += bitangent;
                }
            }

            mesh.tangentsArray = new float[n * 3];
            mesh.bitangentsArray = new float[n * 3];
            for (int i = 0; i < n; i++)
            {
                // A vertex that got nothing keeps zeros, because normalizing a zero vector would
                // divide by zero.
                if (tangenti[i].Length > 0) upisi(mesh.tangentsArray, i, Vector3.Normalize(tangenti[i]));
                if (bitangenti[i].Length > 0) upisi(mesh.bitangentsArray, i, Vector3.Normalize(bitangenti[i]));
            }
        }

        private static float broj(string tekst)
        {
            // InvariantCulture makes "0.5" parse the same way under cultures that use a decimal
            // comma.
            return float.Parse(tekst, CultureInfo.InvariantCulture);
        }

        private static void upisi(float[] niz, int teme, Vector3 v)
        {
            niz[teme * 3] = v.X;
            niz[teme * 3 + 1] = v.Y;
            niz[teme * 3 + 2] = v.Z;
        }
    }
}

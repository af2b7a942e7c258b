/*
 * Writes a temporary OBJ file with a quad and a triangle that share two corners written the same
 * way, then loads it through ObjMesh. The test checks corner deduplication, fan indices, offsets
 * in the flat arrays and the quad's tangent frame.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace CallaVio.Tests
{
    public class ObjMeshTests
    {
        [Fact]
        public void UcitavaKvadITrougaoSaZajednickimTemenima()
        {
            string put = Path.GetTempFileName();
            File.WriteAllText(put, "# kvad i trougao\no test\nv 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 2 0 0\n" +
                "vt 0 0\nvt 1 0\nvt 1 1\nvt 0 1\nvt 2 0\nvn 0 0 1\n" +
                "f 1/1/1 2/2/1 3/3/1 4/4/1\nf 2/2/1 5/5/1 3/3/1\n");

            ObjMesh mesh = new ObjMesh(put);

            // The four quad corners plus "5/5/1". The triangle's "2/2/1" and "3/3/1" reuse
            // vertices 1 and 2.
            Assert.Equal(5, mesh.Vertices.Length);
            Assert.Single(mesh.Quads);
            Assert.Single(mesh.Triangles);
            // The triangle 2/2/1, 5/5/1, 3/3/1 maps to vertices 1, 4, 2.
            Assert.Equal(new ushort[] { 0, 1, 2, 0, 2, 3, 1, 4, 2 }, mesh.indicesArray);
            Assert.Equal(15, mesh.verticesArray.Length);
            // Vertex 4 starts at offset 4*3=12 in verticesArray and at 4*2=8 in textCoordsArray.
            Assert.Equal(new float[] { 2, 0, 0 }, mesh.verticesArray.Skip(12));
            Assert.Equal(new float[] { 2, 0 }, mesh.textCoordsArray.Skip(8));
            Assert.Equal(new float[] { 0, 0, 1 }, mesh.normalArray.Skip(12));
            // kvad: u ide duz +x, v duz +y
            Assert.Equal(new float[] { 1, 0, 0 }, mesh.tangentsArray.Take(3));
            Assert.Equal(new float[] { 0, 1, 0 }, mesh.bitangentsArray.Take(3));
        }
    }
}

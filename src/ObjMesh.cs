using OpenTK.Math;
using System;

namespace CallaVio
{
    /// <summary>
    /// Holds an OBJ file's faces, both triangles and quads, and the flat per-vertex arrays that
    /// GLRenderer uploads as buffers.
    /// </summary>
    public class ObjMesh
    {
        /// <summary>Vertex of an OBJ file.</summary>
        public struct ObjVertex
        {
            public Vector2 TexCoord;
            public Vector3 Normal;
            public Vector3 Vertex;
        }

        /// <summary>Triangle face of an OBJ file.</summary>
        public struct ObjTriangle
        {
            public Int32 Index0;
            public Int32 Index1;
            public Int32 Index2;
        }

        /// <summary>Quad face of an OBJ file.</summary>
        public struct ObjQuad
        {
            public Int32 Index0;
            public Int32 Index1;
            public Int32 Index2;
            public Int32 Index3;
        }


        /// <summary>
        /// The structured data here and the flat arrays below are separate copies; renderers read
        /// only the flat arrays.
        /// </summary>
        private ObjVertex[] vertices;
        private ObjTriangle[] triangles;
        private ObjQuad[] quads;

        /// <summary>
        /// Flat arrays, stride 3 for positions, normals, tangents and bitangents, and stride 2 for
        /// UVs. All are indexed by the same vertex number.
        /// </summary>
        private float[] verticesArrayElement;
        private float[] normalArrayElement;
        private float[] textCoordsArrayElement;
        /// <summary>
        /// ushort limits indices to 0 to 65,535, and this type must match the draw call's index
        /// type.
        /// </summary>
        private ushort[] indicesArrayElement;

        //optimal
        private float[] tangentsArrayElement;
        private float[] bitangentsArrayElement;


        /// <summary>
        /// Empty until the constructor sets it. GLRenderer compares it against a new path to decide
        /// whether to reload.
        /// </summary>
        public String path = "";

        /// <summary>Construct ObjMesh with file.</summary>
        /// <param name="fileName"></param>
        public ObjMesh(string fileName)
        {
            // Stored before loading, so path is set even if the loader throws.
            path = fileName;

            ObjMeshLoader.Load(this, fileName);
        }

        /// <summary>
        /// Get all vertices in file.
        /// </summary>
        public ObjVertex[] Vertices { get => vertices;  set => vertices = value; }

        /// <summary>
        /// Get all triangle faces in file.
        /// </summary>
        public ObjTriangle[] Triangles { get => triangles;  set => triangles = value; }

        /// <summary>
        /// Get all quad faces in file.
        /// </summary>
        public ObjQuad[] Quads { get => quads; set => quads = value; }

        /// <summary>
        /// Vertices format for array
        /// </summary>
        public float[] verticesArray { get => verticesArrayElement; set => verticesArrayElement = value; }

        /// <summary>
        /// Normals format for array
        /// </summary>
        public float[] normalArray { get => normalArrayElement; set => normalArrayElement = value; }

        /// <summary>
        /// TextCoords format for array
        /// </summary>
        public float[] textCoordsArray { get => textCoordsArrayElement; set => textCoordsArrayElement = value; }

        /// <summary>
        /// Indices format for array
        /// </summary>
        public ushort[] indicesArray { get => indicesArrayElement; set => indicesArrayElement = value; }

        /// <summary>
        /// Tangents and bitangents must match verticesArray in length, three floats per vertex.
        /// </summary>
        public float[] tangentsArray { get => tangentsArrayElement; set => tangentsArrayElement = value; }
        public float[] bitangentsArray { get => bitangentsArrayElement; set => bitangentsArrayElement = value; }
    }
}

/*
 * Collects geometry for one mesh build in three reusable sets of lists: solid render data,
 * transparent render data and collider data. Each AddFace overload appends vertices and then
 * triangle indices computed from the list's count after the append, so the indices always point at
 * the vertices just added. Faces added without UVs must be followed by a matching AddUVs call with
 * the same transparent flag, which keeps uv and uvLight as long as their vertex list. Clear
 * empties everything for the next build.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CraftingDead
{
    public class CMeshData
    {
        /// <summary>
        /// Starting capacities let large builds append without growing the lists; the light UV
        /// lists start empty and grow as needed.
        /// </summary>
        private const int C_COLLIDER_MESH_SIZE = 24000;
        private const int C_SOLID_MESH_SIZE = 24000;
        private const int C_TRANSPARENT_MESH_SIZE = 1000;

        /// <summary>
        /// Neither Clear nor any method here touches it; it keeps whatever the caller sets.
        /// </summary>
        public Vector3 currentChunk;

        public readonly List<Vector3> nearLights = new List<Vector3>();

        /// <summary>
        /// Template for light UVs: every light entry copies it and replaces x with the light value,
        /// so y stays 0.5.
        /// </summary>
        private readonly Vector2 lightVector = new Vector2(0, 0.5f);

        /// <summary>
        /// Collider vertices and indices, filled by every AddFace with pGenerateCollider true and
        /// by both AddColliderFace overloads.
        /// </summary>
        public readonly List<Vector3> colVertices = new List<Vector3>(C_COLLIDER_MESH_SIZE);
        public readonly List<int> colTriangles = new List<int>(C_COLLIDER_MESH_SIZE);

        public readonly List<Vector3> vertices = new List<Vector3>(C_SOLID_MESH_SIZE);
        public readonly List<int> triangles = new List<int>(C_SOLID_MESH_SIZE);
        public readonly List<Vector2> uv = new List<Vector2>(C_SOLID_MESH_SIZE);
        public readonly List<Vector2> uvLight = new List<Vector2>();

        /// <summary>
        /// Transparent set, with a smaller starting capacity than the solid set.
        /// </summary>
        public readonly List<Vector3> verticesTransparent = new List<Vector3>(C_TRANSPARENT_MESH_SIZE);
        public readonly List<int> trianglesTransparent = new List<int>(C_TRANSPARENT_MESH_SIZE);
        public readonly List<Vector2> uvTransparent = new List<Vector2>(C_TRANSPARENT_MESH_SIZE);
        public readonly List<Vector2> uvLightTransparent = new List<Vector2>();

        /// <summary>
        /// Triangle overload: with pGenerateMesh false it adds only collider geometry, and it
        /// writes no UVs either way, so a rendered triangle needs AddUVs with three UVs afterwards.
        /// </summary>
        public void AddFace(
            Vector3 vertex1, Vector3 vertex2, Vector3 vertex3,
            bool pGenerateCollider, bool pTransparent,bool pGenerateMesh = true)
        {
            if (pGenerateMesh)
            {
                // The transparent flag picks which set gets the vertices; it must match the flag
                // later given to AddUVs so the UVs land beside their vertices.
                if (pTransparent)
                {
                    verticesTransparent.Add(vertex1);
                    verticesTransparent.Add(vertex2);
                    verticesTransparent.Add(vertex3);
                    int length = verticesTransparent.Count;

                    // With 6 vertices before the call, the count becomes 9 and the triangle is 6,
                    // 7, 8.
                    trianglesTransparent.Add(length - 3);
                    trianglesTransparent.Add(length - 2);
                    trianglesTransparent.Add(length - 1);
                }
                else
                {
                    vertices.Add(vertex1);
                    vertices.Add(vertex2);
                    vertices.Add(vertex3);
                    int length = vertices.Count;

                    triangles.Add(length - 3);
                    triangles.Add(length - 2);
                    triangles.Add(length - 1);
                }
            }

            // Collider triangles are added regardless of pGenerateMesh, so the same triangle can
            // be drawn, collide, or both.
            if (pGenerateCollider)
            {
                colVertices.Add(vertex1);
                colVertices.Add(vertex2);
                colVertices.Add(vertex3);
                int length = colVertices.Count;

                colTriangles.Add(length - 3);
                colTriangles.Add(length - 2);
                colTriangles.Add(length - 1);
            }
        }

        /// <summary>
        /// Quad overload without UVs; unlike the triangle overload, it always adds render vertices,
        /// and pGenerateCollider adds the same four to the collider lists.
        /// </summary>
        public void AddFace(
            Vector3 vertex1, Vector3 vertex2, Vector3 vertex3, Vector3 vertex4,
            bool pGenerateCollider, bool pTransparent)
        {
            if (pTransparent)
            {
                verticesTransparent.Add(vertex1);
                verticesTransparent.Add(vertex2);
                verticesTransparent.Add(vertex3);
                verticesTransparent.Add(vertex4);
                int length = verticesTransparent.Count;

                // The quad splits into two triangles sharing the first and third vertex: with 8
                // vertices before, the indices are 8, 9, 10 and 8, 10, 11.
                trianglesTransparent.Add(length - 4);
                trianglesTransparent.Add(length - 3);
                trianglesTransparent.Add(length - 2);
                trianglesTransparent.Add(length - 4);
                trianglesTransparent.Add(length - 2);
                trianglesTransparent.Add(length - 1);
            }
            else
            {
                vertices.Add(vertex1);
                vertices.Add(vertex2);
                vertices.Add(vertex3);
                vertices.Add(vertex4);
                int length = vertices.Count;

                triangles.Add(length - 4);
                triangles.Add(length - 3);
                triangles.Add(length - 2);
                triangles.Add(length - 4);
                triangles.Add(length - 2);
                triangles.Add(length - 1);
            }

            // Collider indices come from colVertices.Count, independent of the render lists, since
            // the collider mesh has its own vertex list.
            if (pGenerateCollider)
            {
                colVertices.Add(vertex1);
                colVertices.Add(vertex2);
                colVertices.Add(vertex3);
                colVertices.Add(vertex4);
                int length = colVertices.Count;

                colTriangles.Add(length - 4);
                colTriangles.Add(length - 3);
                colTriangles.Add(length - 2);
                colTriangles.Add(length - 4);
                colTriangles.Add(length - 2);
                colTriangles.Add(length - 1);
            }
        }

        /// <summary>
        /// Complete quad overload: vertices, triangles, four UVs and four copies of one light value
        /// go to the same set, so no AddUVs call follows it.
        /// </summary>
        public void AddFace(
            Vector3 vertex1, Vector3 vertex2, Vector3 vertex3, Vector3 vertex4,
            bool pGenerateCollider, bool pTransparent,
            Vector2 pUV1, Vector2 pUV2, Vector2 pUV3, Vector2 pUV4, float pLight)
        {
            // Vector2 is a value type, so changing the copy's x leaves lightVector unchanged.
            Vector2 lightColor = lightVector;
            lightColor.x = pLight;

            if (pTransparent)
            {
                verticesTransparent.Add(vertex1);
                verticesTransparent.Add(vertex2);
                verticesTransparent.Add(vertex3);
                verticesTransparent.Add(vertex4);
                int length = verticesTransparent.Count;

                trianglesTransparent.Add(length - 4);
                trianglesTransparent.Add(length - 3);
                trianglesTransparent.Add(length - 2);
                trianglesTransparent.Add(length - 4);
                trianglesTransparent.Add(length - 2);
                trianglesTransparent.Add(length - 1);

                // One light entry per vertex: the whole quad shares the same brightness.
                uvLightTransparent.Add(lightColor);
                uvLightTransparent.Add(lightColor);
                uvLightTransparent.Add(lightColor);
                uvLightTransparent.Add(lightColor);

                uvTransparent.Add(pUV1);
                uvTransparent.Add(pUV2);
                uvTransparent.Add(pUV3);
                uvTransparent.Add(pUV4);
            }
            else
            {
                vertices.Add(vertex1);
                vertices.Add(vertex2);
                vertices.Add(vertex3);
                vertices.Add(vertex4);
                int length = vertices.Count;

                triangles.Add(length - 4);
                triangles.Add(length - 3);
                triangles.Add(length - 2);
                triangles.Add(length - 4);
                triangles.Add(length - 2);
                triangles.Add(length - 1);

                uvLight.Add(lightColor);
                uvLight.Add(lightColor);
                uvLight.Add(lightColor);
                uvLight.Add(lightColor);

                uv.Add(pUV1);
                uv.Add(pUV2);
                uv.Add(pUV3);
                uv.Add(pUV4);
            }

            if (pGenerateCollider)
            {
                colVertices.Add(vertex1);
                colVertices.Add(vertex2);
                colVertices.Add(vertex3);
                colVertices.Add(vertex4);
                int length = colVertices.Count;

                colTriangles.Add(length - 4);
                colTriangles.Add(length - 3);
                colTriangles.Add(length - 2);
                colTriangles.Add(length - 4);
                colTriangles.Add(length - 2);
                colTriangles.Add(length - 1);
            }
        }

        /// <summary>
        /// Collider-only quad, split the same way as render quads.
        /// </summary>
        public void AddColliderFace(Vector3 vertex1, Vector3 vertex2, Vector3 vertex3, Vector3 vertex4)
        {
            colVertices.Add(vertex1);
            colVertices.Add(vertex2);
            colVertices.Add(vertex3);
            colVertices.Add(vertex4);
            int length = colVertices.Count;

            colTriangles.Add(length - 4);
            colTriangles.Add(length - 3);
            colTriangles.Add(length - 2);
            colTriangles.Add(length - 4);
            colTriangles.Add(length - 2);
            colTriangles.Add(length - 1);
        }

        public void AddColliderFace(Vector3 vertex1, Vector3 vertex2, Vector3 vertex3)
        {
            colVertices.Add(vertex1);
            colVertices.Add(vertex2);
            colVertices.Add(vertex3);
            int length = colVertices.Count;

            colTriangles.Add(length - 3);
            colTriangles.Add(length - 2);
            colTriangles.Add(length - 1);
        }

        /// <summary>
        /// Three-UV companion to the triangle AddFace; the Vector3 UVs are converted to Vector2
        /// when added, dropping z.
        /// </summary>
        public void AddUVs(Vector3 pUV1, Vector3 pUV2, Vector3 pUV3, bool pTransparent, float pLight)
        {
            Vector2 lightColor = lightVector;
            lightColor.x = pLight;

            if (pTransparent)
            {
                uvLightTransparent.Add(lightColor);
                uvLightTransparent.Add(lightColor);
                uvLightTransparent.Add(lightColor);

                uvTransparent.Add(pUV1);
                uvTransparent.Add(pUV2);
                uvTransparent.Add(pUV3);
            }
            else
            {
                uvLight.Add(lightColor);
                uvLight.Add(lightColor);
                uvLight.Add(lightColor);

                uv.Add(pUV1);
                uv.Add(pUV2);
                uv.Add(pUV3);
            }
        }

        /// <summary>
        /// Four-UV companion to the quad AddFace without UVs, adding one light entry per UV.
        /// </summary>
        public void AddUVs(Vector2 pUV1, Vector2 pUV2, Vector2 pUV3, Vector2 pUV4, bool pTransparent, float pLight)
        {
            Vector2 lightColor = lightVector;
            lightColor.x = pLight;

            if (pTransparent)
            {
                uvLightTransparent.Add(lightColor);
                uvLightTransparent.Add(lightColor);
                uvLightTransparent.Add(lightColor);
                uvLightTransparent.Add(lightColor);

                uvTransparent.Add(pUV1);
                uvTransparent.Add(pUV2);
                uvTransparent.Add(pUV3);
                uvTransparent.Add(pUV4);
            }
            else
            {
                uvLight.Add(lightColor);
                uvLight.Add(lightColor);
                uvLight.Add(lightColor);
                uvLight.Add(lightColor);

                uv.Add(pUV1);
                uv.Add(pUV2);
                uv.Add(pUV3);
                uv.Add(pUV4);
            }
        }

        /// <summary>
        /// Adds a whole UV array shifted by pUVOffset, with one light entry per UV; a zero offset
        /// takes the AddRange path with the same result.
        /// </summary>
        public void AddUVs(Vector2[] pUVs, Vector2 pUVOffset, bool pTransparent, float pLight)
        {
            if (pUVOffset.x == 0 && pUVOffset.y == 0)
            {
                AddUVs(pUVs, pTransparent, pLight);
                return;
            }

            // The number of light entries comes from the array length, so an empty array adds
            // nothing to any list.
            AddLightUVs(pLight, pUVs.Length, pTransparent);

            if (pTransparent)
            {
                for (int i = 0, length = pUVs.Length; i < length; ++i)
                {
                    // Example: UV (0.25, 0.5) with offset (0.125, 0) is stored as (0.375, 0.5).
                    uvTransparent.Add(pUVs[i] + pUVOffset);
                }
            }
            else
            {
                for (int i = 0, length = pUVs.Length; i < length; ++i)
                {
                    uv.Add(pUVs[i] + pUVOffset);
                }
            }
        }

        public void AddUVs(Vector2[] pUVs, bool pTransparent, float pLight)
        {
            // One light entry per UV keeps uvLight aligned with uv.
            AddLightUVs(pLight, pUVs.Length, pTransparent);

            if (pTransparent)
            {
                // AddRange appends the array in order, as copies of the Vector2 values.
                uvTransparent.AddRange(pUVs);
            }
            else
            {
                uv.AddRange(pUVs);
            }
        }

        /// <summary>
        /// Appends pCount copies of the light template, with x set to pValue, to the chosen light
        /// list; a count of 0 adds nothing.
        /// </summary>
        private void AddLightUVs(float pValue, int pCount, bool pTransparent)
        {
            Vector2 lightColor = lightVector;
            lightColor.x = pValue;

            if (pTransparent)
            {
                for (int i = 0; i < pCount; ++i)
                {
                    uvLightTransparent.Add(lightColor);
                }
            }
            else
            {
                for (int i = 0; i < pCount; ++i)
                {
                    uvLight.Add(lightColor);
                }
            }
        }

        /// <summary>
        /// List.Clear keeps each list's capacity, so reuse avoids reallocating; nearLights is
        /// emptied too, but currentChunk is left as it is.
        /// </summary>
        public void Clear()
        {
            colTriangles.Clear();
            colVertices.Clear();

            vertices.Clear();
            triangles.Clear();
            uv.Clear();
            uvLight.Clear();

            verticesTransparent.Clear();
            trianglesTransparent.Clear();
            uvTransparent.Clear();
            uvLightTransparent.Clear();

            nearLights.Clear();
        }
    }
}

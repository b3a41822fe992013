/*
 * Builds a closed six-faced mesh of a camera's view frustum in the camera's local space. The eight
 * corners are the viewport corners at the near and far clip distances, converted to world space
 * and then back to local space. m_VertOrder copies them into 24 vertices, four per face, so each
 * face gets its own flat normal. m_Indices splits each face's quad into two triangles.
 */
using UnityEngine;

public static class CameraExtention
{
    /// <summary>
    /// Each group of four lists one face's corners: near, far, left, right, top, bottom.
    /// </summary>
    static int[] m_VertOrder =
    {
        0, 1, 2, 3, 6, 5, 4, 7,
        0, 4, 5, 1, 3, 2, 6, 7,
        1, 5, 6, 2, 0, 3, 7, 4
    };

    static int[] m_Indices =
    {
        0, 1, 2, 3, 0, 2,
        4, 5, 6, 7, 4, 6,
        8, 9, 10, 11, 8, 10,
        12, 13, 14, 15, 12, 14,
        16, 17, 18, 19, 16, 18,
        20, 21, 22, 23, 20, 22
    };

    public static Mesh GenerateFrustumMesh(this Camera cam)
    {
        Mesh mesh = new Mesh();
        Vector3[] cornerArray = new Vector3[8];

        Vector3[] vertArray = new Vector3[24];
        Vector3[] normalArray = new Vector3[24];

        cornerArray[0] = new Vector3(0.0f, 0.0f, 0.0f);
        cornerArray[1] = new Vector3(0.0f, 1.0f, 0.0f);
        cornerArray[2] = new Vector3(1.0f, 1.0f, 0.0f);
        cornerArray[3] = new Vector3(1.0f, 0.0f, 0.0f);

        cornerArray[4] = new Vector3(0.0f, 0.0f, 0.0f);
        cornerArray[5] = new Vector3(0.0f, 1.0f, 0.0f);
        cornerArray[6] = new Vector3(1.0f, 1.0f, 0.0f);
        cornerArray[7] = new Vector3(1.0f, 0.0f, 0.0f);

        cornerArray[0].z = cornerArray[1].z = cornerArray[2].z = cornerArray[3].z = cam.nearClipPlane;
        cornerArray[4].z = cornerArray[5].z = cornerArray[6].z = cornerArray[7].z = cam.farClipPlane;

        for (int i = 0; i < 8; i++)
        {
            cornerArray[i] = cam.transform.InverseTransformPoint(cam.ViewportToWorldPoint(cornerArray[i]));
        }

        for (int i = 0; i < 24; ++i)
        {
            vertArray[i] = cornerArray[m_VertOrder[i]];
        }

        for (int i = 0; i < 6; ++i)
        {
            // The normal is the cross product of two edges at each face's second vertex; it is not
            // normalised, so its length scales with the face's size.
            Vector3 normal = Vector3.Cross(vertArray[i * 4 + 2] - vertArray[i * 4 + 1],
                vertArray[i * 4 + 0] - vertArray[i * 4 + 1]);

            normalArray[i * 4 + 0] = normalArray[i * 4 + 1] = normalArray[i * 4 + 2] = normalArray[i * 4 + 3] = normal;
        }

        mesh.vertices = vertArray;
        mesh.normals = normalArray;
        mesh.triangles = m_Indices;

        return mesh;
    }
}

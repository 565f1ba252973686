/*
 * On Awake, builds a child object named Zhuan with a procedural mesh of three textured quads and
 * assigns it to the inherited Zhuan field. Its material uses the MyShader/Zhuan shader and
 * whatever texture TextureController.UserTexture has selected at that moment.
 */
using UnityEngine;

public class CGMode : ConventionMode  
{
    #region 保存转角顶点和索引
    /// <summary>
    /// Four vertices per quad: 0-3 cover the upper half, 4-7 the lower-left quarter and 8-11 the
    /// lower-right quarter, so together they fill the square from -0.5 to 0.5.
    /// </summary>
    Vector3[] m_vertices = new Vector3[]{
		new Vector3(-0.5f,0.5f,0f),
		new Vector3(0.5f,0.5f,0.0f),
		new Vector3(0.5f,0.0f,0.0f),
		new Vector3(-0.5f,0f,0f),
		new Vector3(-0.5f,0f,0f),
		new Vector3(0f,0f,0.0f),
		new Vector3(0f,-0.5f,0f),
		new Vector3(-0.5f,-0.5f,0f),
		new Vector3(0f,0f,0f),
		new Vector3(0.5f,0f,0.0f),
		new Vector3(0.5f,-0.5f,0f),
		new Vector3(0f,-0.5f,0f)
	};
    /// <summary>
    /// UVs match vertices by index: the top quad shows the whole texture, the lower-left quad its
    /// right half (u 0.5 to 1) and the lower-right quad its left half; each Vector3 converts to
    /// Vector2 by dropping z.
    /// </summary>
    Vector2[] m_uv = new Vector2[]{
		new Vector3(0f,1f),
		new Vector3(1f,1f),
		new Vector3(1f,0f),
		new Vector3(0f,0f),
		new Vector3(0.5f,1f),
		new Vector3(1f,1f),
		new Vector3(1f,0f),
		new Vector3(0.5f,0f ),
		new Vector3(0f,1f),
		new Vector3(0.5f,1f),
		new Vector3(0.5f,0f),
		new Vector3(0f,0.0f)
	};
    /// <summary>
    /// Each quad splits along the diagonal from its first to its third vertex, and every index must
    /// stay below the 12 vertices.
    /// </summary>
    int[] m_triangles = new int[]{
		0,1,2,0,2,3,
		4,5,6,4,6,7,
		8,9,10,8,10,11
	};
    #endregion

    void Awake()
    {
        Zhuan = new GameObject("Zhuan");
        Zhuan.transform.SetParent(transform, false);
        Zhuan.transform.localScale = Vector3.one;
        Zhuan.AddComponent<MeshFilter>();
        Zhuan.AddComponent<MeshRenderer>();
        Mesh mesh = new Mesh();
        mesh.Clear();
        // Vertices are assigned before triangles because Unity checks triangle indices against the
        // current vertex array, and the UV count must equal the vertex count.
        mesh.vertices = m_vertices;
        mesh.uv = m_uv;
        mesh.triangles = m_triangles;
        Zhuan.GetComponent<MeshFilter>().mesh = mesh;
        Material mat = new Material(Shader.Find("MyShader/Zhuan"));
        mat.mainTexture = TextureController.UserTexture.SelectTexture;
        Zhuan.GetComponent<MeshRenderer>().material = mat;
    }
}

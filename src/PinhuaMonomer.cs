/*
 * Controls one inlay piece drawn with several materials. Awake gives each material a shader chosen
 * by name, falling back to Unlit/Color or Unlit/Texture. Setting Diameter scales x and y and
 * retiles every textured material so texture pixels keep a fixed size relative to the mesh.
 * ChangeTexture and GetTextures swap or list the Unlit/Texture materials by slot index.
 */
using UnityEngine;

/// <summary>
/// 拼花单体预设体脚本
/// </summary>
public class PinhuaMonomer : MonoBehaviour
{
    private float _diameter = 1;
    public float Diameter
    {
        get
        {
            return _diameter;
        }
        // Tiling is diameter * mesh bounds size * 1000 / texture pixels; for example, diameter 1,
        // a 0.5-wide mesh and a 250-pixel texture give 2. Only Unlit/Texture materials that have a
        // texture are retiled.
        set
        {
            _diameter = value;
            gameObject.transform.localScale = new Vector3(_diameter, _diameter, Thickness);
            Mesh mesh = GetComponent<MeshFilter>().mesh;
            for (int i = 0; i < GetComponent<MeshRenderer>().materials.Length; i++)
            {
                if (GetComponent<MeshRenderer>().materials[i].shader.name == "Unlit/Texture")
                    if (GetComponent<MeshRenderer>().materials[i].mainTexture != null)
                        GetComponent<MeshRenderer>().materials[i].mainTextureScale = new Vector2(value * mesh.bounds.size.x * 1000 / GetComponent<MeshRenderer>().materials[i].mainTexture.width, value * mesh.bounds.size.y * 1000 / GetComponent<MeshRenderer>().materials[i].mainTexture.height);
            }
                
        }
    }

    /// <summary>
    /// Z scale applied by Start and by the Diameter setter.
    /// </summary>
    float Thickness = 0.01f;

    /// <summary>
    /// A material with an empty shader name becomes Unlit/Color if its name contains "line" or
    /// "color" in any case, and Unlit/Texture otherwise. This choice decides which materials
    /// Diameter and GetTextures treat as textured.
    /// </summary>
    void Awake()
    {
        Material[] materials = transform.GetComponent<MeshRenderer>().materials;
        for (int i = 0; i < materials.Length; i++)
        {
            if (string.IsNullOrEmpty(materials[i].shader.name))
            {
                if (materials[i].name.ToLower().Contains("line") || materials[i].name.ToLower().Contains("color"))
                {
                    materials[i].shader = Shader.Find("Unlit/Color");
                }
                else
                {
                    materials[i].shader = Shader.Find("Unlit/Texture");
                }
            }
            else
            {
                materials[i].shader = Shader.Find(materials[i].shader.name);
            }
        }
    }

    void Start()
    {
        // Applies the stored diameter without going through the setter, so no retiling happens
        // here.
        gameObject.transform.localScale = new Vector3(_diameter, _diameter, Thickness);
    }

    /// <summary>
    /// 改变拼花上的图片材质材质
    /// </summary>
    /// <param name="index"></param>
    /// <param name="Tex"></param>
    public void ChangeTexture(int index, Texture2D Tex)
    {
        // index must be a valid material slot and Tex must be non-null, because the new texture's
        // size feeds the same tiling formula as the Diameter setter, using the current Diameter.
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        GetComponent<MeshRenderer>().materials[index].mainTexture = Tex;
         GetComponent<MeshRenderer>().materials[index].mainTextureScale = new Vector2(Diameter * mesh.bounds.size.x * 1000 / GetComponent<MeshRenderer>().materials[index].mainTexture.width, Diameter * mesh.bounds.size.y * 1000 / GetComponent<MeshRenderer>().materials[index].mainTexture.height);
    }

    /// <summary>
    /// 获得拼花上的所有图片材质
    /// </summary>
    /// <returns></returns>
    public System.Collections.Generic.List<Texture2D> GetTextures(out System.Collections.Generic.List<int> indexs)
    {
        // Each index in indexs sits at the same position as its texture, so the pairs can be
        // passed back to ChangeTexture; a texture that is not a Texture2D adds null.
        System.Collections.Generic.List<Texture2D> Textures = new System.Collections.Generic.List<Texture2D>();
        indexs = new System.Collections.Generic.List<int> ();
        for (int i = 0; i < transform.GetComponent<MeshRenderer>().materials.Length; i++)
        {
            if (transform.GetComponent<MeshRenderer>().materials[i].shader.name == "Unlit/Texture")
            {
                Textures.Add(transform.GetComponent<MeshRenderer>().materials[i].mainTexture as Texture2D);
                indexs.Add(i);
            }
        }
        return Textures;
    }
}

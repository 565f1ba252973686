/*
 * Prepares the materials of the child named Zhuan on Awake and pushes a product size to
 * IrregularController.UserIrregular. When IsGetProductSize is set, that size comes from the first
 * texture. Awake and SetTexture both write Width and Height there and then call
 * UpdateRenderTexture. SetZhuanFengColor and GetTextures find materials by the shader names Awake
 * assigned, so they rely on Awake having run. Every call looks up the Zhuan child again, so that
 * child must exist.
 */
using System.Collections.Generic;
using UnityEngine;

//异形模式底纹设置
public class IrregularMode : MonoBehaviour {
    public int width;
    public int height;
    public Vector2 Scale = new Vector2(1, 1);//缩放
    public bool IsGetProductSize;
    private void Awake() {
        Material[] mats = transform.Find("Zhuan").GetComponent<MeshRenderer>().materials;
        for(int i = 0;i < mats.Length;i++) {
            if(string.IsNullOrEmpty(mats[i].shader.name)) {
                if(mats[i].name.ToLower().Contains("zf")) {
                    mats[i].shader = Shader.Find("Unlit/Color");
                }
                else {
                    mats[i].shader = Shader.Find("Unlit/Texture");
                }
            }
            else {
                mats[i].shader = Shader.Find(mats[i].shader.name);
            }
        }
        // The size is the texture size times Scale, divided by GlobalClass.IrregularScale() and
        // floored; for example, a 1000 px wide texture with Scale.x 1 and a scale of 2 gives a
        // width of 500. Without the flag, the inspector width and height are pushed unchanged.
        if(IsGetProductSize) {
            width = Mathf.FloorToInt(transform.Find("Zhuan").GetComponent<MeshRenderer>().materials[0].mainTexture.width * Scale.x * 1.0f / GlobalClass.IrregularScale());
            height = Mathf.FloorToInt(transform.Find("Zhuan").GetComponent<MeshRenderer>().materials[0].mainTexture.height * Scale.y * 1.0f / GlobalClass.IrregularScale());
            IrregularController.UserIrregular.SizeScaleValue = GlobalClass.IrregularScale();
        }
        IrregularController.UserIrregular.Width = width;
        IrregularController.UserIrregular.Height = height;
        IrregularController.UserIrregular.UpdateRenderTexture();
    }
    /// <summary>
    /// 设置底纹
    /// </summary>
    /// <param name="tex"></param>
    /// <param name="index">贴图序号</param>
    public void SetTexture(Texture tex, int index) {
        transform.Find("Zhuan").GetComponent<MeshRenderer>().materials[index].mainTexture = tex;
        // Only the texture at index 0 drives the product size, matching Awake, which measures
        // materials[0].
        if(IsGetProductSize && index == 0) {
            width = Mathf.FloorToInt(tex.width * Scale.x * 1.0f / GlobalClass.IrregularScale());
            height = Mathf.FloorToInt(tex.height * Scale.y * 1.0f / GlobalClass.IrregularScale());
            IrregularController.UserIrregular.Width = width;
            IrregularController.UserIrregular.Height = height;
            IrregularController.UserIrregular.SizeScaleValue = GlobalClass.IrregularScale();
            IrregularController.UserIrregular.UpdateRenderTexture();
        }
    }
    /// <summary>
    /// 设置转曲颜色
    /// </summary>
    /// <param name="clr"></param>
    public void SetZhuanFengColor(Color clr) {
        for(int i = 0;i < transform.Find("Zhuan").GetComponent<MeshRenderer>().materials.Length;i++) {
            if(transform.Find("Zhuan").GetComponent<MeshRenderer>().materials[i].shader.name == "Unlit/Color") {
                transform.Find("Zhuan").GetComponent<MeshRenderer>().materials[i].color = clr;
                // Only the first material with the color shader is recolored; the loop stops
                // there.
                break;
            }
        }
    }
    /// <summary>
    /// 获取用户客户底纹作为底纹展示
    /// </summary>
    /// <returns></returns>
    public List<Texture2D> GetTextures(out List<int> indexs) {
        List<Texture2D> Textures=new List<Texture2D>();
        indexs = new List<int>();
        for(int i = 0;i < transform.Find("Zhuan").GetComponent<MeshRenderer>().materials.Length;i++) {
            if(transform.Find("Zhuan").GetComponent<MeshRenderer>().materials[i].shader.name == "Unlit/Texture") {
                // The cast yields null for a texture that is not a Texture2D. indexs keeps the
                // material slot of each entry, so a caller can pass it back to SetTexture.
                Textures.Add(transform.Find("Zhuan").GetComponent<MeshRenderer>().materials[i].mainTexture as Texture2D);
                indexs.Add(i);
            }
        }
        return Textures;
    }
}

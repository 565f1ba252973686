/*
 * Prepares the materials of the Zhuan object's renderer on Awake, then lets callers push a texture
 * or a color into them. Both setters pick their target materials by the shader names Awake
 * assigned, so Awake must have run first. With DynamicZF on, materials with an empty shader name
 * get the custom shader with _OpenZF set to 1. In that mode texture updates also go through
 * ZFController, and color updates are skipped.
 */
using UnityEngine;

//常规模式底纹设置
public class ConventionMode : MonoBehaviour {
    public float WidthScale;//产品宽度拉伸比例
    public float HeightScale;//产品高度拉伸比例
    public GameObject Zhuan;//转曲
    public bool NoZhuanFeng;//是否无转曲
    public bool DynamicZF;//是否是动态材质
    private void Awake() {
        // Reading materials gives this renderer its own material instances, so the shader changes
        // do not touch the shared material assets.
        Material[] mats = Zhuan.GetComponent<MeshRenderer>().materials;
        for(int i = 0;i < mats.Length;i++) {
            if(string.IsNullOrEmpty(mats[i].shader.name)) {
                if(DynamicZF) {
                    mats[i].shader = Shader.Find("MyShader/Zhuan");
                    mats[i].SetFloat("_OpenZF", 1);
                }
                else {
                    if(mats[i].name.ToLower().Contains("zf")) {
                        mats[i].shader = Shader.Find("Unlit/Color");
                    }
                    else {
                        mats[i].shader = Shader.Find("Unlit/Texture");
                    }
                }
            }
            else {
                mats[i].shader = Shader.Find(mats[i].shader.name);
            }
        }
    }
    /// <summary>
    /// 设置转曲贴图
    /// </summary>
    /// <param name="Tex"></param>
    public void SetTexture(Texture Tex) {
        for(int i = 0;i < Zhuan.GetComponent<MeshRenderer>().materials.Length;i++) {
            if(DynamicZF) {
                if(Zhuan.GetComponent<MeshRenderer>().materials[i].shader.name == "MyShader/Zhuan") {
                    Zhuan.GetComponent<MeshRenderer>().materials[i].mainTexture = Tex;
                    // The vector packs 1, 1 with the texture's pixel size; for a 512x256 texture
                    // it is (1, 1, 512, 256).
                    Zhuan.GetComponent<MeshRenderer>().materials[i].SetVector("_ZhuanFeng", new Vector4(1, 1, Tex.width, Tex.height));
                    ZFController.Init.SetZhuanFeng(Zhuan, true);//压转 要调用这个费解的代码 
                }
            }
            else {
                if(Zhuan.GetComponent<MeshRenderer>().materials[i].shader.name == "Unlit/Texture") {
                    Zhuan.GetComponent<MeshRenderer>().materials[i].mainTexture = Tex;
                }
            }
        }
    }
    /// <summary>
    /// 设置转曲颜色
    /// </summary>
    /// <param name="clr"></param>
    public void SetZhuanfengcolor(Color clr) {
        // Either flag ends the call before any material is touched.
        if(NoZhuanFeng) {//无转曲
            return;
        }
        if(DynamicZF) {//动态
            return;
        }        
       for(int i = 0;i < Zhuan.GetComponent<MeshRenderer>().materials.Length;i++) {
            if(Zhuan.GetComponent<MeshRenderer>().materials[i].shader.name == "Unlit/Color") {
                Zhuan.GetComponent<MeshRenderer>().materials[i].color = clr;
            }
        }
    }
}

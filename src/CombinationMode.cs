/*
 * On Awake, each material on this object's MeshRenderer is given a shader looked up by name, so
 * code that finds materials by shader name sees a matching shader.
 */
using UnityEngine;

//组合模式底纹设置
public class CombinationMode : MonoBehaviour {
    public int Width = 800;//宽度单位 页面
    public int Height = 800;//高度单位 页面
    private void Awake() {
        var mats = transform.GetComponent<MeshRenderer>().materials;
        for(int i = 0;i < mats.Length;i++) {
            if(string.IsNullOrEmpty(mats[i].shader.name)) {
                // When the shader name is empty, materials with "zf" in their name, in any case,
                // get the flat color shader and all others get the texture shader.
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
    }
}

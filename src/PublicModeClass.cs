using UnityEngine;

/// <summary>
/// 房间里各铺贴模式的摄像机：每台摄像机把它下面的模版渲染成纹理。
/// Each is a Transform carrying a Camera; the templates are put under it.
/// </summary>
public class PublicModeClass : MonoBehaviour
{
    public static PublicModeClass UserMode;

    //常规铺贴
    public Transform ConventionCamera;
    //不规则铺贴
    public Transform IrregularCamera;
    //组合铺贴（花片）
    public Transform CombinationCamera;
    //组合铺贴（转角）
    public Transform ZhuanjiaoCamera;
    //组合铺贴（波打线）
    public Transform BodaxianCamera;
    //拼花
    public Transform PinhuaCamera;

    void Awake()
    {
        UserMode = this;
    }
}

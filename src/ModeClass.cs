using System.Collections.Generic;
using UnityEngine;

namespace ModeStaticClass
{
    /// <summary>
    /// 打开的房间：挂在房间模型上，和房间的墙面、地面（以及创建的产品）同在一个父物体下。
    /// The room's state is reached through the static members, so the other scripts of the room
    /// need no reference to this object.
    /// </summary>
    public class ModeClass : MonoBehaviour
    {
        //是否为全景（720°）房间
        public bool Panoramic;
        //是否显示款式
        public bool PSB;
        //展厅名称（定位）标识，没有时为空
        public GameObject Location;

        private static ModeClass Mode;

        /// <summary>
        /// 可以铺砖缝的面：面的名字 → 它的砖缝
        /// </summary>
        public static Dictionary<string, ZhuanFeng> HaveZhuanFeng = new Dictionary<string, ZhuanFeng>();

        /// <summary>
        /// 房间模型的 transform，它的父物体下是房间的所有面和创建的产品
        /// </summary>
        public static new Transform transform
        {
            get { return ((Component)Mode).transform; }
        }

        public static GameObject LocationObject
        {
            get { return Mode.Location; }
        }

        public static bool IsPanoramic
        {
            get { return Mode.Panoramic; }
        }

        public static bool IsPSB
        {
            get { return Mode.PSB; }
        }

        /// <summary>
        /// 主摄像机的环绕控制
        /// </summary>
        public static CameraOrbit CameraOrbitController
        {
            get { return Camera.main.GetComponent<CameraOrbit>(); }
        }

        void Awake()
        {
            Mode = this;
            // The surfaces whose material takes the grout shader are the ones that can have grout;
            // ZFController gives each its grout at Start.
            HaveZhuanFeng = new Dictionary<string, ZhuanFeng>();
            Transform parent = ((Component)this).transform.parent;
            if (parent == null)
            {
                return;
            }
            for (int i = 0; i < parent.childCount; i++)
            {
                GameObject go = parent.GetChild(i).gameObject;
                if (go.layer == LayerMask.NameToLayer("House") && go.GetComponent<MeshRenderer>().material.shader.name == "MyShader/Zhuan")
                {
                    HaveZhuanFeng[go.name] = new ZhuanFeng(0, 0, 0, 0, 0);
                }
            }
        }

        /// <summary>
        /// 按名字取房间里的面
        /// </summary>
        public static GameObject GetGameObject(string name)
        {
            Transform parent = transform.parent;
            for (int i = 0; i < parent.childCount; i++)
            {
                if (parent.GetChild(i).name == name)
                {
                    return parent.GetChild(i).gameObject;
                }
            }
            return null;
        }
    }
}

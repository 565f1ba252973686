/*
 * Saves the current decorating plan to its own folder and rebuilds a scene from such a folder.
 * SavePlan hides the UI and grabs a screenshot, then CreatPlanXml writes paving.xml (through
 * CreatPavingString) and plan.xml, next to the JPG and PNG images their records name. LoadPlan
 * reads plan.xml through WWW in a coroutine. It branches on the version element (4.0 or 7.0) to
 * restore materials, pinhua instances and bodaxians, waiting for one file at a time. The static
 * IsLoadPlan and LoadPlanName fields let a load be requested before this component starts, and
 * UserPlan keeps the first instance that wakes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.IO;
using System;
using System.Data;

/// <summary>
/// 方案控制器
/// </summary>
public class PlanController : MonoBehaviour
{
    /// <summary>
    /// Static request flag read in Start. LoadPlan sets it back to false when it finishes, whether
    /// the plan loaded, was rejected for its version or was missing, so a later Start does not load
    /// the same plan again.
    /// </summary>
    public static bool IsLoadPlan = false;
    /// <summary>
    /// Folder name, relative to GlobalClass.GetUserPlan_Path(), of the plan that Start hands to
    /// RestorePlan; LoadPlan resets it to string.Empty at its end together with IsLoadPlan.
    /// </summary>
    public static string LoadPlanName;
    /// <summary>
    /// Shared instance set in Awake only while it is still null, so the first PlanController to
    /// wake keeps the slot and any later instance leaves it unchanged.
    /// </summary>
    public static PlanController UserPlan;
    private void Awake()
    {
        if (UserPlan == null)
        {
            UserPlan = this;
        }
    }
    /// <summary>
    /// UI root that SavePlan switches off before the screenshot and back on after it; SavePlan
    /// calls SetActive on it directly, so it has to be assigned in the inspector.
    /// </summary>
    public GameObject WindowsUI;
    private void Start()
    {
        // A load starts only when the flag is set and a name differs from string.Empty; the
        // coroutine started by RestorePlan clears both fields once it is done.
        if (IsLoadPlan && LoadPlanName != string.Empty)
        {
            RestorePlan(LoadPlanName);
        }
    }
    /// <summary>
    /// 创建方案xml文件
    /// </summary>
    /// <param name="Dirpath"></param>
    public void CreatPlanXml(string Dirpath)
    {
        // Dirpath must already exist, as SavePlan creates it before calling here; every
        // File.WriteAllBytes below writes straight into it and overwrites any file with the same
        // name. The whole document is built as one string and written only at the end, so a
        // failure in the pinhua loop leaves paving.xml and some image files on disk but no
        // plan.xml.
        string xmlpath = Dirpath + "/plan.xml";
        // paving.xml is written first and on its own, from the same scene state that plan.xml is
        // about to describe.
        CreatMaterialDetailed(Dirpath);
        // Template for the root: the scenenumber element carries the scene name and the psbparent
        // attribute and comes first, and the word content is a placeholder swapped for the record
        // body later. LoadPlan depends on this order, reading the scene element at child index 0
        // and the version element at index 1.
        string xmlinit = @"<?xml version=""1.0"" encoding=""UTF-8""?><note><scenenumber psbparent='" + PSBLoadProduct.ParentName + "'>" + GlobalClass.OpenSceneName + "</scenenumber>content</note>";
        string xmlcontent = string.Empty;
        // The version element must stay second under note; LoadPlan chooses its 7.0 branch from
        // this content value and rejects any value other than 4.0 or 7.0.
        xmlcontent += "\n<version content='7.0'/>";
        // Scene-wide reflection and shadow settings; the loader's reject case parses these three
        // attributes back with float.Parse and bool.Parse, which accepts the True and False text
        // that bool.ToString gives.
        xmlcontent += "\n<xml type='reject' floorReflection='" + RejectController.Init.FloorReflectionDepth.ToString() + "' wallReflection='" + RejectController.Init.WallReflectionDepth.ToString() + "' isEnableShadow='" + RejectController.Init.IsEnableShadow.ToString() + "' />";
        // Products are the siblings of ModeClass, so the room is taken as its parent and every
        // child of it is checked, including ModeClass itself.
        Transform Room = ModeStaticClass.ModeClass.transform.parent;
        for (int i = 0; i < Room.childCount; i++)
        {
            GameObject ProductObject = Room.GetChild(i).gameObject;
            // Only children on the House layer hold a tile material; pinhua pieces are written
            // from PinhuaController's list instead, not from this loop.
            if (ProductObject.layer == LayerMask.NameToLayer("House"))
            {
                // Renderer.material returns the renderer's own material instance, so the values
                // read below are the ones this product shows, not a shared material's.
                Material material = ProductObject.GetComponent<MeshRenderer>().material;
                Texture2D texture = material.mainTexture as Texture2D;
                // Tiling and offset are copied into plain vectors and later written with three
                // decimals, for example (1.000, 0.500), which the loader turns back into vectors
                // with GlobalClass.StringToVector2.
                Vector2 mtscale = new Vector2(material.mainTextureScale.x, material.mainTextureScale.y);
                Vector2 mtoffset = new Vector2(material.mainTextureOffset.x, material.mainTextureOffset.y);
                // Shader properties _Angle, _OpenZF and _ZhuanFeng are read as set on this
                // instance; the loader writes them back with SetFloat and SetVector on the same
                // names.
                float Angle = material.GetFloat("_Angle");
                float openzf = material.GetFloat("_OpenZF");
                Vector4 zhuanfeng = material.GetVector("_ZhuanFeng");
                string zf = string.Empty;
                // The zf attribute stays empty for surfaces with no entry in HaveZhuanFeng; only
                // entries kept there, keyed by the object's name, are written as text.
                if (ModeStaticClass.ModeClass.HaveZhuanFeng.ContainsKey(ProductObject.name))
                {
                    zf = ModeStaticClass.ModeClass.HaveZhuanFeng[ProductObject.name].ToString();
                }
                // A null mainTexture or a texture that cannot be encoded throws here; the catch
                // logs the message and this surface is left out of plan.xml, while the loop moves
                // on to the next child.
                try
                {
                    byte[] bytes = texture.EncodeToJPG();
                    // A record is written only when encoding gave bytes, so each zhuan record
                    // always has its JPG beside it, named after the product object, for example
                    // Floor01.jpg.
                    if (bytes.Length > 0)
                    {
                        File.WriteAllBytes(Dirpath + "/" + ProductObject.name + ".jpg", bytes);
                        // texturename is the file saved above and productname is the texture's own
                        // name, which the loader puts back on the loaded texture; the name matters
                        // because CreatPavingString and IsUseProduct read product data out of
                        // texture names.
                        xmlcontent += "\n<xml modename='" + ProductObject.name + "' type='zhuan' texturename='" + ProductObject.name + ".jpg' productname='" + texture.name + "' tiling='" + mtscale.ToString("0.000") + "' offset='" + mtoffset.ToString("0.000") + "' angle='" + Angle.ToString("0.000") + "' openzf='" + openzf.ToString() + "' zhuanfeng='" + zhuanfeng.ToString("0.000") + "' zf='" + zf + "'/>";
                    }
                }
                catch (Exception e) { Debug.Log(e.Message); }

            }
        }
        // Each PinhuaData in the controller's list becomes one pinhua record plus its image files;
        // the order of records follows the list order.
        for (int i = 0; i < PinhuaController.UserController.PinhuaList.Count; i++)
        {
            GameObject pinhua = PinhuaController.UserController.PinhuaList[i].PinhuaObject;
            // Pinhua object names have the form kind*id, for example ph01*17 gives kind ph01 and
            // id 17; a name with no '*' makes Split('*')[1] throw, and nothing here catches it.
            string pinhuaKind = pinhua.name.Split('*')[0];
            string pinhuaId = pinhua.name.Split('*')[1];//拼花模型ID
            // The kind chooses which component holds the textures: ph01 uses PinhuaChildPosition,
            // ph02 uses Pinhua2ChildPosition, and every other kind is saved as a single mesh with
            // one texture per material.
            switch (pinhuaKind)
            {
                case "ph01":
                    PinhuaChildPosition PC = pinhua.GetComponent<PinhuaChildPosition>();
                    string texturexml = string.Empty;

                    // A texture is saved only when IsUseTextrue accepts its name, that is when it
                    // contains neither Irregular nor Default; otherwise its attributes are left
                    // out and the loader keeps whatever the prefab already has for that slot.
                    if (IsUseTextrue(PC.Zhuanjiao.name))
                    {
                        File.WriteAllBytes(Dirpath + "/Zhuanjiao" + pinhuaId + ".jpg", PC.Zhuanjiao.EncodeToJPG());
                        texturexml += " zhuanjiao='Zhuanjiao" + pinhuaId + ".jpg' zjproductname='" + PC.Zhuanjiao.name + "'";
                    }
                    if (IsUseTextrue(PC.Bodaxian.name))
                    {
                        File.WriteAllBytes(Dirpath + "/Bodaxian" + pinhuaId + ".jpg", PC.Bodaxian.EncodeToJPG());
                        texturexml += " bodaxian='Bodaxian" + pinhuaId + ".jpg' bdxproductname='" + PC.Bodaxian.name + "'";
                    }
                    if (IsUseTextrue(PC.Huapian.name))
                    {
                        File.WriteAllBytes(Dirpath + "/Huapian" + pinhuaId + ".jpg", PC.Huapian.EncodeToJPG());
                        texturexml += " huapian='Huapian" + pinhuaId + ".jpg' hpproductname='" + PC.Huapian.name + "'";
                    }
                    // The PNG image named after the id is the pinhua's preview picture from
                    // PinhuaData; the loader reads it back through the image attribute, and
                    // without that attribute it falls back to a stock image by kind.
                    string pinhuaimgpath = Dirpath + "/" + pinhuaId + ".png";
                    PinhuaData data = PinhuaController.UserController.PinhuaList[i];
                    File.WriteAllBytes(pinhuaimgpath, data.Image.EncodeToPNG());
                    float PinhuaAngle = PC.Angle;
                    Vector2 PinhuaSize = new Vector2(PC.w, PC.h);
                    Vector3 Position = pinhua.transform.position;
                    // Rotation is stored as Euler angles, so the loader rebuilds it with
                    // Quaternion.Euler; position is world space, and the loader also sets
                    // transform.position, not localPosition.
                    Vector3 Rotation = new Vector3(pinhua.transform.rotation.eulerAngles.x, pinhua.transform.rotation.eulerAngles.y, pinhua.transform.rotation.eulerAngles.z);
                    // One ph01 record: the texture attributes gathered above go between zf and
                    // size, and size holds the component's w and h as a vector with three
                    // decimals.
                    xmlcontent += "\n<xml modename='" + (pinhua.name).ToString() + "' image='" + pinhuaId + ".png'   type='pinhua' dazhuancut='" + PC.IsDaZhuanCut.ToString() + "' zf='" + PC.ZF.ToString() + "'" + texturexml + " size='" + PinhuaSize.ToString("0.000") + "' position='" + Position.ToString("0.000") + "' rotation='" + Rotation.ToString("0.000") + "' angle='" + PinhuaAngle.ToString("0.000") + "' bodaxianwidth='" + PC.BodaxianWidth.ToString() + "'/>";
                    break;
                case "ph02":
                    // ph02 follows the ph01 steps but with a second border texture, Bodaxian2,
                    // saved as Bodaxian2<id>.jpg under the bodaxian2 and bdx2productname
                    // attributes.
                    Pinhua2ChildPosition P2C = pinhua.GetComponent<Pinhua2ChildPosition>();
                    string texturexml2 = string.Empty;
                    if (IsUseTextrue(P2C.Zhuanjiao.name))
                    {
                        File.WriteAllBytes(Dirpath + "/Zhuanjiao" + pinhuaId + ".jpg", P2C.Zhuanjiao.EncodeToJPG());
                        texturexml2 += " zhuanjiao='Zhuanjiao" + pinhuaId + ".jpg'  zjproductname='" + P2C.Zhuanjiao.name + "'";
                    }
                    if (IsUseTextrue(P2C.Bodaxian.name))
                    {
                        File.WriteAllBytes(Dirpath + "/Bodaxian" + pinhuaId + ".jpg", P2C.Bodaxian.EncodeToJPG());
                        texturexml2 += " bodaxian='Bodaxian" + pinhuaId + ".jpg'  bdxproductname='" + P2C.Bodaxian.name + "'";
                    }
                    // Same filter as the other slots: when Bodaxian2's name contains Irregular or
                    // Default, no file and no attribute are written for it.
                    if (IsUseTextrue(P2C.Bodaxian2.name))
                    {
                        File.WriteAllBytes(Dirpath + "/Bodaxian2" + pinhuaId + ".jpg", P2C.Bodaxian2.EncodeToJPG());
                        texturexml2 += " bodaxian2='Bodaxian2" + pinhuaId + ".jpg' bdx2productname='" + P2C.Bodaxian2.name + "'";
                    }
                    if (IsUseTextrue(P2C.Huapian.name))
                    {
                        File.WriteAllBytes(Dirpath + "/Huapian" + pinhuaId + ".jpg", P2C.Huapian.EncodeToJPG());
                        texturexml2 += " huapian='Huapian" + pinhuaId + ".jpg'  hpproductname='" + P2C.Huapian.name + "'";
                    }
                    string pinhuaimgpath2 = Dirpath + "/" + pinhuaId + ".png";
                    PinhuaData data2 = PinhuaController.UserController.PinhuaList[i];
                    File.WriteAllBytes(pinhuaimgpath2, data2.Image.EncodeToPNG());
                    float PinhuaAngle2 = P2C.Angle;
                    Vector2 PinhuaSize2 = new Vector2(P2C.w, P2C.h);
                    Vector3 Position2 = pinhua.transform.position;
                    Vector3 Rotation2 = new Vector3(pinhua.transform.rotation.eulerAngles.x, pinhua.transform.rotation.eulerAngles.y, pinhua.transform.rotation.eulerAngles.z);
                    // The ph02 record has the same layout as ph01 and differs only in the extra
                    // bodaxian2 attributes placed inside texturexml2.
                    xmlcontent += "\n<xml modename='" + (pinhua.name).ToString() + "'  image='" + pinhuaId + ".png'  type='pinhua' dazhuancut='" + P2C.IsDaZhuanCut.ToString() + "' zf='" + P2C.ZF.ToString() + "'" + texturexml2 + " size='" + PinhuaSize2.ToString("0.000") + "' position='" + Position2.ToString("0.000") + "' rotation='" + Rotation2.ToString("0.000") + "' angle='" + PinhuaAngle2.ToString("0.000") + "' bodaxianwidth='" + P2C.BodaxianWidth.ToString() + "'/>";
                    break;
                // Every other kind is treated as one mesh: each material whose texture is usable
                // is saved as <id>_<index>.jpg, and the record keeps one size value taken from
                // PinhuaMonomer.Diameter.
                default:
                    string texturexml3 = string.Empty;
                    for (int a = 0; a < pinhua.GetComponent<MeshRenderer>().materials.Length; a++)
                    {
                        // Only materials using the Unlit/Texture shader whose texture name passes
                        // IsUseTextrue are saved; the material index a is kept in the file and
                        // attribute names so the loader can match each texture back to the same
                        // material slot.
                        if (pinhua.GetComponent<MeshRenderer>().materials[a].shader.name == "Unlit/Texture" && IsUseTextrue(pinhua.GetComponent<MeshRenderer>().materials[a].mainTexture.name))
                        {
                            // The texture is first passed through
                            // GlobalClass.ApplyTextureByTexture and the result is JPG-encoded;
                            // with id 17 and material 2 the file is 17_2.jpg.
                            File.WriteAllBytes(Dirpath + "/" + pinhuaId + "_" + a.ToString() + ".jpg", GlobalClass.ApplyTextureByTexture(pinhua.GetComponent<MeshRenderer>().materials[a].mainTexture as Texture2D).EncodeToJPG());
                            // The attribute names carry the index: texture-2 holds the file and
                            // productname2 the texture name, which are the keys the loader builds
                            // as "texture-" + i and "productname" + i.
                            texturexml3 += " texture-" + a.ToString() + "='" + pinhuaId + "_" + a.ToString() + ".jpg' productname" + a.ToString() + "='" + pinhua.GetComponent<MeshRenderer>().materials[a].mainTexture.name + "'";
                        }
                    }
                    // The preview PNG is written for this kind too, under the same <id>.png name
                    // used by the other kinds.
                    File.WriteAllBytes(Dirpath + "/" + pinhuaId + ".png", PinhuaController.UserController.PinhuaList[i].Image.EncodeToPNG());
                    // This kind stores a single float size, the Diameter, where ph01 and ph02
                    // store a w-and-h vector; the loader parses it with float.Parse.
                    float PinhuaSize3 = pinhua.GetComponent<PinhuaMonomer>().Diameter;
                    Vector3 Position3 = pinhua.transform.position;
                    Vector3 Rotation3 = new Vector3(pinhua.transform.rotation.eulerAngles.x, pinhua.transform.rotation.eulerAngles.y, pinhua.transform.rotation.eulerAngles.z);
                    // The record for this kind has no dazhuancut, zf, angle or bodaxianwidth
                    // attributes, and the loader's fallback branch reads none of them.
                    xmlcontent += "\n<xml modename='" + (pinhua.name).ToString() + "' image='" + pinhuaId + ".png'  type='pinhua'" + texturexml3 + " size='" + PinhuaSize3.ToString("0.000") + "' position='" + Position3.ToString("0.000") + "' rotation='" + Rotation3.ToString("0.000") + "'/>";
                    break;
            }
        }
        // Each bodaxian in BodaxianController's list gets its texture saved as bodaxian<i>.jpg,
        // with i its list index, for example bodaxian0.jpg for the first one.
        for (int i = 0; i < BodaxianController.Init.BodaxianList.Count; i++)
        {
            BodaxianData data = BodaxianController.Init.BodaxianList[i];
            try
            {
                // A null or unencodable LineTexture throws inside this try; the error is logged,
                // and that bodaxian gets neither file nor record while the loop continues.
                byte[] bytes = data.LineTexture.EncodeToJPG();
                if (bytes.Length > 0)
                {
                    File.WriteAllBytes(Dirpath + "/bodaxian" + i.ToString() + ".jpg", bytes);
                    // The record text comes from BodaxianData.GetXMLString, given the same index
                    // used in the file name; the loader's bodaxian case reads texturename and
                    // productname from it and passes the node to BodaxianData.GetBodaxianData.
                    xmlcontent += "\n" + data.GetXMLString(i);
                }
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }
        // String.Replace scans only the template, not the text it inserts, so the version
        // element's own content attribute inside the body is not replaced again.
        xmlinit = xmlinit.Replace("content", xmlcontent);
        // The string goes to disk in one write, and WriteAllText with no encoding argument writes
        // UTF-8, matching the encoding the declaration names.
        File.WriteAllText(xmlpath, xmlinit);
    }
    /// <summary>
    /// 创建产品明细文件
    /// </summary>
    /// <param name="DirPath"></param>
    private void CreatMaterialDetailed(string DirPath)
    {
        // The bill of products goes to paving.xml in the same plan folder; its text is built by
        // CreatPavingString, which is public so the same list can be produced without writing a
        // file.
        File.WriteAllText(DirPath + "/paving.xml", CreatPavingString());
    }
    /// <summary>
    /// Returns an XML list of products in use, one xml element per house surface, pinhua-layer room
    /// child, bodaxian and pinhua list entry. It reads product data out of texture names, which
    /// hold fields split by '@': kind, number and a '$'-separated list of product names. It writes
    /// no files and changes no scene state.
    /// </summary>
    public string CreatPavingString()
    {
        // Same placeholder approach as plan.xml, but the root holds only the records, with no
        // scene or version element.
        string xmlinit = @"<?xml version=""1.0"" encoding=""UTF-8""?><note>content</note>";
        string xmlcontent = string.Empty;
        Transform Room = ModeStaticClass.ModeClass.transform.parent;
        //产品
        for (int i = 0; i < Room.childCount; i++)
        {
            GameObject ProductObject = Room.GetChild(i).gameObject;
            if (ProductObject.layer == LayerMask.NameToLayer("House"))
            {
                // Unlike CreatPlanXml, this is not wrapped in a try, so a House-layer child with
                // no renderer or no main texture throws out of the method.
                string TextureName = ProductObject.GetComponent<MeshRenderer>().material.mainTexture.name;
                // Texture names carry fields split by '@'; for example "常规铺贴@cg01@A$B" gives the
                // kind 常规铺贴, the number cg01 and the product list A$B.
                string[] Info = TextureName.Split('@');
                // Only these five kind prefixes are listed; any other texture name, such as a
                // plain one with no '@', leaves the surface out of paving.xml.
                if (Info[0] == "不规则铺贴" || Info[0] == "组合铺贴" || Info[0] == "常规铺贴" || Info[0] == "背景墙" || Info[0] == "腰线")
                {
                    // Info[1] and Info[2] are read without a length check, so a name that starts
                    // with one of the listed kinds must also have at least two '@' separators, or
                    // this line throws.
                    xmlcontent += "\n<xml objectname='" + ProductObject.name + "' pavingname='" + Info[0] + "' pavingnum='" + Info[1] + "' productnames='" + Info[2] + "'/>";
                }
            }
            else if (ProductObject.layer == LayerMask.NameToLayer("Pinhua"))
            {
                // Room children on the Pinhua layer are expected to have a child named Zhuan with
                // a renderer; its texture name is recorded whole as the product list.
                string TextureName = ProductObject.transform.Find("Zhuan").GetComponent<MeshRenderer>().material.mainTexture.name;
                // An empty texture name means nothing is recorded for this child.
                if (TextureName != string.Empty)
                {
                    xmlcontent += "\n<xml objectname='" + ProductObject.name + "' pavingname='创意' pavingnum='' productnames='" + TextureName + "'/>";
                }
            }
        }
        //波打线
        for (int i = 0; i < BodaxianController.Init.BodaxianList.Count; i++)
        {
            // Bodaxian textures use the same '@' naming: combination ones are split into kind,
            // number and products, and any other non-empty name is listed as a regular kind with
            // the fixed number cg01.
            BodaxianData data = BodaxianController.Init.BodaxianList[i];
            string TextureName = data.LineTexture.name;
            string[] Info = TextureName.Split('@');
            // Only the combination prefix is split into fields here; a name with that prefix must
            // still have two '@' separators for Info[1] and Info[2] to exist.
            if (Info[0] == "组合铺贴")
            {
                // The bodaxian's display name goes through SecurityElement.Escape, which turns
                // characters such as <, &, and quote marks into XML entities so they fit inside
                // the single-quoted attribute.
                xmlcontent += "\n<xml objectname='" + System.Security.SecurityElement.Escape(data.Name) + "' pavingname='" + Info[0] + "' pavingnum='" + Info[1] + "' productnames='" + Info[2] + "' />";
            }
            else if (Info[0] != string.Empty)
            {
                // Info[0] is the whole name when it holds no '@', so a plain texture name such as
                // TileA is written as the product under pavingname 常规铺贴 and pavingnum cg01.
                xmlcontent += "\n<xml objectname='" + System.Security.SecurityElement.Escape(data.Name) + "' pavingname='常规铺贴' pavingnum='cg01' productnames='" + TextureName + "' />";
            }
        }
        //拼花
        for (int i = 0; i < PinhuaController.UserController.PinhuaList.Count; i++)
        {
            // Each list entry gives one record named Pinhua<i> by its list index, not by its
            // object name, so the record names here are Pinhua0, Pinhua1 and so on.
            GameObject pinhua = PinhuaController.UserController.PinhuaList[i].PinhuaObject;
            string pinhuanames = string.Empty;
            // Collects the product names used by this piece's texture slots, in slot order, before
            // they are joined with '$'.
            ArrayList names = new ArrayList();
            // Here the type comes from the PinhuaTypeObject component, while CreatPlanXml picks
            // the branch from the ph01/ph02 name prefix; a type with no case adds no names, and
            // the record is written with an empty product list.
            switch (pinhua.GetComponent<PinhuaTypeObject>().Type)
            {
                case PinhuaType.oneBodaxian:
                    // A slot whose texture is a combination contributes each product from its
                    // third '@' field; any other slot contributes its whole texture name, once
                    // IsNotDefaultTextrue accepts it.
                    if (pinhua.GetComponent<PinhuaChildPosition>().Zhuanjiao.name.Contains("组合铺贴"))
                    {
                        // For a name like "组合铺贴@zh03@A$Default_1$B" the third field splits into A,
                        // Default_1 and B, and the filter below keeps A and B.
                        string[] list = pinhua.GetComponent<PinhuaChildPosition>().Zhuanjiao.name.Split('@')[2].Split('$');
                        for (int x = 0; x < list.Length; x++)
                        {
                            if (IsNotDefaultTextrue(list[x]))
                            {
                                names.Add(list[x]);
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(pinhua.GetComponent<PinhuaChildPosition>().Zhuanjiao.name))
                    {
                        names.Add(pinhua.GetComponent<PinhuaChildPosition>().Zhuanjiao.name);
                    }
                    if (pinhua.GetComponent<PinhuaChildPosition>().Bodaxian.name.Contains("组合铺贴"))
                    {
                        string[] list = pinhua.GetComponent<PinhuaChildPosition>().Bodaxian.name.Split('@')[2].Split('$');
                        for (int x = 0; x < list.Length; x++)
                        {
                            if (IsNotDefaultTextrue(list[x]))
                            {
                                names.Add(list[x]);
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(pinhua.GetComponent<PinhuaChildPosition>().Bodaxian.name))
                    {
                        names.Add(pinhua.GetComponent<PinhuaChildPosition>().Bodaxian.name);
                    }
                    if (pinhua.GetComponent<PinhuaChildPosition>().Huapian.name.Contains("组合铺贴"))
                    {
                        string[] list = pinhua.GetComponent<PinhuaChildPosition>().Huapian.name.Split('@')[2].Split('$');
                        for (int x = 0; x < list.Length; x++)
                        {
                            if (IsNotDefaultTextrue(list[x]))
                            {
                                names.Add(list[x]);
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(pinhua.GetComponent<PinhuaChildPosition>().Huapian.name))
                    {
                        names.Add(pinhua.GetComponent<PinhuaChildPosition>().Huapian.name);
                    }
                    break;
                // Same per-slot rules as oneBodaxian, applied to Zhuanjiao, Bodaxian, Bodaxian2
                // and Huapian of the Pinhua2ChildPosition component.
                case PinhuaType.twoBodaxian:
                    if (pinhua.GetComponent<Pinhua2ChildPosition>().Zhuanjiao.name.Contains("组合铺贴"))
                    {
                        string[] list = pinhua.GetComponent<Pinhua2ChildPosition>().Zhuanjiao.name.Split('@')[2].Split('$');
                        for (int x = 0; x < list.Length; x++)
                        {
                            if (IsNotDefaultTextrue(list[x]))
                            {
                                names.Add(list[x]);
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(pinhua.GetComponent<Pinhua2ChildPosition>().Zhuanjiao.name))
                    {
                        names.Add(pinhua.GetComponent<Pinhua2ChildPosition>().Zhuanjiao.name);
                    }
                    if (pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian.name.Contains("组合铺贴"))
                    {
                        string[] list = pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian.name.Split('@')[2].Split('$');
                        for (int x = 0; x < list.Length; x++)
                        {
                            if (IsNotDefaultTextrue(list[x]))
                            {
                                names.Add(list[x]);
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian.name))
                    {
                        names.Add(pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian.name);
                    }
                    // For Bodaxian2 the whole name is checked first, so when it contains Irregular
                    // or Default, or is empty, the slot adds nothing, even when it is a
                    // combination name.
                    if (IsNotDefaultTextrue(pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian2.name))
                    {
                        if (pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian2.name.Contains("组合铺贴"))
                        {
                            string[] list = pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian2.name.Split('@')[2].Split('$');
                            for (int x = 0; x < list.Length; x++)
                            {
                                if (IsNotDefaultTextrue(list[x]))
                                {
                                    names.Add(list[x]);
                                }
                            }
                        }
                        else
                        {
                            names.Add(pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian2.name);
                        }
                    }
                    if (pinhua.GetComponent<Pinhua2ChildPosition>().Huapian.name.Contains("组合铺贴"))
                    {
                        string[] list = pinhua.GetComponent<Pinhua2ChildPosition>().Huapian.name.Split('@')[2].Split('$');
                        for (int x = 0; x < list.Length; x++)
                        {
                            if (IsNotDefaultTextrue(list[x]))
                            {
                                names.Add(list[x]);
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(pinhua.GetComponent<Pinhua2ChildPosition>().Huapian.name))
                    {
                        names.Add(pinhua.GetComponent<Pinhua2ChildPosition>().Huapian.name);
                    }
                    break;
                // Single-mesh pieces: only materials with the Unlit/Texture shader are read,
                // matching the materials CreatPlanXml saves textures for.
                case PinhuaType.monomer:
                    for (int x = 0; x < pinhua.GetComponent<MeshRenderer>().materials.Length; x++)
                    {
                        // Materials with any other shader add nothing; materials that pass are
                        // read in index order, so the product names follow the material order.
                        if (pinhua.GetComponent<MeshRenderer>().materials[x].shader.name == "Unlit/Texture")
                        {
                            if (pinhua.GetComponent<MeshRenderer>().materials[x].mainTexture.name.Contains("组合铺贴"))
                            {
                                string[] list = pinhua.GetComponent<MeshRenderer>().materials[x].mainTexture.name.Split('@')[2].Split('$');
                                for (int y = 0; y < list.Length; y++)
                                {
                                    if (IsNotDefaultTextrue(list[y]))
                                    {
                                        names.Add(list[y]);
                                    }
                                }
                            }
                            else if (IsNotDefaultTextrue(pinhua.GetComponent<MeshRenderer>().materials[x].mainTexture.name))
                            {
                                names.Add(pinhua.GetComponent<MeshRenderer>().materials[x].mainTexture.name);
                            }
                        }
                    }
                    break;
            }
            // Joins the collected names with '$' and no leading separator, so [A, B, C] becomes
            // A$B$C and an empty list becomes an empty string.
            for (int x = 0; x < names.Count; x++)
            {
                if (x == 0)
                {
                    pinhuanames += names[x].ToString();
                }
                else
                {
                    pinhuanames += "$" + names[x].ToString();
                }
            }
            // pavingnum is the kind prefix of the object name, for example ph01 from ph01*17, and
            // productnames is the joined list built above.
            xmlcontent += "\n<xml objectname='Pinhua" + i.ToString() + "' pavingname='拼花' pavingnum='" + pinhua.name.Split('*')[0] + "'  productnames='" + pinhuanames + "'/>";
        }
        // The records replace the placeholder in one pass, as in CreatPlanXml.
        xmlinit = xmlinit.Replace("content", xmlcontent);
        return xmlinit;
    }
    /// <summary>
    /// Filter used when saving image files: a name is rejected when it contains Irregular or
    /// Default, with an ordinal, case-sensitive match, so default_1 passes and Default_1 does not.
    /// An empty name passes here.
    /// </summary>
    private bool IsUseTextrue(string name)
    {
        if (name.Contains("Irregular"))
        {
            return false;
        }
        if (name.Contains("Default"))
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Same as IsUseTextrue but an empty name is also rejected; the product list builders and
    /// IsUseProduct use it so empty split pieces, such as the one after a trailing '$', are
    /// dropped.
    /// </summary>
    private bool IsNotDefaultTextrue(string name)
    {
        if (name.Contains("Irregular"))
        {
            return false;
        }
        if (name.Contains("Default"))
        {
            return false;
        }
        if (name == string.Empty)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Save entry point for the UI: a save starts only when IsUseProduct finds at least one real
    /// product in the scene, and otherwise a message box is shown and nothing is written.
    /// </summary>
    public void SavePlan_Click()
    {
        if (IsUseProduct())
        {
            StartCoroutine(SavePlan());
        }
        else
        {
            UguiMessageBox.Show("提示", "必须使用一种产品才可以保存方案", UguiMessageButtonStyle.Ok);
        }
    }
    /// <summary>
    /// 保存方案
    /// </summary>
    private IEnumerator SavePlan()
    {
        // The UI is hidden so that it does not appear in the screenshot, and shown again after it.
        WindowsUI.SetActive(false);
        //关闭展厅名称
        bool LocationShow = false;
        // The location object is optional; its current visibility is remembered so that after the
        // screenshot it is shown again only if it was visible before.
        if (ModeStaticClass.ModeClass.LocationObject != null)
        {
            LocationShow = ModeStaticClass.ModeClass.LocationObject.activeSelf;
            if (LocationShow)
            {
                ModeStaticClass.ModeClass.LocationObject.SetActive(false);
            }
        }
        // Waiting for the end of the frame lets the frame render without the hidden UI, and
        // ReadPixels below then copies that finished frame.
        yield return new WaitForEndOfFrame();
        DateTime time = DateTime.Now;
        // The folder name is the scene name followed by GlobalClass.MD5Encrypt of the current
        // time's text, so two saves of the same scene get different folders unless that text is
        // the same.
        string PlanName = GlobalClass.OpenSceneName + GlobalClass.MD5Encrypt(time.ToString());
        string Dirpath = GlobalClass.GetUserPlan_Path() + "/" + PlanName;
        // Any folder with the same name is removed with all its files first, so the new plan never
        // mixes with files left from an earlier save.
        if (Directory.Exists(Dirpath))
        {
            Directory.Delete(Dirpath, true);
        }
        Directory.CreateDirectory(Dirpath);
        int Texturewidth = Screen.width;
        int Textureheight = Screen.height;
        // Screenshot buffer sized to the screen, RGB24 and with no mipmaps.
        Texture2D screenshot = new Texture2D(Texturewidth, Textureheight, TextureFormat.RGB24, false);
        // ReadPixels copies from the active render target into the texture starting at (0, 0); the
        // last argument false skips the mipmap recalculation.
        screenshot.ReadPixels(new Rect(0, 0, Texturewidth, Textureheight), 0, 0, false);
        // The preview is saved as SceneImage.jpg at JPG quality 90.
        File.WriteAllBytes(Dirpath + "/SceneImage.jpg", screenshot.EncodeToJPG(90));
        // The screenshot texture is only needed for this one encode, so it is destroyed at once to
        // release its memory.
        Destroy(screenshot);
        // UI visibility is put back before the XML and the images are written, so the window is
        // usable again once CreatPlanXml starts.
        if (LocationShow)
        {
            ModeStaticClass.ModeClass.LocationObject.SetActive(true);
        }
        WindowsUI.SetActive(true);
        // CreatPlanXml writes paving.xml, plan.xml and every image into the new folder; it runs in
        // this frame with no yield, after the screenshot has been taken.
        CreatPlanXml(Dirpath);
        // Registers the plan with UserDataHelper under the folder name and the scene name, with
        // the save time as text in the yyyy-MM-dd hh:mm pattern.
        UserDataHelper.InsertPlan(PlanName, GlobalClass.OpenSceneName, time.ToString("yyyy-MM-dd hh:mm"));
        // With role "5" the user is told the plan is kept locally; with any other role the plan's
        // name, scene and folder go to OrderController.
        if (UserDataHelper.Role == "5")
        {
            UguiNoticeBox.Show("方案已经保存到本地，请前往个人中心查看");
        }
        else
        {
            OrderController.Init.SetOrderInformation(PlanName, GlobalClass.OpenSceneName, Dirpath);
        }
    }
    /// <summary>
    /// 清除List
    /// </summary>
    /// <param name="List"></param>
    private void ClearList(RectTransform List)
    {

        // Destroy is deferred to the end of the frame, so childCount does not change inside this
        // loop and every child is visited by its index.
        for (int i = 0; i < List.childCount; i++)
        {
            Destroy(List.GetChild(i).gameObject);
        }
        // DetachChildren empties the list at once, so childCount reads zero in the same frame even
        // though the destroyed objects are removed later.
        List.DetachChildren();
        // Starts releasing assets that nothing references any more, such as textures held only by
        // the destroyed entries.
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// 还原方案
    /// </summary>
    /// <param name="PlanName"></param>
    public void RestorePlan(string PlanName)
    {
        // Plans live in folders under the user plan path; the name given is the folder name
        // created by SavePlan.
        string path = GlobalClass.GetUserPlan_Path() + "/" + PlanName;
        StartCoroutine(LoadPlan(path));
    }
    private IEnumerator LoadPlan(string dirpath)
    {
        // The waiting box stays open for the whole load and is closed on every outcome in this
        // method; only a thrown exception would end the coroutine with the box still open.
        UguiWaitingBox.Show("加载中...");
        WWW LoadXml = new WWW("file://" + GlobalClass.EscapeURL(dirpath + "/plan.xml"));
        // Yielding a WWW resumes this coroutine only once the read has finished, with error set on
        // failure.
        yield return LoadXml;
        // If plan.xml cannot be read, the waiting box closes and the user is told the file is
        // missing.
        if (string.IsNullOrEmpty(LoadXml.error))
        {
            XmlDocument PlanDocument = new XmlDocument();
            // XmlDocument throws on text that is not well formed, and nothing here catches it.
            PlanDocument.LoadXml(LoadXml.text);
            // XmlDocument does not keep whitespace-only text by default, so the newlines between
            // records add no nodes and the child indexes are: scenenumber at 0, version at 1, then
            // the records.
            XmlNodeList pavnodes = PlanDocument.SelectSingleNode("note").ChildNodes;
            // Plans with version 4.0 go through this branch, which first clears the room of
            // Product objects; version 7.0 has its own branch below, and any other version is
            // rejected.
            if (pavnodes[1].Name == "version" && pavnodes[1].Attributes["content"].Value == "4.0")
            {
                // psbparent is optional here; when it is there, PSBLoadProduct.ParentName takes
                // the saved value.
                if (pavnodes[0].Attributes["psbparent"] != null)
                {
                    PSBLoadProduct.ParentName = pavnodes[0].Attributes["psbparent"].Value;
                }
                // The ZF scale list of the shared TextureController is emptied before any record
                // of this plan is read.
                TextureController.UserTexture.ZFScaleList.Clear();
                //删除方案内所有房型
                for (int i = 0; i < ModeStaticClass.ModeClass.transform.parent.childCount; i++)
                {
                    // Every child of the room whose name contains Product is destroyed; Destroy
                    // takes effect at the end of the frame, so the children stay in place while
                    // the index loop runs.
                    if (ModeStaticClass.ModeClass.transform.parent.GetChild(i).name.Contains("Product"))
                    {
                        Destroy(ModeStaticClass.ModeClass.transform.parent.GetChild(i).gameObject);
                    }
                }
                // Records are read in file order, one at a time; each yield below waits for a
                // single file, so a plan with many images is loaded over many frames.
                foreach (XmlNode node in pavnodes)
                {
                    if (node.Name == "xml")
                    {
                        // Record types this branch reads are reject, bodaxian, zhuan, housepinhua,
                        // index and pinhua; records of any other type are skipped with no message.
                        switch (node.Attributes["type"].Value)
                        {
                            case "reject":
                                // Attribute values are read without null checks, so a reject
                                // record missing one of the three attributes throws.
                                float FloorReflectionDepth = float.Parse(node.Attributes["floorReflection"].Value);
                                float WallReflectionDepth = float.Parse(node.Attributes["wallReflection"].Value);
                                bool IsEnableShadow = bool.Parse(node.Attributes["isEnableShadow"].Value);
                                RejectController.Init.SetReflectionAndShadow(FloorReflectionDepth, WallReflectionDepth, IsEnableShadow);
                                break;
                            case "bodaxian":
                                // The bodaxian's texture is read from the file named in
                                // texturename; on a read error the bodaxian is silently left out,
                                // and on success it is added to BodaxianController's list through
                                // BodaxianData.GetBodaxianData.
                                using (WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(dirpath + "/" + node.Attributes["texturename"].Value)))
                                {
                                    yield return LoadTexture;
                                    if (string.IsNullOrEmpty(LoadTexture.error))
                                    {
                                        Texture2D texture = LoadTexture.texture;
                                        texture.name = node.Attributes["productname"].Value;
                                        // The texture is renamed to its productname first, since
                                        // product lookups in this class work from texture names.
                                        BodaxianController.Init.BodaxianList.Add(BodaxianData.GetBodaxianData(node, texture));
                                    }
                                }
                                break;
                            case "zhuan":
                                // The target surface is found by its saved name through
                                // ModeClass.GetGameObject, before the texture is read, so the
                                // material is known when the read finishes.
                                Material zhuan = ModeStaticClass.ModeClass.GetGameObject(node.Attributes["modename"].Value).GetComponent<MeshRenderer>().material;
                                using (WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(dirpath + "/" + node.Attributes["texturename"].Value)))
                                {
                                    yield return LoadTexture;
                                    if (string.IsNullOrEmpty(LoadTexture.error))
                                    {
                                        // The loaded image passes through
                                        // GlobalClass.ApplyTextureOfMips before use, and its name
                                        // is set from productname because product lookups work
                                        // from texture names.
                                        zhuan.mainTexture = GlobalClass.ApplyTextureOfMips(LoadTexture.texture);
                                        zhuan.mainTexture.name = node.Attributes["productname"].Value;
                                        Vector2 Scale = GlobalClass.StringToVector2(node.Attributes["tiling"].Value);
                                        Vector2 Offset = GlobalClass.StringToVector2(node.Attributes["offset"].Value);
                                        float angle = float.Parse(node.Attributes["angle"].Value);
                                        float openzf = float.Parse(node.Attributes["openzf"].Value);
                                        // The _ZhuanFeng values in this branch come from the
                                        // zftiling and zfoffset attributes, applied below as
                                        // texture scale and offset, and not from a single
                                        // zhuanfeng vector.
                                        Vector2 zhuanfengscale = GlobalClass.StringToVector2(node.Attributes["zftiling"].Value);
                                        Vector2 zhuanfengoffset = GlobalClass.StringToVector2(node.Attributes["zfoffset"].Value);
                                        int ZhuanFengIndex = int.Parse(node.Attributes["zfindex"].Value);
                                        int ZhuanFengColor = int.Parse(node.Attributes["zfcolorindex"].Value);
                                        // A colour index above the last index of ZFController's
                                        // ZFColor array is set to 0; for example with 4 colours,
                                        // index 7 becomes 0.
                                        if (ZhuanFengColor > (ZFController.Init.ZFColor.Length - 1))
                                        {
                                            ZhuanFengColor = 0;
                                        }
                                        // chamferzfid is optional; when it is missing the switch
                                        // below receives an empty string and keeps the defaults.
                                        string ChamferZFid = node.Attributes["chamferzfid"] != null ? node.Attributes["chamferzfid"].Value : string.Empty;
                                        zhuan.mainTextureOffset = Offset;
                                        zhuan.mainTextureScale = Scale;
                                        zhuan.SetFloat("_Angle", angle);
                                        zhuan.SetFloat("_OpenZF", openzf);
                                        zhuan.SetTextureScale("_ZhuanFeng", zhuanfengscale);
                                        zhuan.SetTextureOffset("_ZhuanFeng", zhuanfengoffset);
                                        // Defaults before the switches: width 0, type 0, type
                                        // width 10 and direction 2; only the switches below change
                                        // width, type and direction.
                                        int ZhuanFengWidth = 0;
                                        int ZhuanFengType = 0;
                                        int ZFTypewidth = 10;
                                        int ZFTypedirection = 2;
                                        // zfindex 1 to 5 maps to width 3, 6, 10, 15 and 1; any
                                        // other index keeps width 0.
                                        switch (ZhuanFengIndex)
                                        {
                                            case 1:
                                                ZhuanFengWidth = 3;
                                                break;
                                            case 2:
                                                ZhuanFengWidth = 6;
                                                break;
                                            case 3:
                                                ZhuanFengWidth = 10;
                                                break;
                                            case 4:
                                                ZhuanFengWidth = 15;
                                                break;
                                            case 5:
                                                ZhuanFengWidth = 1;
                                                break;
                                        }
                                        // chamferzfid "1" sets type 1 and keeps direction 2, "2"
                                        // sets type 1 with direction 0, and any other value keeps
                                        // type 0 and direction 2.
                                        switch (ChamferZFid)
                                        {
                                            case "1":
                                                ZhuanFengType = 1;
                                                break;
                                            case "2":
                                                ZhuanFengType = 1;
                                                ZFTypedirection = 0;
                                                break;
                                        }
                                        // For example zfindex 3, chamferzfid "2" and colour 1 give
                                        // new ZhuanFeng(10, 1, 10, 0, 1).
                                        ZhuanFeng ZF = new ZhuanFeng(ZhuanFengWidth, ZhuanFengType, ZFTypewidth, ZFTypedirection, ZhuanFengColor);
                                        // The value is kept and applied only when openzf parses to
                                        // exactly 1; the dictionary indexer adds the entry or
                                        // replaces an existing one for this surface name.
                                        if (openzf == 1)
                                        {
                                            ModeStaticClass.ModeClass.HaveZhuanFeng[node.Attributes["modename"].Value] = ZF;
                                            ZFController.Init.SetZhuanFeng(zhuan, ZF);
                                        }
                                    }
                                    else
                                    {
                                        UguiMessageBox.Show("提示", LoadTexture.error, UguiMessageButtonStyle.Ok);
                                    }
                                }
                                break;
                            // housepinhua records create a new product object from the
                            // Prefabs/ProductModeBase resource, using the texture file named in
                            // the record.
                            case "housepinhua":
                                using (WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(dirpath + "/" + node.Attributes["texturename"].Value)))
                                {
                                    yield return LoadTexture;
                                    if (string.IsNullOrEmpty(LoadTexture.error))
                                    {
                                        // Resources.Load returns null when the prefab is missing,
                                        // and Instantiate then throws; nothing here catches it.
                                        GameObject ProductObject = Instantiate(Resources.Load("Prefabs/ProductModeBase")) as GameObject;
                                        ProductObject.name = node.Attributes["modename"].Value;
                                        int ZhuanFengIndex = int.Parse(node.Attributes["zfindex"].Value);
                                        int ZhuanFengColor = int.Parse(node.Attributes["zfcolorindex"].Value);
                                        if (ZhuanFengColor > (ZFController.Init.ZFColor.Length - 1))
                                        {
                                            ZhuanFengColor = 0;
                                        }
                                        string ChamferZFid = node.Attributes["chamferzfid"] != null ? node.Attributes["chamferzfid"].Value : string.Empty;
                                        Material material = ProductObject.transform.Find("Zhuan").GetComponent<MeshRenderer>().material;
                                        material.mainTexture = LoadTexture.texture;
                                        material.mainTexture.name = node.Attributes["productname"].Value;
                                        // The DragMode fields are filled while the object is not
                                        // yet parented into the room; IsLoadPlan tells that
                                        // component the values come from a plan.
                                        DragMode mode = ProductObject.GetComponent<DragMode>();
                                        mode.IsLoadPlan = true;
                                        mode.ZFIndex = ZhuanFengIndex;
                                        mode.ZFColorIndex = ZhuanFengColor;
                                        mode.ChamferId = ChamferZFid;
                                        mode.IsZhuanFeng = bool.Parse(node.Attributes["iszhuanfeng"].Value);
                                        // The object is parented first, so the saved position and
                                        // rotation below are applied as local values under the
                                        // room.
                                        ProductObject.transform.SetParent(ModeStaticClass.ModeClass.transform.parent);
                                        ProductObject.transform.localPosition = GlobalClass.StringToVector3(node.Attributes["position"].Value);
                                        ProductObject.transform.localRotation = Quaternion.Euler(GlobalClass.StringToVector3(node.Attributes["rotation"].Value));
                                        mode.DefaultScale = GlobalClass.StringToVector3(node.Attributes["scale"].Value);
                                        // angle, islockposition and islockuv may be missing from a
                                        // record; they then default to 0, false and false.
                                        mode.Angle = node.Attributes["angle"] == null ? 0 : float.Parse(node.Attributes["angle"].Value);
                                        mode.IsLockPosition = node.Attributes["islockposition"] == null ? false : bool.Parse(node.Attributes["islockposition"].Value);
                                        mode.IsLockUV = node.Attributes["islockuv"] == null ? false : bool.Parse(node.Attributes["islockuv"].Value);
                                    }
                                }
                                break;
                            // Sets the shared TextureController's Index from the record's value
                            // attribute.
                            case "index":
                                TextureController.UserTexture.Index = int.Parse(node.Attributes["value"].Value);
                                break;
                            // The kind is the part of the saved name before '*'; ph01 and ph02
                            // come from same-named asset bundles, and any other kind is loaded as
                            // a single-mesh piece.
                            case "pinhua":
                                string ModeName = node.Attributes["modename"].Value;
                                string Name = ModeName.Split('*')[0];
                                if (Name == "ph01")
                                {
                                    // The ph01 model comes from a bundle file named ph01 in the
                                    // asset bundle folder, loaded again for each ph01 record.
                                    using (WWW LoadAsset = new WWW("file://" + GlobalClass.EscapeURL(GlobalClass.GetAssetBunlde_Path() + "/ph01")))
                                    {
                                        yield return LoadAsset;
                                        if (string.IsNullOrEmpty(LoadAsset.error))
                                        {
                                            // The new instance is deactivated at once so none of
                                            // its scripts run before the saved values below are
                                            // set.
                                            GameObject pinhua = Instantiate(LoadAsset.assetBundle.LoadAsset("ph01")) as GameObject;
                                            pinhua.SetActive(false);
                                            // Unload(false) frees the bundle but keeps the loaded
                                            // assets, so the new instance keeps its meshes and
                                            // materials.
                                            LoadAsset.assetBundle.Unload(false);
                                            pinhua.name = ModeName;
                                            // Each texture slot is read only when the record names
                                            // a file for it; a slot with no attribute, or one
                                            // whose read fails, keeps the prefab's own texture.
                                            if (node.Attributes["zhuanjiao"] != null)
                                            {
                                                using (WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(dirpath + "/" + node.Attributes["zhuanjiao"].Value)))
                                                {
                                                    yield return LoadTexture;
                                                    if (string.IsNullOrEmpty(LoadTexture.error))
                                                    {
                                                        pinhua.GetComponent<PinhuaChildPosition>().Zhuanjiao = GlobalClass.ApplyTextureOfMips(LoadTexture.texture);
                                                        pinhua.GetComponent<PinhuaChildPosition>().Zhuanjiao.name = node.Attributes["zjproductname"].Value;
                                                    }
                                                }
                                            }
                                            if (node.Attributes["bodaxian"] != null)
                                            {
                                                using (WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(dirpath + "/" + node.Attributes["bodaxian"].Value)))
                                                {
                                                    yield return LoadTexture;
                                                    if (string.IsNullOrEmpty(LoadTexture.error))
                                                    {
                                                        pinhua.GetComponent<PinhuaChildPosition>().Bodaxian = GlobalClass.ApplyTextureOfMips(LoadTexture.texture);
                                                        pinhua.GetComponent<PinhuaChildPosition>().Bodaxian.name = node.Attributes["bdxproductname"].Value;
                                                    }
                                                }
                                            }
                                            if (node.Attributes["huapian"] != null)
                                            {
                                                using (WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(dirpath + "/" + node.Attributes["huapian"].Value)))
                                                {
                                                    yield return LoadTexture;
                                                    if (string.IsNullOrEmpty(LoadTexture.error))
                                                    {
                                                        pinhua.GetComponent<PinhuaChildPosition>().Huapian = GlobalClass.ApplyTextureOfMips(LoadTexture.texture);
                                                        pinhua.GetComponent<PinhuaChildPosition>().Huapian.name = node.Attributes["hpproductname"].Value;
                                                    }
                                                }
                                            }
                                            // dazhuancut, position, rotation, size and angle are
                                            // required here; a missing attribute throws.
                                            pinhua.GetComponent<PinhuaChildPosition>().IsDaZhuanCut = bool.Parse(node.Attributes["dazhuancut"].Value);
                                            Vector3 position = GlobalClass.StringToVector3(node.Attributes["position"].Value);
                                            Vector3 rotation = GlobalClass.StringToVector3(node.Attributes["rotation"].Value);
                                            Vector2 size = GlobalClass.StringToVector2(node.Attributes["size"].Value);
                                            pinhua.transform.position = position;
                                            pinhua.GetComponent<PinhuaChildPosition>().Angle = float.Parse(node.Attributes["angle"].Value);
                                            pinhua.transform.rotation = Quaternion.Euler(rotation);
                                            pinhua.GetComponent<PinhuaChildPosition>().w = size.x;
                                            pinhua.GetComponent<PinhuaChildPosition>().h = size.y;
                                            string ChamferZFid = node.Attributes["chamferzfid"] != null ? node.Attributes["chamferzfid"].Value : string.Empty;
                                            // The 4.0 pinhua records keep their ZhuanFeng settings
                                            // in zhuanfengindex and zhuanfengcolorindex, with the
                                            // same clamp and mapping as the zhuan case.
                                            int ZhuanFengIndex = int.Parse(node.Attributes["zhuanfengindex"].Value);
                                            int ZhuanFengColor = int.Parse(node.Attributes["zhuanfengcolorindex"].Value);
                                            if (ZhuanFengColor > (ZFController.Init.ZFColor.Length - 1))
                                            {
                                                ZhuanFengColor = 0;
                                            }
                                            int ZhuanFengWidth = 0;
                                            int ZhuanFengType = 0;
                                            int ZFTypewidth = 10;
                                            int ZFTypedirection = 2;
                                            switch (ZhuanFengIndex)
                                            {
                                                case 1:
                                                    ZhuanFengWidth = 3;
                                                    break;
                                                case 2:
                                                    ZhuanFengWidth = 6;
                                                    break;
                                                case 3:
                                                    ZhuanFengWidth = 10;
                                                    break;
                                                case 4:
                                                    ZhuanFengWidth = 15;
                                                    break;
                                                case 5:
                                                    ZhuanFengWidth = 1;
                                                    break;
                                            }
                                            switch (ChamferZFid)
                                            {
                                                case "1":
                                                    ZhuanFengType = 1;
                                                    break;
                                                case "2":
                                                    ZhuanFengType = 1;
                                                    ZFTypedirection = 0;
                                                    break;
                                            }
                                            ZhuanFeng ZF = new ZhuanFeng(ZhuanFengWidth, ZhuanFengType, ZFTypewidth, ZFTypedirection, ZhuanFengColor);
                                            pinhua.GetComponent<PinhuaChildPosition>().ZF = ZF;
                                            pinhua.GetComponent<PinhuaChildPosition>().BodaxianWidth = node.Attributes["bodaxianwidth"] != null ? float.Parse(node.Attributes["bodaxianwidth"].Value) : pinhua.GetComponent<PinhuaChildPosition>().BodaxianWidth;
                                            // The Y scale is set to 0.001 while X and Z keep the
                                            // prefab's values.
                                            pinhua.transform.localScale = new Vector3(pinhua.transform.localScale.x, 0.001f, pinhua.transform.localScale.z);
                                            pinhua.SetActive(true);
                                            // Initialize runs after SetActive(true) and after
                                            // every saved field has been set, so it works from the
                                            // restored values.
                                            pinhua.GetComponent<PinhuaChildPosition>().Initialize();
                                            // The piece is added to PinhuaController's list so a
                                            // later save writes it out again; its image is the
                                            // plan's saved PNG, or a stock JPG named after the
                                            // kind when the record has no image attribute.
                                            if (node.Attributes["image"] != null)
                                            {
                                                PinhuaController.UserController.PinhuaList.Add(new PinhuaData(ImageTool.LoadTexture2DByPath(dirpath + "/" + node.Attributes["image"].Value, false), pinhua));
                                            }
                                            else
                                            {
                                                PinhuaController.UserController.PinhuaList.Add(new PinhuaData(ImageTool.LoadTexture2DByPath(GlobalClass.GetPinhuaImage_Path() + "/" + Name + ".jpg", false), pinhua));
                                            }
                                        }
                                        else
                                        {
                                            UguiMessageBox.Show("提示", "加载拼花模型失败，文件不存在");
                                        }
                                    }
                                }
                                else if (Name == "ph02")
                                {
                                    // ph02 follows the ph01 steps with the extra Bodaxian2 slot;
                                    // this instance is not deactivated before its fields are set.
                                    using (WWW LoadAsset = new WWW("file://" + GlobalClass.EscapeURL(GlobalClass.GetAssetBunlde_Path() + "/ph02")))
                                    {
                                        yield return LoadAsset;
                                        if (string.IsNullOrEmpty(LoadAsset.error))
                                        {
                                            GameObject pinhua = Instantiate(LoadAsset.assetBundle.LoadAsset("ph02")) as GameObject;
                                            LoadAsset.assetBundle.Unload(false);
                                            pinhua.name = ModeName;
                                            if (node.Attributes["zhuanjiao"] != null)
                                            {
                                                using (WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(dirpath + "/" + node.Attributes["zhuanjiao"].Value)))
                                                {
                                                    yield return LoadTexture;
                                                    if (string.IsNullOrEmpty(LoadTexture.error))
                                                    {
                                                        pinhua.GetComponent<Pinhua2ChildPosition>().Zhuanjiao = GlobalClass.ApplyTextureOfMips(LoadTexture.texture);
                                                        pinhua.GetComponent<Pinhua2ChildPosition>().Zhuanjiao.name = node.Attributes["zjproductname"].Value;
                                                    }
                                                }
                                            }
                                            if (node.Attributes["bodaxian"] != null)
                                            {
                                                using (WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(dirpath + "/" + node.Attributes["bodaxian"].Value)))
                                                {
                                                    yield return LoadTexture;
                                                    if (string.IsNullOrEmpty(LoadTexture.error))
                                                    {
                                                        pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian = GlobalClass.ApplyTextureOfMips(LoadTexture.texture);
                                                        pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian.name = node.Attributes["bdxproductname"].Value;
                                                    }
                                                }
                                            }
                                            if (node.Attributes["bodaxian2"] != null)
                                            {
                                                using (WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(dirpath + "/" + node.Attributes["bodaxian2"].Value)))
                                                {
                                                    yield return LoadTexture;
                                                    if (string.IsNullOrEmpty(LoadTexture.error))
                                                    {
                                                        pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian2 = GlobalClass.ApplyTextureOfMips(LoadTexture.texture);
                                                        pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian2.name = node.Attributes["bdx2productname"].Value;
                                                    }
                                                }
                                            }
                                            if (node.Attributes["huapian"] != null)
                                            {
                                                using (WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(dirpath + "/" + node.Attributes["huapian"].Value)))
                                                {
                                                    yield return LoadTexture;
                                                    if (string.IsNullOrEmpty(LoadTexture.error))
                                                    {
                                                        pinhua.GetComponent<Pinhua2ChildPosition>().Huapian = GlobalClass.ApplyTextureOfMips(LoadTexture.texture);
                                                        pinhua.GetComponent<Pinhua2ChildPosition>().Huapian.name = node.Attributes["hpproductname"].Value;
                                                    }
                                                }
                                            }
                                            pinhua.GetComponent<Pinhua2ChildPosition>().IsDaZhuanCut = bool.Parse(node.Attributes["dazhuancut"].Value);
                                            Vector3 position = GlobalClass.StringToVector3(node.Attributes["position"].Value);
                                            Vector3 rotation = GlobalClass.StringToVector3(node.Attributes["rotation"].Value);
                                            Vector2 size = GlobalClass.StringToVector2(node.Attributes["size"].Value);
                                            pinhua.transform.position = position;
                                            pinhua.GetComponent<Pinhua2ChildPosition>().Angle = float.Parse(node.Attributes["angle"].Value);
                                            pinhua.transform.rotation = Quaternion.Euler(rotation);
                                            pinhua.GetComponent<Pinhua2ChildPosition>().w = size.x;
                                            pinhua.GetComponent<Pinhua2ChildPosition>().h = size.y;
                                            string ChamferZFid = node.Attributes["chamferzfid"] != null ? node.Attributes["chamferzfid"].Value : string.Empty;
                                            int ZhuanFengIndex = int.Parse(node.Attributes["zhuanfengindex"].Value);
                                            int ZhuanFengColor = int.Parse(node.Attributes["zhuanfengcolorindex"].Value);
                                            if (ZhuanFengColor > (ZFController.Init.ZFColor.Length - 1))
                                            {
                                                ZhuanFengColor = 0;
                                            }
                                            int ZhuanFengWidth = 0;
                                            int ZhuanFengType = 0;
                                            int ZFTypewidth = 10;
                                            int ZFTypedirection = 2;
                                            switch (ZhuanFengIndex)
                                            {
                                                case 1:
                                                    ZhuanFengWidth = 3;
                                                    break;
                                                case 2:
                                                    ZhuanFengWidth = 6;
                                                    break;
                                                case 3:
                                                    ZhuanFengWidth = 10;
                                                    break;
                                                case 4:
                                                    ZhuanFengWidth = 15;
                                                    break;
                                                case 5:
                                                    ZhuanFengWidth = 1;
                                                    break;
                                            }
                                            switch (ChamferZFid)
                                            {
                                                case "1":
                                                    ZhuanFengType = 1;
                                                    break;
                                                case "2":
                                                    ZhuanFengType = 1;
                                                    ZFTypedirection = 0;
                                                    break;
                                            }
                                            ZhuanFeng ZF = new ZhuanFeng(ZhuanFengWidth, ZhuanFengType, ZFTypewidth, ZFTypedirection, ZhuanFengColor);
                                            pinhua.GetComponent<Pinhua2ChildPosition>().ZF = ZF;
                                            pinhua.GetComponent<Pinhua2ChildPosition>().BodaxianWidth = node.Attributes["bodaxianwidth"] != null ? float.Parse(node.Attributes["bodaxianwidth"].Value) : pinhua.GetComponent<Pinhua2ChildPosition>().BodaxianWidth;
                                            pinhua.transform.localScale = new Vector3(pinhua.transform.localScale.x, 0.001f, pinhua.transform.localScale.z);
                                            pinhua.SetActive(true);
                                            pinhua.GetComponent<Pinhua2ChildPosition>().Initialize();
                                            if (node.Attributes["image"] != null)
                                            {
                                                PinhuaController.UserController.PinhuaList.Add(new PinhuaData(ImageTool.LoadTexture2DByPath(dirpath + "/" + node.Attributes["image"].Value, false), pinhua));
                                            }
                                            else
                                            {
                                                PinhuaController.UserController.PinhuaList.Add(new PinhuaData(ImageTool.LoadTexture2DByPath(GlobalClass.GetPinhuaImage_Path() + "/" + Name + ".jpg", false), pinhua));
                                            }
                                        }
                                        else
                                        {
                                            UguiMessageBox.Show("提示", "加载拼花模型失败，文件不存在");
                                        }
                                    }
                                }
                                else
                                {
                                    // Before a single-mesh piece is built, every file in the
                                    // Combination bundle folder is loaded into UIController's
                                    // TextureAssetBundles dictionary, keyed by file name.
                                    FileInfo[] BundleFiles = new DirectoryInfo(GlobalClass.GetAssetBunlde_Path() + "/Combination").GetFiles();
                                    foreach (FileInfo BundleFile in BundleFiles)
                                    {
                                        // Files already in the dictionary are skipped, so each
                                        // bundle is loaded once and stays loaded; a failed read is
                                        // not added, so it is tried again for the next record.
                                        if (!UIController.UIObject.TextureAssetBundles.ContainsKey(BundleFile.Name))
                                        {
                                            WWW LoadAsset = new WWW("file://" + GlobalClass.EscapeURL(BundleFile.FullName));
                                            yield return LoadAsset;
                                            if (string.IsNullOrEmpty(LoadAsset.error))
                                            {
                                                UIController.UIObject.TextureAssetBundles.Add(BundleFile.Name, LoadAsset.assetBundle);
                                            }
                                        }
                                    }
                                    // The piece's own model comes from a bundle file named after
                                    // its kind, for example zh05 for a saved name zh05*3.
                                    using (WWW LoadAsset = new WWW("file://" + GlobalClass.EscapeURL(GlobalClass.GetAssetBunlde_Path() + "/" + Name)))
                                    {
                                        yield return LoadAsset;
                                        if (string.IsNullOrEmpty(LoadAsset.error))
                                        {
                                            GameObject pinhua = Instantiate(LoadAsset.assetBundle.LoadAsset(Name)) as GameObject;
                                            pinhua.SetActive(false);
                                            LoadAsset.assetBundle.Unload(false);
                                            pinhua.name = ModeName;
                                            // Material slots are matched by index to the
                                            // texture-<index> attributes; slots with no attribute
                                            // keep their texture, and a failed read is only
                                            // logged.
                                            for (int i = 0; i < pinhua.GetComponent<MeshRenderer>().materials.Length; i++)
                                            {
                                                if (node.Attributes["texture-" + i.ToString()] != null)
                                                {
                                                    using (WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(dirpath + "/" + node.Attributes["texture-" + i.ToString()].Value)))
                                                    {
                                                        yield return LoadTexture;
                                                        if (string.IsNullOrEmpty(LoadTexture.error))
                                                        {
                                                            pinhua.GetComponent<MeshRenderer>().materials[i].mainTexture = GlobalClass.ApplyTextureOfMips(LoadTexture.texture);
                                                            pinhua.GetComponent<MeshRenderer>().materials[i].mainTexture.name = node.Attributes["productname" + i.ToString()].Value;
                                                        }
                                                        else
                                                        {
                                                            Debug.Log(LoadTexture.error);
                                                        }
                                                    }
                                                }
                                            }
                                            Vector3 position = GlobalClass.StringToVector3(node.Attributes["position"].Value);
                                            Vector3 rotation = GlobalClass.StringToVector3(node.Attributes["rotation"].Value);
                                            // size is one float here and becomes PinhuaMonomer's
                                            // Diameter, matching what CreatPlanXml wrote for these
                                            // pieces.
                                            float size = float.Parse(node.Attributes["size"].Value);
                                            pinhua.transform.position = position;
                                            pinhua.transform.rotation = Quaternion.Euler(rotation);
                                            pinhua.GetComponent<PinhuaMonomer>().Diameter = size;
                                            pinhua.SetActive(true);
                                            if (node.Attributes["image"] != null)
                                            {
                                                PinhuaController.UserController.PinhuaList.Add(new PinhuaData(ImageTool.LoadTexture2DByPath(dirpath + "/" + node.Attributes["image"].Value, false), pinhua));
                                            }
                                            else
                                            {
                                                PinhuaController.UserController.PinhuaList.Add(new PinhuaData(ImageTool.LoadTexture2DByPath(GlobalClass.GetPinhuaImage_Path() + "/" + Name + ".jpg", false), pinhua));
                                            }
                                        }
                                        else
                                        {
                                            UguiMessageBox.Show("提示", "加载拼花模型失败，文件不存在");
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
                // Starts releasing assets no longer referenced, for example unused textures left
                // after the destroyed products, before the waiting box closes.
                Resources.UnloadUnusedAssets();
                UguiWaitingBox.Close();
            }
            else if (pavnodes[1].Name == "version" && pavnodes[1].Attributes["content"].Value == "7.0")
            {
                // The 7.0 branch keeps the room's existing objects and reads no housepinhua or
                // index records; it restores zhuan, bodaxian, pinhua and reject records as
                // CreatPlanXml writes them.
                if (pavnodes[0].Attributes["psbparent"] != null)
                {
                    PSBLoadProduct.ParentName = pavnodes[0].Attributes["psbparent"].Value;
                }
                // Records are again read in file order, one file per yield.
                foreach (XmlNode node in pavnodes)
                {
                    if (node.Name == "xml")
                    {
                        switch (node.Attributes["type"].Value)
                        {
                            case "reject":
                                float FloorReflectionDepth = float.Parse(node.Attributes["floorReflection"].Value);
                                float WallReflectionDepth = float.Parse(node.Attributes["wallReflection"].Value);
                                bool IsEnableShadow = bool.Parse(node.Attributes["isEnableShadow"].Value);
                                RejectController.Init.SetReflectionAndShadow(FloorReflectionDepth, WallReflectionDepth, IsEnableShadow);
                                break;
                            case "bodaxian":
                                using (WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(dirpath + "/" + node.Attributes["texturename"].Value)))
                                {
                                    yield return LoadTexture;
                                    if (string.IsNullOrEmpty(LoadTexture.error))
                                    {
                                        // Unlike the 4.0 branch, the bodaxian texture here goes
                                        // through GlobalClass.ApplyTextureOfMips before it is
                                        // named and added to the list.
                                        Texture2D texture = GlobalClass.ApplyTextureOfMips(LoadTexture.texture);
                                        texture.name = node.Attributes["productname"].Value;
                                        BodaxianController.Init.BodaxianList.Add(BodaxianData.GetBodaxianData(node, texture));
                                    }
                                }
                                break;
                            case "zhuan":
                                // The surface is looked up by its saved name before the texture is
                                // read, as in the 4.0 branch.
                                Material zhuan = ModeStaticClass.ModeClass.GetGameObject(node.Attributes["modename"].Value).GetComponent<MeshRenderer>().material;
                                using (WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(dirpath + "/" + node.Attributes["texturename"].Value)))
                                {
                                    yield return LoadTexture;
                                    if (string.IsNullOrEmpty(LoadTexture.error))
                                    {
                                        zhuan.mainTexture = GlobalClass.ApplyTextureOfMips(LoadTexture.texture);
                                        zhuan.mainTexture.name = node.Attributes["productname"].Value;
                                        Vector2 scale = GlobalClass.StringToVector2(node.Attributes["tiling"].Value);
                                        Vector2 offset = GlobalClass.StringToVector2(node.Attributes["offset"].Value);
                                        zhuan.mainTextureScale = scale;
                                        zhuan.mainTextureOffset = offset;
                                        float angle = float.Parse(node.Attributes["angle"].Value);
                                        float openzf = float.Parse(node.Attributes["openzf"].Value);

                                        // The single zhuanfeng attribute is the Vector4 that
                                        // CreatPlanXml read from _ZhuanFeng, and it is set back on
                                        // the same property.
                                        Vector4 zhuanfengscale = GlobalClass.StringToVector4(node.Attributes["zhuanfeng"].Value);
                                        // The zf attribute holds the text CreatPlanXml wrote for
                                        // this surface, which is empty when the surface had no
                                        // HaveZhuanFeng entry; ZhuanFeng.StringToZhuanFeng turns
                                        // it into the value used below.
                                        ZhuanFeng ZF = ZhuanFeng.StringToZhuanFeng(node.Attributes["zf"].Value);

                                        zhuan.SetFloat("_Angle", angle);
                                        zhuan.SetVector("_ZhuanFeng", zhuanfengscale);
                                        zhuan.SetFloat("_OpenZF", openzf);
                                        // With openzf exactly 1 the ZhuanFeng value is applied
                                        // through ZFController; the HaveZhuanFeng entry is
                                        // replaced only when the surface already has one, so this
                                        // branch adds no new keys.
                                        if (openzf == 1)
                                        {
                                            if (ModeStaticClass.ModeClass.HaveZhuanFeng.ContainsKey(node.Attributes["modename"].Value))
                                            {
                                                ModeStaticClass.ModeClass.HaveZhuanFeng[node.Attributes["modename"].Value] = ZF;
                                            }
                                            ZFController.Init.SetZhuanFeng(zhuan, ZF);
                                        }
                                    }
                                    else
                                    {
                                        UguiMessageBox.Show("提示", "还原产品时出错");
                                    }
                                }
                                break;
                            // Same three paths as the 4.0 pinhua case, except that the ZhuanFeng
                            // value is read whole from the zf attribute instead of being built
                            // from index, colour and chamfer.
                            case "pinhua":
                                string ModeName = node.Attributes["modename"].Value;
                                string Name = ModeName.Split('*')[0];
                                if (Name == "ph01")
                                {
                                    using (WWW LoadAsset = new WWW("file://" + GlobalClass.EscapeURL(GlobalClass.GetAssetBunlde_Path() + "/ph01")))
                                    {
                                        yield return LoadAsset;
                                        if (string.IsNullOrEmpty(LoadAsset.error))
                                        {
                                            GameObject pinhua = Instantiate(LoadAsset.assetBundle.LoadAsset("ph01")) as GameObject;
                                            pinhua.SetActive(false);
                                            LoadAsset.assetBundle.Unload(false);
                                            pinhua.name = ModeName;
                                            if (node.Attributes["zhuanjiao"] != null)
                                            {
                                                using (WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(dirpath + "/" + node.Attributes["zhuanjiao"].Value)))
                                                {
                                                    yield return LoadTexture;
                                                    if (string.IsNullOrEmpty(LoadTexture.error))
                                                    {
                                                        pinhua.GetComponent<PinhuaChildPosition>().Zhuanjiao = GlobalClass.ApplyTextureOfMips(LoadTexture.texture);
                                                        pinhua.GetComponent<PinhuaChildPosition>().Zhuanjiao.name = node.Attributes["zjproductname"].Value;
                                                    }
                                                }
                                            }
                                            if (node.Attributes["bodaxian"] != null)
                                            {
                                                using (WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(dirpath + "/" + node.Attributes["bodaxian"].Value)))
                                                {
                                                    yield return LoadTexture;
                                                    if (string.IsNullOrEmpty(LoadTexture.error))
                                                    {
                                                        pinhua.GetComponent<PinhuaChildPosition>().Bodaxian = GlobalClass.ApplyTextureOfMips(LoadTexture.texture);
                                                        pinhua.GetComponent<PinhuaChildPosition>().Bodaxian.name = node.Attributes["bdxproductname"].Value;
                                                    }
                                                }
                                            }
                                            if (node.Attributes["huapian"] != null)
                                            {
                                                using (WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(dirpath + "/" + node.Attributes["huapian"].Value)))
                                                {
                                                    yield return LoadTexture;
                                                    if (string.IsNullOrEmpty(LoadTexture.error))
                                                    {
                                                        pinhua.GetComponent<PinhuaChildPosition>().Huapian = GlobalClass.ApplyTextureOfMips(LoadTexture.texture);
                                                        pinhua.GetComponent<PinhuaChildPosition>().Huapian.name = node.Attributes["hpproductname"].Value;
                                                    }
                                                }
                                            }
                                            pinhua.GetComponent<PinhuaChildPosition>().IsDaZhuanCut = bool.Parse(node.Attributes["dazhuancut"].Value);
                                            Vector3 position = GlobalClass.StringToVector3(node.Attributes["position"].Value);
                                            Vector3 rotation = GlobalClass.StringToVector3(node.Attributes["rotation"].Value);
                                            Vector2 size = GlobalClass.StringToVector2(node.Attributes["size"].Value);
                                            pinhua.transform.position = position;
                                            pinhua.GetComponent<PinhuaChildPosition>().Angle = float.Parse(node.Attributes["angle"].Value);
                                            pinhua.transform.rotation = Quaternion.Euler(rotation);
                                            pinhua.GetComponent<PinhuaChildPosition>().w = size.x;
                                            pinhua.GetComponent<PinhuaChildPosition>().h = size.y;
                                            // ZhuanFeng.StringToZhuanFeng reads back the zf text
                                            // CreatPlanXml wrote from the component's value.
                                            pinhua.GetComponent<PinhuaChildPosition>().ZF = ZhuanFeng.StringToZhuanFeng(node.Attributes["zf"].Value);
                                            pinhua.GetComponent<PinhuaChildPosition>().BodaxianWidth = node.Attributes["bodaxianwidth"] != null ? float.Parse(node.Attributes["bodaxianwidth"].Value) : pinhua.GetComponent<PinhuaChildPosition>().BodaxianWidth;
                                            pinhua.transform.localScale = new Vector3(pinhua.transform.localScale.x, 0.001f, pinhua.transform.localScale.z);
                                            pinhua.SetActive(true);
                                            pinhua.GetComponent<PinhuaChildPosition>().Initialize();
                                            if (node.Attributes["image"] != null)
                                            {
                                                PinhuaController.UserController.PinhuaList.Add(new PinhuaData(ImageTool.LoadTexture2DByPath(dirpath + "/" + node.Attributes["image"].Value, false), pinhua));
                                            }
                                            else
                                            {
                                                PinhuaController.UserController.PinhuaList.Add(new PinhuaData(ImageTool.LoadTexture2DByPath(GlobalClass.GetPinhuaImage_Path() + "/" + Name + ".jpg", false), pinhua));
                                            }
                                        }
                                        else
                                        {
                                            UguiMessageBox.Show("提示", "加载拼花模型失败，文件不存在");
                                        }
                                    }
                                }
                                else if (Name == "ph02")
                                {
                                    using (WWW LoadAsset = new WWW("file://" + GlobalClass.EscapeURL(GlobalClass.GetAssetBunlde_Path() + "/ph02")))
                                    {
                                        yield return LoadAsset;
                                        if (string.IsNullOrEmpty(LoadAsset.error))
                                        {
                                            GameObject pinhua = Instantiate(LoadAsset.assetBundle.LoadAsset("ph02")) as GameObject;
                                            LoadAsset.assetBundle.Unload(false);
                                            pinhua.name = ModeName;
                                            if (node.Attributes["zhuanjiao"] != null)
                                            {
                                                using (WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(dirpath + "/" + node.Attributes["zhuanjiao"].Value)))
                                                {
                                                    yield return LoadTexture;
                                                    if (string.IsNullOrEmpty(LoadTexture.error))
                                                    {
                                                        pinhua.GetComponent<Pinhua2ChildPosition>().Zhuanjiao = GlobalClass.ApplyTextureOfMips(LoadTexture.texture);
                                                        pinhua.GetComponent<Pinhua2ChildPosition>().Zhuanjiao.name = node.Attributes["zjproductname"].Value;
                                                    }
                                                }
                                            }
                                            if (node.Attributes["bodaxian"] != null)
                                            {
                                                using (WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(dirpath + "/" + node.Attributes["bodaxian"].Value)))
                                                {
                                                    yield return LoadTexture;
                                                    if (string.IsNullOrEmpty(LoadTexture.error))
                                                    {
                                                        pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian = GlobalClass.ApplyTextureOfMips(LoadTexture.texture);
                                                        pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian.name = node.Attributes["bdxproductname"].Value;
                                                    }
                                                }
                                            }
                                            if (node.Attributes["bodaxian2"] != null)
                                            {
                                                using (WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(dirpath + "/" + node.Attributes["bodaxian2"].Value)))
                                                {
                                                    yield return LoadTexture;
                                                    if (string.IsNullOrEmpty(LoadTexture.error))
                                                    {
                                                        pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian2 = GlobalClass.ApplyTextureOfMips(LoadTexture.texture);
                                                        pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian2.name = node.Attributes["bdx2productname"].Value;
                                                    }
                                                }
                                            }
                                            if (node.Attributes["huapian"] != null)
                                            {
                                                using (WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(dirpath + "/" + node.Attributes["huapian"].Value)))
                                                {
                                                    yield return LoadTexture;
                                                    if (string.IsNullOrEmpty(LoadTexture.error))
                                                    {
                                                        pinhua.GetComponent<Pinhua2ChildPosition>().Huapian = GlobalClass.ApplyTextureOfMips(LoadTexture.texture);
                                                        pinhua.GetComponent<Pinhua2ChildPosition>().Huapian.name = node.Attributes["hpproductname"].Value;
                                                    }
                                                }
                                            }
                                            pinhua.GetComponent<Pinhua2ChildPosition>().IsDaZhuanCut = bool.Parse(node.Attributes["dazhuancut"].Value);
                                            Vector3 position = GlobalClass.StringToVector3(node.Attributes["position"].Value);
                                            Vector3 rotation = GlobalClass.StringToVector3(node.Attributes["rotation"].Value);
                                            Vector2 size = GlobalClass.StringToVector2(node.Attributes["size"].Value);
                                            pinhua.transform.position = position;
                                            pinhua.GetComponent<Pinhua2ChildPosition>().Angle = float.Parse(node.Attributes["angle"].Value);
                                            pinhua.transform.rotation = Quaternion.Euler(rotation);
                                            pinhua.GetComponent<Pinhua2ChildPosition>().w = size.x;
                                            pinhua.GetComponent<Pinhua2ChildPosition>().h = size.y;
                                            pinhua.GetComponent<Pinhua2ChildPosition>().ZF = ZhuanFeng.StringToZhuanFeng(node.Attributes["zf"].Value);
                                            pinhua.GetComponent<Pinhua2ChildPosition>().BodaxianWidth = node.Attributes["bodaxianwidth"] != null ? float.Parse(node.Attributes["bodaxianwidth"].Value) : pinhua.GetComponent<Pinhua2ChildPosition>().BodaxianWidth;
                                            pinhua.transform.localScale = new Vector3(pinhua.transform.localScale.x, 0.001f, pinhua.transform.localScale.z);
                                            pinhua.SetActive(true);
                                            pinhua.GetComponent<Pinhua2ChildPosition>().Initialize();
                                            if (node.Attributes["image"] != null)
                                            {
                                                PinhuaController.UserController.PinhuaList.Add(new PinhuaData(ImageTool.LoadTexture2DByPath(dirpath + "/" + node.Attributes["image"].Value, false), pinhua));
                                            }
                                            else
                                            {
                                                PinhuaController.UserController.PinhuaList.Add(new PinhuaData(ImageTool.LoadTexture2DByPath(GlobalClass.GetPinhuaImage_Path() + "/" + Name + ".jpg", false), pinhua));
                                            }
                                        }
                                        else
                                        {
                                            UguiMessageBox.Show("提示", "加载拼花模型失败，文件不存在");
                                        }
                                    }
                                }
                                else
                                {
                                    // Same shared loading of the Combination bundles as in the 4.0
                                    // branch, skipping files already kept in TextureAssetBundles.
                                    FileInfo[] BundleFiles = new DirectoryInfo(GlobalClass.GetAssetBunlde_Path() + "/Combination").GetFiles();
                                    foreach (FileInfo BundleFile in BundleFiles)
                                    {
                                        if (!UIController.UIObject.TextureAssetBundles.ContainsKey(BundleFile.Name))
                                        {
                                            WWW LoadAsset = new WWW("file://" + GlobalClass.EscapeURL(BundleFile.FullName));
                                            yield return LoadAsset;
                                            if (string.IsNullOrEmpty(LoadAsset.error))
                                            {
                                                UIController.UIObject.TextureAssetBundles.Add(BundleFile.Name, LoadAsset.assetBundle);
                                            }
                                        }
                                    }
                                    using (WWW LoadAsset = new WWW("file://" + GlobalClass.EscapeURL(GlobalClass.GetAssetBunlde_Path() + "/" + Name)))
                                    {
                                        yield return LoadAsset;
                                        if (string.IsNullOrEmpty(LoadAsset.error))
                                        {
                                            GameObject pinhua = Instantiate(LoadAsset.assetBundle.LoadAsset(Name)) as GameObject;
                                            pinhua.SetActive(false);
                                            LoadAsset.assetBundle.Unload(false);
                                            pinhua.name = ModeName;
                                            for (int i = 0; i < pinhua.GetComponent<MeshRenderer>().materials.Length; i++)
                                            {
                                                if (node.Attributes["texture-" + i.ToString()] != null)
                                                {
                                                    using (WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(dirpath + "/" + node.Attributes["texture-" + i.ToString()].Value)))
                                                    {
                                                        yield return LoadTexture;
                                                        if (string.IsNullOrEmpty(LoadTexture.error))
                                                        {
                                                            pinhua.GetComponent<MeshRenderer>().materials[i].mainTexture = GlobalClass.ApplyTextureOfMips(LoadTexture.texture);
                                                            pinhua.GetComponent<MeshRenderer>().materials[i].mainTexture.name = node.Attributes["productname" + i.ToString()].Value;
                                                        }
                                                        else
                                                        {
                                                            Debug.Log(LoadTexture.error);
                                                        }
                                                    }
                                                }
                                            }
                                            Vector3 position = GlobalClass.StringToVector3(node.Attributes["position"].Value);
                                            Vector3 rotation = GlobalClass.StringToVector3(node.Attributes["rotation"].Value);
                                            float size = float.Parse(node.Attributes["size"].Value);
                                            pinhua.transform.position = position;
                                            pinhua.transform.rotation = Quaternion.Euler(rotation);
                                            pinhua.GetComponent<PinhuaMonomer>().Diameter = size;
                                            pinhua.SetActive(true);
                                            if (node.Attributes["image"] != null)
                                            {
                                                PinhuaController.UserController.PinhuaList.Add(new PinhuaData(ImageTool.LoadTexture2DByPath(dirpath + "/" + node.Attributes["image"].Value, false), pinhua));
                                            }
                                            else
                                            {
                                                PinhuaController.UserController.PinhuaList.Add(new PinhuaData(ImageTool.LoadTexture2DByPath(GlobalClass.GetPinhuaImage_Path() + "/" + Name + ".jpg", false), pinhua));
                                            }
                                        }
                                        else
                                        {
                                            UguiMessageBox.Show("提示", "加载拼花模型失败，文件不存在");
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
                // Starts releasing unreferenced assets and then closes the waiting box at the end
                // of the 7.0 branch.
                Resources.UnloadUnusedAssets();
                UguiWaitingBox.Close();
            }
            else
            {
                // Any version other than 4.0 or 7.0 leaves the scene unchanged and tells the user
                // the plan cannot be used.
                UguiWaitingBox.Close();
                UguiMessageBox.Show("提示", "由于系统功能更新，您当前的方案已经不可用！");
            }
        }
        else
        {
            // The plan.xml read failed, so nothing in the scene is changed and the user is told a
            // file is missing.
            UguiWaitingBox.Close();
            UguiMessageBox.Show("提示", "缺少文件，加载失败");
        }
        // Both request fields are cleared on every path that gets here, so Start will not load
        // this plan again.
        IsLoadPlan = false;
        LoadPlanName = string.Empty;
    }
    /// <summary>
    /// 是否使用产品
    /// </summary>
    /// <returns></returns>
    private bool IsUseProduct()
    {
        // Returns true as soon as any real product is found and false when none is. The order of
        // checks is House surfaces, then Pinhua-layer room children, then bodaxians, then pinhua
        // list entries. The name rules match CreatPavingString, with product lists split by '@'
        // and '$'.
        bool IsUse = false;
        Transform Room = ModeStaticClass.ModeClass.transform.parent;
        //产品
        for (int i = 0; i < Room.childCount; i++)
        {
            GameObject ProductObject = Room.GetChild(i).gameObject;
            // House surfaces count only when their texture kind is one of the five listed and at
            // least one product in the third '@' field passes IsNotDefaultTextrue; for example
            // "常规铺贴@cg01@Default_1" does not count.
            if (ProductObject.layer == LayerMask.NameToLayer("House"))
            {
                string TextureName = ProductObject.GetComponent<MeshRenderer>().material.mainTexture.name;
                string[] Info = TextureName.Split('@');
                if (Info[0] == "不规则铺贴" || Info[0] == "组合铺贴" || Info[0] == "常规铺贴" || Info[0] == "背景墙" || Info[0] == "腰线")
                {
                    // Info[2] must exist for any listed kind, so a matching name with fewer than
                    // two '@' separators throws here.
                    for (int j = 0; j < Info[2].Split('$').Length; j++)
                    {
                        if (IsNotDefaultTextrue(Info[2].Split('$')[j]))
                        {
                            IsUse = true;
                            return IsUse;
                        }
                    }
                }
            }
            else if (ProductObject.layer == LayerMask.NameToLayer("Pinhua"))
            {
                // Any room child on the Pinhua layer counts at once, without a look at its
                // textures.
                IsUse = true;
                return IsUse;
            }
        }
        //波打线
        for (int i = 0; i < BodaxianController.Init.BodaxianList.Count; i++)
        {
            // Bodaxian textures count when a combination name holds a usable product, or when a
            // plain name's first field is non-empty and contains neither Irregular nor Default.
            BodaxianData data = BodaxianController.Init.BodaxianList[i];
            string TextureName = data.LineTexture.name;
            string[] Info = TextureName.Split('@');
            if (Info[0] == "组合铺贴")
            {
                for (int j = 0; j < Info[2].Split('$').Length; j++)
                {
                    if (IsNotDefaultTextrue(Info[2].Split('$')[j]))
                    {
                        IsUse = true;
                        return IsUse;
                    }
                }
            }
            else if (Info[0] != string.Empty && IsNotDefaultTextrue(Info[0]))
            {
                IsUse = true;
                return IsUse;
            }
        }
        //拼花
        for (int i = 0; i < PinhuaController.UserController.PinhuaList.Count; i++)
        {
            GameObject pinhua = PinhuaController.UserController.PinhuaList[i].PinhuaObject;
            // Pinhua pieces are checked slot by slot with the same rules as CreatPavingString,
            // returning at the first usable product.
            switch (pinhua.GetComponent<PinhuaTypeObject>().Type)
            {
                case PinhuaType.oneBodaxian:
                    if (pinhua.GetComponent<PinhuaChildPosition>().Zhuanjiao.name.Contains("组合铺贴"))
                    {
                        string[] list = pinhua.GetComponent<PinhuaChildPosition>().Zhuanjiao.name.Split('@')[2].Split('$');
                        for (int x = 0; x < list.Length; x++)
                        {
                            if (IsNotDefaultTextrue(list[x]))
                            {
                                IsUse = true;
                                return IsUse;
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(pinhua.GetComponent<PinhuaChildPosition>().Zhuanjiao.name))
                    {
                        IsUse = true;
                        return IsUse;
                    }
                    if (pinhua.GetComponent<PinhuaChildPosition>().Bodaxian.name.Contains("组合铺贴"))
                    {
                        string[] list = pinhua.GetComponent<PinhuaChildPosition>().Bodaxian.name.Split('@')[2].Split('$');
                        for (int x = 0; x < list.Length; x++)
                        {
                            if (IsNotDefaultTextrue(list[x]))
                            {
                                IsUse = true;
                                return IsUse;
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(pinhua.GetComponent<PinhuaChildPosition>().Bodaxian.name))
                    {
                        IsUse = true;
                        return IsUse;
                    }
                    if (pinhua.GetComponent<PinhuaChildPosition>().Huapian.name.Contains("组合铺贴"))
                    {
                        string[] list = pinhua.GetComponent<PinhuaChildPosition>().Huapian.name.Split('@')[2].Split('$');
                        for (int x = 0; x < list.Length; x++)
                        {
                            if (IsNotDefaultTextrue(list[x]))
                            {
                                IsUse = true;
                                return IsUse;
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(pinhua.GetComponent<PinhuaChildPosition>().Huapian.name))
                    {
                        IsUse = true;
                        return IsUse;
                    }
                    break;
                case PinhuaType.twoBodaxian:
                    if (pinhua.GetComponent<Pinhua2ChildPosition>().Zhuanjiao.name.Contains("组合铺贴"))
                    {
                        string[] list = pinhua.GetComponent<Pinhua2ChildPosition>().Zhuanjiao.name.Split('@')[2].Split('$');
                        for (int x = 0; x < list.Length; x++)
                        {
                            if (IsNotDefaultTextrue(list[x]))
                            {
                                IsUse = true;
                                return IsUse;
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(pinhua.GetComponent<Pinhua2ChildPosition>().Zhuanjiao.name))
                    {
                        IsUse = true;
                        return IsUse;
                    }
                    if (pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian.name.Contains("组合铺贴"))
                    {
                        string[] list = pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian.name.Split('@')[2].Split('$');
                        for (int x = 0; x < list.Length; x++)
                        {
                            if (IsNotDefaultTextrue(list[x]))
                            {
                                IsUse = true;
                                return IsUse;
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian.name))
                    {
                        IsUse = true;
                        return IsUse;
                    }
                    // Unlike CreatPavingString, Bodaxian2 is checked with the same
                    // combination-first rule as the other slots, not with a whole-name check
                    // first.
                    if (pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian2.name.Contains("组合铺贴"))
                    {
                        string[] list = pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian2.name.Split('@')[2].Split('$');
                        for (int x = 0; x < list.Length; x++)
                        {
                            if (IsNotDefaultTextrue(list[x]))
                            {
                                IsUse = true;
                                return IsUse;
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(pinhua.GetComponent<Pinhua2ChildPosition>().Bodaxian2.name))
                    {
                        IsUse = true;
                        return IsUse;
                    }
                    if (pinhua.GetComponent<Pinhua2ChildPosition>().Huapian.name.Contains("组合铺贴"))
                    {
                        string[] list = pinhua.GetComponent<Pinhua2ChildPosition>().Huapian.name.Split('@')[2].Split('$');
                        for (int x = 0; x < list.Length; x++)
                        {
                            if (IsNotDefaultTextrue(list[x]))
                            {
                                IsUse = true;
                                return IsUse;
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(pinhua.GetComponent<Pinhua2ChildPosition>().Huapian.name))
                    {
                        IsUse = true;
                        return IsUse;
                    }
                    break;
                case PinhuaType.monomer:
                    // Only Unlit/Texture materials count for single-mesh pieces, matching the
                    // materials CreatPlanXml saves textures for.
                    for (int x = 0; x < pinhua.GetComponent<MeshRenderer>().materials.Length; x++)
                    {
                        if (pinhua.GetComponent<MeshRenderer>().materials[x].shader.name == "Unlit/Texture")
                        {
                            if (pinhua.GetComponent<MeshRenderer>().materials[x].mainTexture.name.Contains("组合铺贴"))
                            {
                                string[] list = pinhua.GetComponent<MeshRenderer>().materials[x].mainTexture.name.Split('@')[2].Split('$');
                                for (int y = 0; y < list.Length; y++)
                                {
                                    if (IsNotDefaultTextrue(list[y]))
                                    {
                                        IsUse = true;
                                        return IsUse;
                                    }
                                }
                            }
                            else if (IsNotDefaultTextrue(pinhua.GetComponent<MeshRenderer>().materials[x].mainTexture.name))
                            {
                                IsUse = true;
                                return IsUse;
                            }
                        }
                    }
                    break;
            }
        }
        // Reached only when no check above found a product, so the value here is always false.
        return IsUse;
    }
}

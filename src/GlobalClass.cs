/*
 * Holds app-wide static state and helpers for a Unity app: folders under the persistent data path,
 * XML loaders that fill static lookups, texture resizing and loading, parsing of colour and vector
 * strings, QR images, MD5 and DES hex strings, and a stored device id. Path getters build their
 * strings from UserDataHelper.User_Name and UserDataHelper.Brand, so both must be set before any
 * getter or loader runs. Most loaders fill their collection only while it is still null, so a
 * later user or brand change needs the field reset to null first. Most loaders also catch and log
 * exceptions, which can leave a collection partly filled but non-null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Xml;
using System.Security.Cryptography;
using ZXing;
using ZXing.QrCode;
using UnityEngine.Rendering;

/// <summary>
/// Every member shown is static; inheriting MonoBehaviour lets ClearList call Destroy without
/// qualifying it.
/// </summary>
public class GlobalClass : MonoBehaviour {

	public static string ProOpenSceneName = string.Empty;

	public static string HideSceneName = string.Empty;

	public static string OpenSceneName = "JXKT110";

	public static string UnLoadSceneName = string.Empty;

	public static Color SelectModeColor = Color.green;

	public static float AnimSpeed = 0.3f;

	public static bool IsTouch = true;

	public static Hashtable SceneClicks = new Hashtable();

	private static string _persistentDataPath;

	/// <summary>
	/// Reads Application.persistentDataPath once and reuses it; the platform value is queried again
	/// only while the cached string is null or empty.
	/// </summary>
	public static string persistentDataPath {
		get {
			if(string.IsNullOrEmpty(_persistentDataPath)){
				_persistentDataPath = Application.persistentDataPath;
			}
			return _persistentDataPath;
		}
	}

	public static LoginController.AppTypeEnum App_Type = LoginController.AppTypeEnum.IpadAppStore;

	/// <summary>
	/// Prefixes "u" to the user name, e.g. user "abc" gives "uabc"; SetProductMenuAndContent
	/// matches this against a product's parentid to tell the user's own products from brand
	/// products.
	/// </summary>
	public static string UserProductPid{
		get{
			return "u" + UserDataHelper.User_Name;
		}
	}

	/// <summary>
	/// Rebuilt on every read, so it always carries the current network base and user name.
	/// </summary>
	public static string UpdateUrl { get { return LoginController.NetWorkUrl + "/front/?m=api&a=updatepermissions&username=" + UserDataHelper.User_Name; } }
	public static string AppVersion = "2.1.6";

	/// <summary>
	/// Gives the screen height in a space where the width is scaled to 1024; e.g. 2048×1536 gives
	/// 1536 × 0.5 = 768.
	/// </summary>
	public static float GetScaleSceneHeight(){
		return Screen.height * (1024f / Screen.width);
	}

	/// <summary>
	/// Parses only the text between the first "(" and the first ")", split on commas, and needs at
	/// least four parts, e.g. "RGBA(1, 0, 0, 1)" gives opaque red. With no ")" the Substring length
	/// goes negative and throws.
	/// </summary>
	public static Color StringToColor(string text){
		int _startIndex = text.IndexOf ("(") + 1;
		int _endIndex = text.IndexOf (")");
		string[] _arrs = text.Substring (_startIndex, _endIndex - _startIndex).Split (',');
		return new Color (float.Parse (_arrs [0]), float.Parse (_arrs [1]), float.Parse (_arrs [2]), float.Parse (_arrs [3]));
	}

	/// <summary>
	/// Removes every parenthesis, so "(1,2,3,4)" and "1,2,3,4" parse alike; parts after the fourth
	/// are ignored and fewer than four throw.
	/// </summary>
	public static Vector4 StringToVector4(string text){
		string[] _arrs = text.Replace ("(", string.Empty).Replace (")", string.Empty).Split (',');
		return new Vector4 (float.Parse (_arrs [0]), float.Parse (_arrs [1]), float.Parse (_arrs [2]), float.Parse (_arrs [3]));
	}

	public static Vector3 StringToVector3(string text){
		string[] _arrs = text.Replace ("(", string.Empty).Replace (")", string.Empty).Split (',');
		return new Vector3 (float.Parse (_arrs [0]), float.Parse (_arrs [1]), float.Parse (_arrs [2]));
	}

	public static Vector2 StringToVector2(string text){
		string[] _arrs = text.Replace ("(", string.Empty).Replace (")", string.Empty).Split (',');
		return new Vector2 (float.Parse (_arrs [0]), float.Parse (_arrs [1]));
	}

	/// <summary>
	/// Each getter below checks for its folder and creates it when missing, so the returned path
	/// exists after the call. This one lives under Files/user/&lt;name&gt;, a separate tree from
	/// the User/&lt;name&gt; folders further down.
	/// </summary>
	public static string GetUserProduct_Path () {
		if(!Directory.Exists(persistentDataPath + "/Files/user/" + UserDataHelper.User_Name)){
			Directory.CreateDirectory(persistentDataPath + "/Files/user/" + UserDataHelper.User_Name);
		}
		return persistentDataPath + "/Files/user/" + UserDataHelper.User_Name;
	}

	public static string GetHelp_Path () {
		if(!Directory.Exists(persistentDataPath + "/Files/help")){
			Directory.CreateDirectory(persistentDataPath + "/Files/help");
		}
		return persistentDataPath + "/Files/help";
	}

	/// <summary>
	/// Nested per user and then per brand, so a user who switches brand gets separate ZDYHP and
	/// ZJBDX folders.
	/// </summary>
	public static string GetZDYHP_Path () {
		if(!Directory.Exists(persistentDataPath + "/User/" + UserDataHelper.User_Name + "/" + UserDataHelper.Brand + "/ZDYHP")){
			Directory.CreateDirectory(persistentDataPath + "/User/" + UserDataHelper.User_Name + "/" + UserDataHelper.Brand + "/ZDYHP");
		}
		return persistentDataPath + "/User/" + UserDataHelper.User_Name + "/" + UserDataHelper.Brand + "/ZDYHP";
	}

	public static string GetZJBDX_Path () {
		if(!Directory.Exists(persistentDataPath + "/User/" + UserDataHelper.User_Name + "/" + UserDataHelper.Brand + "/ZJBDX")){
			Directory.CreateDirectory(persistentDataPath + "/User/" + UserDataHelper.User_Name + "/" + UserDataHelper.Brand + "/ZJBDX");
		}
		return persistentDataPath + "/User/" + UserDataHelper.User_Name + "/" + UserDataHelper.Brand + "/ZJBDX";
	}

	public static string GetUserPlan_Path () {
		if(!Directory.Exists(persistentDataPath + "/User/" + UserDataHelper.User_Name + "/Plan")){
			Directory.CreateDirectory(persistentDataPath + "/User/" + UserDataHelper.User_Name + "/Plan");
		}
		return persistentDataPath + "/User/" + UserDataHelper.User_Name + "/Plan";
	}

	public static string GetScene_Path () {
		if(!Directory.Exists(persistentDataPath + "/Files/scene")){
			Directory.CreateDirectory(persistentDataPath + "/Files/scene");
		}
		return persistentDataPath + "/Files/scene";
	}

	/// <summary>
	/// Base folder that the XML loaders join most relative file attributes onto; GetZF_Path returns
	/// the same folder.
	/// </summary>
	public static string GetProduct_Path () {
		if(!Directory.Exists(persistentDataPath + "/Files/" + UserDataHelper.Brand + "/uploadfile")){
			Directory.CreateDirectory(persistentDataPath + "/Files/" + UserDataHelper.Brand + "/uploadfile");
		}
		return persistentDataPath + "/Files/" + UserDataHelper.Brand + "/uploadfile";
	}

	public static string GetXml_Path () {
		if(!Directory.Exists(persistentDataPath + "/Files/" + UserDataHelper.Brand + "/xml")){
			Directory.CreateDirectory(persistentDataPath + "/Files/" + UserDataHelper.Brand + "/xml");
		}
		return persistentDataPath + "/Files/" + UserDataHelper.Brand + "/xml";
	}

	/// <summary>
	/// The root Files folder, which holds the scene, help, Temp, user and per-brand subfolders
	/// returned by the other getters.
	/// </summary>
	public static string GetApp_FilePath () {
		if(!Directory.Exists(persistentDataPath + "/" + "Files")){
			Directory.CreateDirectory(persistentDataPath + "/" + "Files");
		}
		return persistentDataPath + "/" +  "Files";
	}

	public static string GetApp_Temp () {
		if(!Directory.Exists(persistentDataPath + "/Files/Temp")){
			Directory.CreateDirectory(persistentDataPath + "/Files/Temp");
		}
		return persistentDataPath + "/Files/Temp";
	}

	public static string GetBrand_FilePath () {
		if(!Directory.Exists(persistentDataPath + "/" +  "Files/" + UserDataHelper.Brand)){
			Directory.CreateDirectory(persistentDataPath + "/" +  "Files/" + UserDataHelper.Brand);
		}
		return persistentDataPath + "/" +  "Files/" + UserDataHelper.Brand;
	}

	public static string GetUser_FilePath () {
		if(!Directory.Exists(persistentDataPath + "/" +  "User/" + UserDataHelper.User_Name)){
			Directory.CreateDirectory(persistentDataPath + "/" +  "User/" + UserDataHelper.User_Name);
		}
		return persistentDataPath + "/" +  "User/" + UserDataHelper.User_Name;
	}

	public static string GetUser_VRPath () {
		string _path = persistentDataPath + "/" +  "User/" + UserDataHelper.User_Name + "/VR";
		if(!Directory.Exists(_path)){
			Directory.CreateDirectory(_path);
		}
		return _path;
	}

	/// <summary>
	/// Uses GetPath, which does the same exists-or-create step as the inline getters.
	/// </summary>
	public static string GetUser_PrintPath () {
		string _path = persistentDataPath + "/" +  "User/" + UserDataHelper.User_Name + "/Print";
		return GetPath(_path);
	}

	/// <summary>
	/// Directory.CreateDirectory also creates any missing parent folders, so a deep path can be
	/// requested in one call.
	/// </summary>
	public static string GetPath(string path){
		if(!Directory.Exists(path)){
			Directory.CreateDirectory(path);
		}
		return path;
	}



	/// <summary>
	/// The four image getters and GetAssetBunlde_Path share the brand folder; the "assetbunlde"
	/// spelling is part of the on-disk folder name, so it must match what is stored there.
	/// </summary>
	public static string GetPinhuaImage_Path(){
		if(!Directory.Exists(persistentDataPath + "/" + "Files/" + UserDataHelper.Brand + "/assetbunldeimages/Pinhua")){
			Directory.CreateDirectory(persistentDataPath + "/" + "Files/" + UserDataHelper.Brand + "/assetbunldeimages/Pinhua");
		}
		return persistentDataPath + "/" + "Files/" + UserDataHelper.Brand + "/assetbunldeimages/Pinhua";
	}

	public static string GetHuapianImage_Path(){
		if(!Directory.Exists(persistentDataPath + "/" + "Files/" + UserDataHelper.Brand + "/assetbunldeimages/Huapian")){
			Directory.CreateDirectory(persistentDataPath + "/" + "Files/" + UserDataHelper.Brand + "/assetbunldeimages/Huapian");
		}
		return persistentDataPath + "/" + "Files/" + UserDataHelper.Brand + "/assetbunldeimages/Huapian";
	}

	public static string GetZjbdxImage_Path(){
		if(!Directory.Exists(persistentDataPath + "/" + "Files/" + UserDataHelper.Brand + "/assetbunldeimages/ZjBdx")){
			Directory.CreateDirectory(persistentDataPath + "/" + "Files/" + UserDataHelper.Brand + "/assetbunldeimages/ZjBdx");
		}
		return persistentDataPath + "/" + "Files/" + UserDataHelper.Brand + "/assetbunldeimages/ZjBdx";
	}

	public static string GetIrregularImage_Path(){
		if(!Directory.Exists(persistentDataPath + "/" + "Files/" + UserDataHelper.Brand + "/assetbunldeimages/Irregular")){
			Directory.CreateDirectory(persistentDataPath + "/" + "Files/" + UserDataHelper.Brand + "/assetbunldeimages/Irregular");
		}
		return persistentDataPath + "/" + "Files/" + UserDataHelper.Brand + "/assetbunldeimages/Irregular";
	}

	public static string GetConventionImage_Path(){
		if(!Directory.Exists(persistentDataPath + "/" + "Files/" + UserDataHelper.Brand + "/assetbunldeimages/Convention")){
			Directory.CreateDirectory(persistentDataPath + "/" + "Files/" + UserDataHelper.Brand + "/assetbunldeimages/Convention");
		}
		return persistentDataPath + "/" + "Files/" + UserDataHelper.Brand + "/assetbunldeimages/Convention";
	}

	public static string GetAssetBunlde_Path(){
		if(!Directory.Exists(persistentDataPath + "/" + "Files/" + UserDataHelper.Brand + "/assetbunldes")){
			Directory.CreateDirectory(persistentDataPath + "/" + "Files/" + UserDataHelper.Brand + "/assetbunldes");
		}
		return persistentDataPath + "/" + "Files/" + UserDataHelper.Brand + "/assetbunldes";
	}

	/// <summary>
	/// Null means "not loaded yet"; the Set* loaders below test for null before filling.
	/// </summary>
	public static Dictionary<string, ProductData> Products = null;

	public static Dictionary<string, SceneAtData> Scenes = null;

	public static Dictionary<string, VideoData> Videos = null;

	public static Dictionary<string, EffectData> Effects = null;

	public static XmlNodeList ProductMenuNodes;

	/// <summary>
	/// Loads the menu XML, then the brand product XML merged with the user's own product file, and
	/// turns each child of "note" into a ProductData keyed by cid. Each stage runs only while its
	/// field is null.
	/// </summary>
	public static void SetProductMenuAndContent () {
		XmlDocument _xml = new XmlDocument ();
		try{
			if(ProductMenuNodes == null){
				_xml.Load(GetXml_Path() + "/products_menu.xml");
				ProductMenuNodes = _xml.SelectSingleNode("note").ChildNodes;
			}

			if(Products == null){
				Products = new Dictionary<string, ProductData> ();
				_xml.Load(GetXml_Path() + "/products_content.xml");

				//User
				if (File.Exists(GetUserProduct_Path () + "/products_content.xml")) {
					XmlDocument _userDocument = new XmlDocument ();
					_userDocument.Load (GetUserProduct_Path () + "/products_content.xml");
					XmlNodeList _userNodes = _userDocument.SelectSingleNode ("note").ChildNodes;
					for (int i = _userNodes.Count - 1; i >= 0; i--) {
						XmlNode _importNode = _xml.ImportNode (_userNodes [i], true);
						_xml.SelectSingleNode ("note").AppendChild (_importNode);
					}
				}

				XmlNodeList _nodes = _xml.SelectSingleNode("note").ChildNodes;

				foreach(XmlNode _data in _nodes){
					string _cid = _data.Attributes["cid"] != null ? _data.Attributes["cid"].Value : string.Empty;
					string _title = _data.Attributes["title"] != null ? _data.Attributes["title"].Value : string.Empty;
					string _name = _data.Attributes["name"] != null ? _data.Attributes["name"].Value : string.Empty;
					string _proType = _data.Attributes["protype"] != null ? _data.Attributes["protype"].Value : string.Empty;
					string _ptitle = _data.Attributes["ptitle"] != null ? _data.Attributes["ptitle"].Value : string.Empty;
					string _pid = _data.Attributes["parentid"] != null ? _data.Attributes["parentid"].Value : string.Empty;
					// Picks the folder from parentid: for user "abc", parentid "uabc" and src
					// "p.png" give <persistent>/Files/user/abc/p.png; any other parentid uses the
					// brand uploadfile folder.
					string _src = _data.Attributes["src"] != null ? (_pid == UserProductPid? GetUserProduct_Path() : GetProduct_Path ()) + "/" + _data.Attributes ["src"].Value : string.Empty;
					string _bigthumb = _data.Attributes["bigthumb"] != null ? (_pid == UserProductPid? GetUserProduct_Path() : GetProduct_Path ()) + "/" + _data.Attributes ["bigthumb"].Value : string.Empty;
					string _puthumb = _data.Attributes["puthumb"] != null ? (_pid == UserProductPid? GetUserProduct_Path() : GetProduct_Path ()) + "/" + _data.Attributes ["puthumb"].Value : string.Empty;
					string _size = _data.Attributes["size"] != null ? _data.Attributes ["size"].Value : string.Empty; 
					string _banmian = _data.Attributes["banmian"] != null ? _data.Attributes ["banmian"].Value : string.Empty; 
					string _changjing = _data.Attributes["changjing"] != null ? _data.Attributes ["changjing"].Value : string.Empty; 

					// Missing or empty lists become null rather than an empty array, so consumers
					// must check for null.
					string[] _changjings = _data.Attributes["changjings"] == null || string.IsNullOrEmpty(_data.Attributes["changjings"].Value) ? null : _data.Attributes ["changjings"].Value.Split (',');
					string[] _effect = _data.Attributes["effect"] == null || string.IsNullOrEmpty(_data.Attributes["effect"].Value) ? null : _data.Attributes ["effect"].Value.Split (',');
					string[] _video = _data.Attributes["video"] == null || string.IsNullOrEmpty(_data.Attributes["video"].Value) ? null : _data.Attributes ["video"].Value.Split (',');

					// True only when isshow is present and not "0"; a missing attribute gives
					// false, and any other value such as "1" gives true.
					bool _isshow = _data.Attributes ["isshow"] != null ? _data.Attributes["isshow"].Value == "0" ? false : true : false;

					List<string> _xiaoguo = new List<string>();
					// Reads xiaoguo1, xiaoguo2 and so on until the first index that is missing or
					// empty, so with xiaoguo2 absent xiaoguo3 is never read. These paths always
					// use the brand folder, even for user products.
					for(int i=1;i>0;i++){
						if(_data.Attributes["xiaoguo" + i.ToString()] != null && _data.Attributes["xiaoguo" + i.ToString()].Value != string.Empty){

							_xiaoguo.Add(GetProduct_Path () + "/" + _data.Attributes["xiaoguo" + i.ToString()].Value);

						}
						else{
							break;
						}
					}

					List<PeiJian> _peiJian = new List<PeiJian>();
					// Same numbered scan as above; the pn and ps attributes with the same index
					// are optional and default to empty.
					for(int i=1;i>0;i++){
						if(_data.Attributes["peijian" + i.ToString()] != null && _data.Attributes["peijian" + i.ToString()].Value != string.Empty){

							string _pjsrc = GetProduct_Path () + "/" + _data.Attributes["peijian" + i.ToString()].Value;
							string _pjname = _data.Attributes["pn" + i.ToString()] != null ? _data.Attributes["pn" + i.ToString()].Value : string.Empty;
							string _xhgg = _data.Attributes["ps" + i.ToString()] != null ? _data.Attributes["ps" + i.ToString()].Value : string.Empty;

							_peiJian.Add(new PeiJian(_pjsrc, _pjname, _xhgg));
						}
						else{
							break;
						}
					}

					// The first node with a given cid wins. Brand entries are appended before user
					// entries, so they take precedence, and nodes without a cid all share the
					// empty key.
					if(!Products.ContainsKey(_cid)){
						Products.Add (_cid,new ProductData(_cid, _pid, _proType, _title, _name, _src, _puthumb, _bigthumb, _size, _ptitle, _banmian, _changjing, _changjings, _effect, _video, _isshow, _xiaoguo, _peiJian));
					}
				}

			}
		}catch(Exception e){
			// Exceptions are only logged. Products is already non-null by then, so a failure
			// partway leaves a partial dictionary that later calls will not reload; a failure
			// loading the menu skips the products this time.
			Debug.Log (e.Message + "\n" + e.Data);
		}
	}

	public static XmlNodeList SceneTypeNodes;


	/// <summary>
	/// Builds SceneAtData from changjing.xml, keyed by id, first occurrence winning; a missing type
	/// defaults to "0".
	/// </summary>
	public static void SetSceneATContent () {
		XmlDocument _xml = new XmlDocument ();
		try{

			if(Scenes == null){
				Scenes = new Dictionary<string, SceneAtData> ();
				_xml.Load(GetXml_Path() + "/changjing.xml");
				XmlNodeList _nodes = _xml.SelectSingleNode("note").ChildNodes;

				foreach(XmlNode _data in _nodes){
					string _id = _data.Attributes["id"] != null ? _data.Attributes["id"].Value : string.Empty;
					string[] _cids = _data.Attributes["cids"] == null || string.IsNullOrEmpty(_data.Attributes["cids"].Value) ? null : _data.Attributes ["cids"].Value.Split (',');
					string _title = _data.Attributes["title"] != null ? _data.Attributes["title"].Value : string.Empty;
					string _type = _data.Attributes["type"] != null ? _data.Attributes["type"].Value : "0";
					string _cjkj_id = _data.Attributes["cjkj_id"] != null ? _data.Attributes ["cjkj_id"].Value : string.Empty;
					string _cjsx_id = _data.Attributes["cjsx_id"] != null ? _data.Attributes ["cjsx_id"].Value : string.Empty;
					string _cjfg_id = _data.Attributes["cjfg_id"] != null ? _data.Attributes ["cjfg_id"].Value : string.Empty;

					string _minthumb = _data.Attributes["minthumb"] != null ? GetProduct_Path () + "/" + _data.Attributes ["minthumb"].Value : string.Empty;
					string _host = _data.Attributes["host"] != null ? _data.Attributes ["host"].Value : string.Empty;

					// Always six entries in the fixed order f, r, b, l, u, d, each empty when its
					// attribute is missing, so index positions stay stable for consumers.
					string[] _uids = new string[]{
						_data.Attributes["f"] != null ? _data.Attributes["f"].Value : string.Empty, 
						_data.Attributes["r"] != null ? _data.Attributes["r"].Value : string.Empty, 
						_data.Attributes["b"] != null ? _data.Attributes["b"].Value : string.Empty, 
						_data.Attributes["l"] != null ? _data.Attributes["l"].Value : string.Empty, 
						_data.Attributes["u"] != null ? _data.Attributes["u"].Value : string.Empty, 
						_data.Attributes["d"] != null ? _data.Attributes["d"].Value : string.Empty
					};

					if(!Scenes.ContainsKey(_id)){
						Scenes.Add (_id, new SceneAtData(_id, _cids, _title, _type, _minthumb, _cjkj_id, _cjsx_id, _cjfg_id, _host, _uids));
					}
				}
			}

		}catch(Exception e){
			Debug.Log (e.Message + "\n" + e.Data);
		}
	}

	/// <summary>
	/// Builds VideoData from video.xml; both link and minthumb are joined onto the brand uploadfile
	/// folder.
	/// </summary>
	public static void SetVideoContent () {
		XmlDocument _xml = new XmlDocument ();
		try{

			if(Videos == null){
				Videos = new Dictionary<string, VideoData> ();
				_xml.Load(GetXml_Path() + "/video.xml");
				XmlNodeList _nodes = _xml.SelectSingleNode("note").ChildNodes;

				foreach(XmlNode _data in _nodes){
					string _id = _data.Attributes["id"] != null ? _data.Attributes["id"].Value : string.Empty;
					string _name = _data.Attributes["name"] != null ? _data.Attributes["name"].Value : string.Empty;
					string _links = _data.Attributes["link"] != null ? GetProduct_Path () + "/" + _data.Attributes ["link"].Value : string.Empty;
					string _minthumb = _data.Attributes["minthumb"] != null ? GetProduct_Path () + "/" + _data.Attributes ["minthumb"].Value : string.Empty;

					if(!Videos.ContainsKey(_id)){
						Videos.Add (_id, new VideoData(_id, _name, _minthumb, _links));
					}
				}
			}

		}catch(Exception e){
			Debug.Log (e.Message + "\n" + e.Data);
		}
	}

	/// <summary>
	/// Two passes: effectTj.xml first maps id to filepath, then each effect's comma-separated tuji
	/// ids are looked up in that map. Effects is assigned only after the first pass, so a failure
	/// there leaves it null and the next call retries.
	/// </summary>
	public static void SetEffectContent () {
		XmlDocument _xml = new XmlDocument ();
		try{

			if(Effects == null){
				Dictionary<string, string> _effectFileDic = new Dictionary<string, string> ();

				_xml.Load(GetXml_Path() + "/effectTj.xml");
				XmlNodeList _effectNodes = _xml.SelectSingleNode("note").ChildNodes;
				foreach(XmlNode _data in _effectNodes){
					string _id = _data.Attributes["id"] != null ? _data.Attributes["id"].Value : string.Empty;
					string _filePath = _data.Attributes["filepath"] != null ? _data.Attributes["filepath"].Value : string.Empty;

					if(!_effectFileDic.ContainsKey(_id)){
						_effectFileDic.Add (_id,_filePath);
					}
				}

				Effects = new Dictionary<string, EffectData> ();
				_xml.Load(GetXml_Path() + "/effect.xml");
				XmlNodeList _nodes = _xml.SelectSingleNode("note").ChildNodes;

				foreach(XmlNode _data in _nodes){
					string _id = _data.Attributes["id"] != null ? _data.Attributes["id"].Value : string.Empty;
					string _name = _data.Attributes["name"] != null ? _data.Attributes["name"].Value : string.Empty;
					string[] _tujis = _data.Attributes["tuji"] != null ? _data.Attributes["tuji"].Value.Split(',') : new string[0];
					string _minthumb = _data.Attributes["minthumb"] != null ? GetProduct_Path () + "/" + _data.Attributes ["minthumb"].Value : string.Empty;

					List<string> _filePaths = new List<string>();
					// Unknown tuji ids are dropped and order follows the tuji list; e.g. tuji
					// "a,b" with only "a" mapped gives one path. Filepath values are used as
					// stored, not joined onto a folder.
					for(int i = 0;i<_tujis.Length;i++){
						if(_effectFileDic.ContainsKey(_tujis[i])){
							_filePaths.Add (_effectFileDic[_tujis[i]]);
						}
					}

					if(!Effects.ContainsKey(_id)){
						Effects.Add (_id, new EffectData(_id, _name, _minthumb, _filePaths));
					}
				}
			}

		}catch(Exception e){
			Debug.Log (e.Message + "\n" + e.Data);
		}
	}

	public static XmlNodeList PavingMenu = null;

	public static Dictionary<string, PavingData> Pavings = null;

	/// <summary>
	/// The file is loaded before the try, so a missing or malformed file throws to the caller
	/// instead of being logged.
	/// </summary>
	public static void SetPavingData () {
		XmlDocument _xml = new XmlDocument ();
		_xml.Load (GetXml_Path () + "/putieJieShao.xml");
		try{
			if(PavingMenu == null){
				PavingMenu = _xml.SelectNodes("note/dir");
			}

			// Selected on every call even when Pavings is already filled; it is only read inside
			// the null check below.
			XmlNodeList pavingList = _xml.SelectNodes ("note/list");

			if(Pavings == null){
				Pavings = new Dictionary<string, PavingData> ();

				foreach(XmlNode _elm in pavingList){
					string _id = _elm.Attributes["tid"]!=null? _elm.Attributes["tid"].Value : string.Empty;
					string _title = _elm.Attributes["title"] != null ? _elm.Attributes["title"].Value : string.Empty;
					string _minthumb = _elm.Attributes["minthumb"] != null ? GetProduct_Path() + "/" + _elm.Attributes["minthumb"].Value : string.Empty;
					string _parentId = _elm.Attributes["parentid"] != null ? _elm.Attributes["parentid"].Value : string.Empty;

					if(!Pavings.ContainsKey(_id)){
						List<string> _filePaths = new List<string>();
						// Gathers the thumb attribute of every note/xml node whose parentid equals
						// this list entry's tid, in document order.
						XmlNodeList pavingContent = _xml.SelectNodes ("note/xml[@parentid='" + _id + "']");
						Debug.Log (pavingContent.Count);
						foreach(XmlNode _data in pavingContent){
							if(_data.Attributes["parentid"].Value == _id){
								_filePaths.Add(_data.Attributes["thumb"].Value);
							}
						}
						Pavings.Add (_id, new PavingData(_id, _parentId, _title, _minthumb, _filePaths));
					}
				}
			}
		}catch(Exception e){
			Debug.Log (e.Message + "\n" + e.Data);
		}
	}

	public static List<ChamferZFData> ChamferZFList = null;

	public static string GetZF_Path () {
		string _path = persistentDataPath + "/Files/" + UserDataHelper.Brand + "/uploadfile";
		if(!Directory.Exists(_path)){
			Directory.CreateDirectory(_path);
		}
		return _path;
	}

	/// <summary>
	/// Unlike the other loaders, id, title, src and bigimage are required; a node missing any of
	/// them throws, and the catch replaces the list with an empty one, discarding entries already
	/// read.
	/// </summary>
	public static void LoadChamferZFData(){
		if(ChamferZFList == null){
			ChamferZFList = new List<ChamferZFData>();
			XmlDocument _xml = new XmlDocument ();
			try{

				_xml.Load(GetXml_Path() + "/zf.xml");
				XmlNodeList _nodes = _xml.SelectSingleNode("note").ChildNodes;

				foreach(XmlNode _data in _nodes){
					string _id = _data.Attributes["id"].Value;
					string _title = _data.Attributes["title"].Value;
					string _src = GetZF_Path ()+"/" + _data.Attributes["src"].Value;
					string _bigimgsrc = GetZF_Path ()+"/" + _data.Attributes["bigimage"].Value;

					ChamferZFList.Add (new ChamferZFData(_id, _title, _src, _bigimgsrc));
				}

			}catch(Exception e){
				Debug.Log (e.Message);
				ChamferZFList = new List<ChamferZFData>();
			}
		}
	}

	/// <summary>
	/// Reloads on every call and has no catch, so a missing typeclass.xml throws to the caller. The
	/// path is the same folder as GetXml_Path, but this call does not create it.
	/// </summary>
	public static void GetSceneType () {
		XmlDocument _xml = new XmlDocument ();

		_xml.Load(GetBrand_FilePath () + "/xml/typeclass.xml");
		SceneTypeNodes = _xml.SelectSingleNode("note").ChildNodes;
	}

	/// <summary>
	/// Copies the pixels into a new non-mipmapped texture with 16× anisotropic, trilinear
	/// filtering. GetPixels requires a CPU-readable source texture.
	/// </summary>
	public static Texture2D ApplyTextureByTexture (Texture2D tex) {
		int _width = tex.width;
		int _height = tex.height;
		Texture2D _newTex2D = new Texture2D(_width, _height, tex.format, false);
		_newTex2D.anisoLevel = 16;
		_newTex2D.filterMode = FilterMode.Trilinear;
		Color[] _pixs = tex.GetPixels(0, 0, _width, _height);
		_newTex2D.SetPixels(_pixs);
		_newTex2D.Apply();
		return _newTex2D;
	}

	/// <summary>
	/// Same copy, but with a mip chain; the −1.5 bias makes sampling prefer sharper mip levels.
	/// </summary>
	public static Texture2D ApplyTextureOfMips (Texture2D tex) {
		int _width = tex.width;
		int _height = tex.height;
		Texture2D _newTex2D = new Texture2D(_width, _height, tex.format, true);
		_newTex2D.anisoLevel = 16;
		_newTex2D.filterMode = FilterMode.Trilinear;
		_newTex2D.mipMapBias = -1.5f;
		Color[] _pixs = tex.GetPixels (0, 0, _width, _height);
		_newTex2D.SetPixels (_pixs);
		_newTex2D.Apply ();
		return _newTex2D;
	}

	/// <summary>
	/// Scales by PinhuaScale, e.g. a 512×512 texture on a 1024-wide screen becomes 256×256, then
	/// resamples with mipmaps.
	/// </summary>
	public static Texture2D ApplyTextureByTextureOfMips(Texture2D tex){
		int _width = Mathf.FloorToInt (tex.width * PinhuaScale());
		int _height = Mathf.FloorToInt (tex.height * PinhuaScale());

		return ApplyTextureByScale (tex, _width, _height,true);
	}

	/// <summary>
	/// Width 1024 or less gives 0.5, wider screens give 1; e.g. 768 wide gives 0.5 and 2048 wide
	/// gives 1.
	/// </summary>
	public static float PinhuaScale(){
		float _scale = Screen.width / 1024f;
		if (_scale <= 1) {
			return 0.5f;
		} else {
			return 1f;
		}
	}

	/// <summary>
	/// Same width test as PinhuaScale, but returns 2 or 1.5.
	/// </summary>
	public static float IrregularScale(){
		float _scale = Screen.width / 1024f;
		if (_scale <= 1) {
			return 2f;
		} else {
			return 1.5f;
		}
	}

	/// <summary>
	/// Fits the texture inside w×h while keeping its aspect ratio, with both bounds doubled on
	/// screens wider than 1024. E.g. an 800×400 texture with w=h=200 on a 2048-wide screen becomes
	/// 400×200. The sprite pivot is the bottom-left corner.
	/// </summary>
	public static Sprite CreatSprite (Texture2D tex, int w, int h) {
		if(Screen.width > 1024){
			w *= 2;
			h *= 2;
		}
		int _width = 0;
		int _height = 0;
		if(tex.width >= tex.height){
			_width = w;
			_height = Mathf.FloorToInt ((float)tex.height * w / tex.width);
		}else if(tex.width < tex.height){
			_height = h;
			_width = Mathf.FloorToInt ((float)tex.width * h / tex.height);
		}

		Texture2D _newTex2D = ApplyTextureByScale (tex, _width, _height);
		_newTex2D.Apply ();

		return Sprite.Create(_newTex2D, new Rect(0,0,_width,_height), new Vector2(0,0));
	}

	/// <summary>
	/// Resamples pixel by pixel with bilinear lookups at j/width and i/height, so sample points run
	/// from 0 up to just under 1 and the bottom-left edges stay aligned. The cost grows with width
	/// × height.
	/// </summary>
	public static Texture2D ApplyTextureByScale (Texture2D tex, int width, int height) {
		Texture2D _newTex2D = new Texture2D(width, height, tex.format, false);

		for(int i = 0; i < _newTex2D.height; ++i) {
			for(int j = 0; j < _newTex2D.width; ++j) {
				Color _pix = tex.GetPixelBilinear((float)j / _newTex2D.width, (float)i / _newTex2D.height);
				_newTex2D.SetPixel(j, i, _pix);
			}
		}
		_newTex2D.Apply();

		return _newTex2D;
	}

	/// <summary>
	/// Like the overload above, but keeps the source name, sets anisotropic and trilinear
	/// filtering, and applies the −1.5 mip bias only when mips is true. Apply also rebuilds the mip
	/// chain.
	/// </summary>
	public static Texture2D ApplyTextureByScale (Texture2D tex, int width, int height, bool mips) {
		Texture2D _newTex2D = new Texture2D(width, height, tex.format, mips);
		_newTex2D.name = tex.name;
		for(int i = 0; i < _newTex2D.height; ++i) {
			for(int j = 0; j < _newTex2D.width; ++j) {
				Color _pix = tex.GetPixelBilinear((float)j / _newTex2D.width, (float)i / _newTex2D.height);
				_newTex2D.SetPixel(j, i, _pix);
			}
		}
		_newTex2D.anisoLevel = 16;
		if(mips)
			_newTex2D.mipMapBias = -1.5f;
		_newTex2D.filterMode = FilterMode.Trilinear;
		_newTex2D.Apply();

		return _newTex2D;
	}

	/// <summary>
	/// LoadImage resizes the texture to the encoded image's own size, so width and height only set
	/// the placeholder size. A missing file throws from ReadAllBytes.
	/// </summary>
	public static Texture2D LoadTextureByPath(int width, int height, string path){
		byte[] bytes = File.ReadAllBytes(path);
		Texture2D texture = new Texture2D(width, height);
		texture.LoadImage(bytes);
		texture.Apply();
		return texture;
	}

	/// <summary>
	/// Starts from a 1×1 placeholder that LoadImage resizes to the image's dimensions.
	/// </summary>
	public static Texture2D LoadTextureByPath(string path){
		byte[] bytes = File.ReadAllBytes(path);
		Texture2D texture = new Texture2D(1, 1);
		texture.LoadImage(bytes);
		texture.Apply();
		return texture;
	}

	/// <summary>
	///String转换为MD5
	/// </summary>
	/// <param name="EncryptString"></param>
	/// <returns></returns>
	public static string MD5Encrypt(string EncryptString)
	{
		// Hashes the ASCII bytes of the input, so non-ASCII characters become "?" before hashing.
		// The result is 32 lower-case hex characters with no dashes.
		MD5 md5 = new MD5CryptoServiceProvider();
		string _str = string.Empty;
		_str = System.BitConverter.ToString (md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(EncryptString))).Replace("-", String.Empty);  
		return _str.ToLower();  
	}

	/// <summary>
	/// 获取一个Url中某个参数的值
	/// </summary>
	/// <param name="Url">网址</param>
	/// <param name="ParameterName">参数名</param>
	/// <returns></returns>
	public static string GetUrlParameter(string Url,string ParameterName){
		// ParameterName is inserted into the pattern unescaped, matching ignores case, and the
		// value is returned as found, not URL-decoded. E.g. "a.php?m=api&a=x" with "a" skips
		// "a.php" because no "=" follows and returns "x".
		System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"(?:^|\?|&)" + ParameterName + "=([^&]*)(?:&|$)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		System.Text.RegularExpressions.Match Match = reg.Match(Url);
		if (Match.Success)
		{
			return Match.Groups[1].Value;
		}
		else
		{
			return string.Empty;
		}
	}

	public static string EscapeURL(string path){
		return path;
	}

	/// <summary>
	/// 根据长宽比判断设备是否支持Vr  目前主要为iphone6p 支持 其余不支持
	/// </summary>
	/// <returns></returns>
	public static bool IsEnableVR(){
		// Returns true only when width/height exceeds 1.5, e.g. 1920×1080 (1.78) is true and
		// 2048×1536 (1.33) is false. Any portrait screen gives false.
		float _scale = (float)Screen.width / Screen.height;
		return _scale > 1.5f ? true : false;
	}

	/// <summary>
	/// Creats the QR.
	/// </summary>
	/// <returns>The QR.</returns>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	/// <param name="text">Text.</param>
	public static Texture2D CreatQR (int width, int height, string text) {
		// SetPixels32 needs an array of exactly width × height pixels, so Encode is given the
		// texture's own size.
		Texture2D tex = new Texture2D(width, height,TextureFormat.RGB24 , false);
		tex.SetPixels32(Encode(text, tex.width, tex.height));
		tex.Apply();
		return tex;
	}


	public static Color32[] Encode(string textForEncoding, int width, int height)
	{

		// The UTF-8 character set lets non-ASCII text be encoded into the QR symbol.
		var writer = new BarcodeWriter
		{
			Format = BarcodeFormat.QR_CODE,
			Options = new QrCodeEncodingOptions
			{
				CharacterSet="UTF-8",
				Height = height,
				Width = width
			}
		};
		return writer.Write(textForEncoding);
	}

	/// <summary>
	/// 清除列表（产品）
	/// </summary>
	/// <param name="List">List.</param>
	public static void ClearList(RectTransform List){
		// Destroy is deferred to the end of the frame, so indexing by childCount still works here.
		// DetachChildren then unparents them at once so later code sees no children, and
		// UnloadUnusedAssets frees assets no longer referenced.
		for (int i = 0; i < List.childCount; i++) {
			Destroy (List.GetChild (i).gameObject);
		}
		List.DetachChildren ();
		Resources.UnloadUnusedAssets ();
	}

	#region 通过php加密方式解析加密字符
	/// <summary>
	/// 通过php加密方式加密
	/// </summary>
	/// <param name="pToEncrypt"> 待加密文本 </param>
	/// <param name="sKey"> 进行加密的密钥(值为8) </param>
	/// <returns> 加密后的文本 </returns>
	public static string DESEnCodePHP(string pToEncrypt, string sKey = "CHANGEME")
	{
		// The key and IV are both the ASCII bytes of sKey, which DES requires to be exactly 8
		// bytes. With the provider's default CBC mode and PKCS7 padding, the output is upper-case
		// hex, two characters per byte, in multiples of 16 characters.
		DESCryptoServiceProvider des = new DESCryptoServiceProvider(); //实例化加解密类对象

		byte[] inputByteArray = System.Text.Encoding.GetEncoding("UTF-8").GetBytes(pToEncrypt); //转换字符串成字节数组

		//设置密钥及密钥向量
		des.Key = System.Text.Encoding.ASCII.GetBytes(sKey);
		des.IV = System.Text.Encoding.ASCII.GetBytes(sKey);
		System.IO.MemoryStream ms = new System.IO.MemoryStream();
		CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
		cs.Write(inputByteArray, 0, inputByteArray.Length);
		cs.FlushFinalBlock();
		System.Text.StringBuilder ret = new System.Text.StringBuilder();
		foreach (byte b in ms.ToArray())
		{
			ret.AppendFormat("{0:X2}", b);
		}
		return ret.ToString();    //返回加密后的字符串
	}


	/// <summary>
	/// 通过php加密方法解密
	/// </summary>
	/// <param name="pToDecrypt"> 待解密文本 </param>
	/// <param name="sKey"> 加密时使用的密钥(值为8) </param>
	/// <returns> 解密后的文本 </returns>
	public static string DESCodePHP(string pToDecrypt, string sKey)
	{
		// Reverses DESEnCodePHP, taking the same 8-byte key as key and IV. Hex pairs are parsed in
		// either case, a trailing odd character is ignored, and a wrong key or corrupt input
		// throws at FlushFinalBlock.
		DESCryptoServiceProvider des = new DESCryptoServiceProvider(); //实例化加解密类对象

		//将待解密文本转成字节数组
		byte[] inputByteArray = new byte[pToDecrypt.Length / 2];
		for (int x = 0; x < pToDecrypt.Length / 2; x++)
		{
			int i = (Convert.ToInt32(pToDecrypt.Substring(x * 2, 2), 16));
			inputByteArray[x] = (byte)i;
		}

		//设置密钥及密钥向量
		des.Key = System.Text.Encoding.ASCII.GetBytes(sKey);
		des.IV = System.Text.Encoding.ASCII.GetBytes(sKey);


		System.IO.MemoryStream ms = new System.IO.MemoryStream();
		CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
		cs.Write(inputByteArray, 0, inputByteArray.Length);
		cs.FlushFinalBlock();
		return System.Text.Encoding.Default.GetString(ms.ToArray());
	}
	#endregion

	/// <summary>
	/// The first id obtained is stored in DeviceId.txt, so later runs return the stored value. An
	/// empty or missing file causes deviceUniqueIdentifier to be read and written again.
	/// </summary>
	public static string GetDeviceId(){
		string id = string.Empty;
		string _path = persistentDataPath + "/DeviceId.txt";
		if (File.Exists(_path)) {
			id = File.ReadAllText (_path);
		}
		if (id == string.Empty) {
			id = SystemInfo.deviceUniqueIdentifier;
			Debug.Log (id);
			File.WriteAllText (_path, id);
		}
		return id;
	}

}

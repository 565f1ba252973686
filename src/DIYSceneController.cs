/*
 * Builds three groups of filter toggles from the shared scene-type XML nodes and keeps the user's
 * current choices (function space, style, product category, 720 flag, sort order and load class)
 * in private fields. Each toggle handler updates one field and calls LoadSceneList. That method
 * queries matching scene rows, optionally keeps only rows whose scene file does or does not exist
 * under the app file path, wraps them as SceneInformation and hands them to the page. ShowScene
 * queries only when the page is still empty.
 */
using System.Collections;
using System.Xml;
using System.Data;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
public class DIYSceneController : MonoBehaviour {
	public GameObject ScenePanel;
	public DIYScenePage SPage;
	/// <summary>
	/// Filter state passed to DataHelper.SelectSceneByTypeAndStyle; the "all" defaults hold until a
	/// toggle in that group is switched on.
	/// </summary>
	bool Is720=false;
	string FunctionSpace="all";
	string SpaceStyle="all";
	string ProductCate="all";
	string Sort="New";
	/// <summary>
	/// Selects the branch in LoadSceneList; a value other than the three cases listed there yields
	/// an empty list.
	/// </summary>
	string LoadClass = "AllScene";
	public RectTransform FunctionList;
	public RectTransform SpaceStyleList;
	public RectTransform ProductCateList;
	void Start(){
		LoadSceneType ();
	}
	public void ShowScene(){
		ScenePanel.SetActive (true);
		// Reopening the panel keeps the earlier list and filters; only the first show, or an empty
		// page, triggers a query.
		if (SPage.Items.Count == 0) {
			LoadSceneList ();
		}
	}
	public void CloseScene(){
		ScenePanel.SetActive (false);
	}
	public void LoadSceneType(){
		// Fetches the shared type nodes lazily on first use.
		if(GlobalClass.SceneTypeNodes==null)GlobalClass.GetSceneType ();
		foreach(XmlNode node in GlobalClass.SceneTypeNodes){
			// Only parentid 0, 1 and 2 become toggles, one value per target list in the switch
			// below.
			if(node.Attributes["parentid"].Value!="0"&&node.Attributes["parentid"].Value!="1"&&node.Attributes["parentid"].Value!="2")continue;
			GameObject TypeToggle=Instantiate(Resources.Load("Peizhuan/DIYTypeBase")) as GameObject;
			// The handlers read Tog.name as the filter value, so the node id is what reaches the
			// query.
			TypeToggle.name=node.Attributes["id"].Value;
			TypeToggle.transform.Find("Label").GetComponent<Text>().text=node.Attributes["name"].Value;
			TypeToggle.GetComponent<Toggle>().isOn=false;
			switch(node.Attributes["parentid"].Value){
			case "0":
				TypeToggle.GetComponent<Toggle>().group=FunctionList.GetComponent<ToggleGroup>();
				TypeToggle.GetComponent<ToggleValueChange>().ValueChange+=FunctionSpaceChange;
				TypeToggle.transform.SetParent(FunctionList,false);
				break;
			case "1":
				TypeToggle.GetComponent<Toggle>().group=SpaceStyleList.GetComponent<ToggleGroup>();
				TypeToggle.GetComponent<ToggleValueChange>().ValueChange+=SpaceStyleChange;
				TypeToggle.transform.SetParent(SpaceStyleList,false);
				break;
			case "2":
				TypeToggle.GetComponent<Toggle>().group=ProductCateList.GetComponent<ToggleGroup>();
				TypeToggle.GetComponent<ToggleValueChange>().ValueChange+=ProductCateChange;
				TypeToggle.transform.SetParent(ProductCateList,false);
				break;
			}
		}
	}
	/// <summary>
	/// Unlike the handlers below, this reloads on both on and off, because either state is a valid
	/// filter.
	/// </summary>
	public void Change720(Toggle Tog){
		if (Tog.isOn) {
			Tog.GetComponent<ColorAnim>().NormalColor=Color.white;
		} else {
			Tog.GetComponent<ColorAnim>().NormalColor=Color.black;
		}
		Is720=Tog.isOn;
		LoadSceneList ();
	}
	public void SortChange(Toggle Tog){
		if (Tog.isOn) {
			// Locking the on toggle stops the user from switching it off inside its group; when a
			// sibling turns on, this one gets the off call and becomes clickable again. Only the
			// on call reloads, so one switch costs one query.
			Tog.interactable=false;
			// The toggle's name is the sort value passed to the query, so sort toggles must be
			// named with those values.
			Sort=Tog.name;
			LoadSceneList();
		}
		else{
			Tog.interactable=true;
		}
	}
	public void FunctionSpaceChange(Toggle Tog){
		if (Tog.isOn) {
			Tog.interactable=false;
			FunctionSpace=Tog.name;
			LoadSceneList();
		}
		else{
			Tog.interactable=true;
		}
	}
	public void SpaceStyleChange(Toggle Tog){
		if (Tog.isOn) {
			Tog.interactable=false;
			SpaceStyle=Tog.name;
			LoadSceneList();
		}
		else{
			Tog.interactable=true;
		}
	}
	public void ProductCateChange(Toggle Tog){
		if (Tog.isOn) {
			Tog.interactable=false;
			ProductCate=Tog.name;
			LoadSceneList();
		}
		else{
			Tog.interactable=true;
		}
	}
	public void LoadClassChange(Toggle Tog){
		if (Tog.isOn) {
			Tog.interactable=false;
			LoadClass=Tog.name;
			LoadSceneList();
		}
		else{
			Tog.interactable=true;
		}
	}
	public void LoadSceneList(){
		ArrayList items = new ArrayList ();
		DataTable table = DataHelper.SelectSceneByTypeAndStyle(FunctionSpace,SpaceStyle,ProductCate,Is720,Sort);
		switch (LoadClass) {
		case "AllScene":
			for (int i = 0; i < table.Rows.Count; i++) {
				string Scene_ID = table.Rows[i]["id"].ToString();
				string Scene_Number = table.Rows[i]["scene_number"].ToString();
				string Scene_Image = table.Rows[i]["scene_image"].ToString();
				string Scene_Path = table.Rows[i]["scene_path"].ToString();
				string Scene_isTour= table.Rows[i]["scene_istour"].ToString();
				string Scene_Area= table.Rows[i]["scene_area"].ToString();
				items.Add (new SceneInformation(Scene_ID,Scene_Number,Scene_Image,Scene_Path,Scene_isTour,Scene_Area));
			}		
			break;
		case "DownLoad":
			for (int i = 0; i < table.Rows.Count; i++) {
				// Keeps rows whose scene_path exists under the app file path; NotDownload below
				// keeps the rest. With three rows and one file present, DownLoad lists 1 item and
				// NotDownload lists 2.
				if(File.Exists(GlobalClass.GetApp_FilePath()+"/"+table.Rows[i]["scene_path"].ToString())){
				string Scene_ID = table.Rows[i]["id"].ToString();
				string Scene_Number = table.Rows[i]["scene_number"].ToString();
				string Scene_Image = table.Rows[i]["scene_image"].ToString();
				string Scene_Path = table.Rows[i]["scene_path"].ToString();
				string Scene_isTour= table.Rows[i]["scene_istour"].ToString();
				string Scene_Area= table.Rows[i]["scene_area"].ToString();
				items.Add (new SceneInformation(Scene_ID,Scene_Number,Scene_Image,Scene_Path,Scene_isTour,Scene_Area));
				}
			}		
			break;
		case "NotDownload":
			for (int i = 0; i < table.Rows.Count; i++) {
				if(!File.Exists(GlobalClass.GetApp_FilePath()+"/"+table.Rows[i]["scene_path"].ToString())){
				string Scene_ID = table.Rows[i]["id"].ToString();
				string Scene_Number = table.Rows[i]["scene_number"].ToString();
				string Scene_Image = table.Rows[i]["scene_image"].ToString();
				string Scene_Path = table.Rows[i]["scene_path"].ToString();
				string Scene_isTour= table.Rows[i]["scene_istour"].ToString();
				string Scene_Area= table.Rows[i]["scene_area"].ToString();
				items.Add (new SceneInformation(Scene_ID,Scene_Number,Scene_Image,Scene_Path,Scene_isTour,Scene_Area));
				}
			}		
			break;
		}
		// Type is set before SetItems so the page's delete handler knows whether the current list
		// mixes downloaded and missing scenes.
		SPage.Type = LoadClass;
		SPage.SetItems (items);
	}
	public void ShowDownList(){
		DownSceneController.Init.ShowDownSceneList ();
	}
}

/*
 * Shows scene cards in a paged grid four columns wide, sizing the grid to the rows that fit the
 * screen. Cards are filled one per frame from SceneInformation items, with their image, area and a
 * download state read from the file system and DownSceneController. A click opens a downloaded
 * scene from its packed file as an additive scene, or queues a download. Delete removes the file
 * and either flips the card back to its download state or removes the card and shifts the later
 * cards up. The big-image preview uses a cached file in the temp folder or fetches it from the
 * server.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Data;
using DG.Tweening;
public class DIYScenePage : PageListBase
{
	/// <summary>
	/// Subtracted from the available height when counting rows.
	/// </summary>
	public float ParentPadding;
	/// <summary>
	/// Copy of the controller's load class; "AllScene" keeps a card in place after its file is
	/// deleted.
	/// </summary>
	public string Type = string.Empty;
	public override void AdaptiveScreen ()
	{
		GridLayoutGroup Layout = List.GetComponent<GridLayoutGroup>();
		// Available height is the scaled screen height minus this panel's top and bottom offsets
		// and ParentPadding.
		float height = (UICanvesScaler.GetScaleHeight (1.85f) - Mathf.Abs(GetComponent<RectTransform>().offsetMax.y) - Mathf.Abs(GetComponent<RectTransform>().offsetMin.y))-ParentPadding;
		// Rows that fit with trailing spacing, e.g. height 870, cell 200, spacing 20 gives
		// floor(870/220)=3.
		int x = Mathf.FloorToInt(height / (Layout.cellSize.y + Layout.spacing.y));
		Debug.Log (x);
		// The last row needs no trailing spacing, so a leftover taller than one cell adds a row:
		// 870-660=210>200 makes 4 rows, 16 items per page.
		if ((height - (Layout.cellSize.y + Layout.spacing.y) * x) > Layout.cellSize.y)
		{
			x++;
		}
		pageItems = x*4;
		// Width fits exactly four cells, three gaps and the padding; the height below fits x rows
		// and x-1 gaps.
		float width = 4.0f*Layout.cellSize.x+3.0f*Layout.spacing.x+Layout.padding.left+Layout.padding.right;
		height = x*Layout.cellSize.y+(x-1)*Layout.spacing.y+Layout.padding.top+Layout.padding.bottom;
		List.sizeDelta = new Vector2(width,height);
	}
	/// <summary>
	/// 清除Item
	/// </summary>
	/// <param name="Item">Item.</param>
	public override void ClearItem (GameObject Item)
	{
		// Returns the card to a blank, hidden state so a later fill or shift starts from nothing.
		Item.SetActive(false);
		Item.name = "SceneBase";
		Item.transform.Find("SceneNumber").GetComponent<Text>().text = string.Empty;
		Item.transform.Find("DownLoad").gameObject.SetActive (false);
		Item.transform.Find("Delete").gameObject.SetActive (false);
		Item.transform.Find("Waiting").gameObject.SetActive (false);
		Item.transform.Find("SceneImage").GetComponent<RawImage> ().texture = null;
		Item.transform.Find("Area/Text").GetComponent<Text> ().text = string.Empty;
	}
	public override void NextPageAnimation (Transform transform, ChangePageAmimationOnCompleteEvent Complete)
	{
		// Slides the list 1000 units left and calls Complete when the tween ends; ProPageAnimation
		// slides it right.
		List.GetComponent<RectTransform> ().DOLocalMoveX (-1000, AnimSpeed).OnComplete (delegate {
			Complete ();
		});
	}
	public override void ProPageAnimation (Transform transform, ChangePageAmimationOnCompleteEvent Complete)
	{
		List.GetComponent<RectTransform>().DOLocalMoveX(1000,AnimSpeed).OnComplete(delegate {
			Complete();
		});
	}
	public override void SetPageOrItems (ArrayList Items)
	{
		// Stops any fill still running so two coroutines never write the same cards.
		StopCoroutine ("ILoadItems");
		StartCoroutine ("ILoadItems", Items);
	}
	IEnumerator ILoadItems(ArrayList Items){
		// DownSceneUI is cleared here and set again only for a card whose download is in progress.
		DownSceneController.Init.SceneList = List;
		DownSceneController.Init.DownSceneUI = null;
		yield return null;
		// Items.Count must not exceed the number of card objects, since cards are indexed by item
		// position.
		for (int i=0;i<Items.Count;i++){
			GameObjectItems[i].transform.Find("DownLoadPanel").gameObject.SetActive(false);
			SceneInformation Info=(SceneInformation)Items[i];
			try{
				Texture2D ImageTexture=GlobalClass.LoadTextureByPath(GlobalClass.GetApp_FilePath()+"/"+Info.Scene_Image);
				// A visible Delete button later tells Item_Click that the scene is on disk.
				if(File.Exists(GlobalClass.GetApp_FilePath()+"/"+Info.Scene_Path)){
					GameObjectItems[i].transform.Find("DownLoad").gameObject.SetActive (false);
					GameObjectItems[i].transform.Find ("Waiting").gameObject.SetActive (false);
					GameObjectItems[i].transform.Find("Delete").gameObject.SetActive (true);
				}
				else{
					// State mapping used here: -2 shows the download button, 0 or -1 shows
					// waiting, any other value marks this card as the active download and shows
					// its progress panel.
					int DownState=DownSceneController.Init.ExiteId(Info.Scene_ID);
					if(DownState==-2){
						GameObjectItems[i].transform.Find("DownLoad").gameObject.SetActive (true);
						GameObjectItems[i].transform.Find ("Waiting").gameObject.SetActive (false);
					}
					else if(DownState==0||DownState==-1){
						GameObjectItems[i].transform.Find("DownLoad").gameObject.SetActive (false);
						GameObjectItems[i].transform.Find ("Waiting").gameObject.SetActive (true);
					}
					else{
						DownSceneController.Init.DownSceneUI = GameObjectItems[i].GetComponent<RectTransform>();
						GameObjectItems[i].transform.Find("DownLoadPanel").gameObject.SetActive (true);
						GameObjectItems[i].transform.Find("DownLoad").gameObject.SetActive (false);
						GameObjectItems[i].transform.Find("Waiting").gameObject.SetActive (false);
					}
					GameObjectItems[i].transform.Find("Delete").gameObject.SetActive (false);
				}
				// "0" hides the 360 label; any other value shows it.
				if(Info.Istour=="0"){
					GameObjectItems[i].transform.Find("360Label").gameObject.SetActive(false);
				}
				else{
					GameObjectItems[i].transform.Find("360Label").gameObject.SetActive(true);
				}
				GameObjectItems[i].transform.Find("Area").gameObject.SetActive(true);
				GameObjectItems[i].transform.Find("Area/Text").GetComponent<Text>().text = Info.Area+"m²";
				GameObjectItems[i].transform.Find("SceneImage").GetComponent<RawImage> ().texture = ImageTexture;
				// The card name holds the scene id, which the click, delete and big-image handlers
				// read back.
				GameObjectItems[i].name=Info.Scene_ID;
				GameObjectItems[i].transform.Find("SceneNumber")
					.GetComponent<Text>().text = "型号："+Info.Scene_Number;
				GameObjectItems[i].SetActive(true);
			}
			catch(UnityException unityEx){
				Debug.Log(unityEx.Message);
			}
			// One card per frame keeps a large page from stalling a single frame.
			yield return null;
		}
		Resources.UnloadUnusedAssets();
	}
	/// <summary>
	/// 每个Item点击的事件
	/// </summary>
	/// <param name="Item">Item.</param>
	public void Item_Click(GameObject Item){
		// Delete visible means downloaded, so the scene opens; DownLoad visible queues it; a
		// waiting or downloading card ignores the click.
		if (Item.transform.Find ("Delete").gameObject.activeInHierarchy) {
			StartCoroutine(LoadScene(Item));
		} else if (Item.transform.Find ("DownLoad").gameObject.activeInHierarchy) {
			LoadSceneFile(Item.gameObject);
		}
	}
	private void LoadSceneFile(GameObject obj){
		string ID=obj.name;
		// Recovers the bare number by removing the prefix ILoadItems put before it.
		string Number=obj.transform.Find ("SceneNumber").GetComponent<Text> ().text.Replace ("型号：", string.Empty);
		obj.transform.Find ("DownLoad").gameObject.SetActive (false);
		obj.transform.Find ("Delete").gameObject.SetActive (false);
		obj.transform.Find ("Waiting").gameObject.SetActive (true);
		// The card shows waiting before the download is queued.
		DownSceneController.Init.AddDown (ID,Number);
	}
	IEnumerator LoadScene(GameObject obj){
		DataTable table = DataHelper.SelectSceneBySceneId (obj.name);
		string path = "file://" + GlobalClass.EscapeURL(GlobalClass.GetApp_FilePath() + "/" + table.Rows [0] ["scene_path"].ToString ());
		string Name = table.Rows [0] ["scene_number"].ToString ();
		// Clicking a scene whose number is already open does nothing.
		if (Name != GlobalClass.OpenSceneName) {
			UguiWaitingBox.Show ("加载场景...");
			yield return null;
			using (WWW LoadFile = new WWW(path)){
				yield return LoadFile;
				if(string.IsNullOrEmpty(LoadFile.error)){
					// The file is parsed as MySceneFile; a version different from scene_version in
					// the table asks the user to delete and download again.
					MySceneFile msf=PressData.ByteToStruct<MySceneFile>(LoadFile.bytes);
					if(msf.Version==table.Rows [0] ["scene_version"].ToString ()){
						PSBLoadProduct.ParentName=Name;
						SendMessageToServer.SendSceneMessage(table.Rows [0] ["id"].ToString ());
						// The bundle is loaded from the embedded bytes before LoadSceneAsync, so
						// its scene can be loaded by name; the previous open name is kept in
						// ProOpenSceneName.
						PeiZhuanController.SceneTemp =AssetBundle.LoadFromMemory(msf.AbByte);
						GlobalClass.ProOpenSceneName=GlobalClass.OpenSceneName;
						GlobalClass.OpenSceneName = Name;
						yield return SceneManager.LoadSceneAsync(Name,LoadSceneMode.Additive);
					}
					else{
						// The message box closes the waiting box shown above.
						UguiMessageBox.Show("提示","该文件已经更新，是否需要更新？",UguiMessageButtonStyle.OkAndCanel,delegate(UguiMessageButton Ubtn) {
							if(Ubtn==UguiMessageButton.Ok){
								File.Delete(GlobalClass.GetApp_FilePath() + "/" + table.Rows [0] ["scene_path"].ToString ());
								LoadSceneFile(obj);
							}
						});
					}
				}
				else{
					UguiWaitingBox.Close();
					UguiMessageBox.Show("提示","LoadSceneError:"+LoadFile.error);
				}
			}
		}
	}
	public void Delete_Click(GameObject Item){
		UguiMessageBox.Show ("提示", "您确定要删除该场景文件吗", UguiMessageButtonStyle.OkAndCanel, delegate(UguiMessageButton MessageButton) {
			if (MessageButton==UguiMessageButton.Ok){
				string ID=Item.name;
				// The card's position maps to its SceneInformation in Items.
				int SceneIndex=GetIndexInItems(Item);
				try{
					SceneInformation Info=(SceneInformation)Items[SceneIndex];
					File.Delete(GlobalClass.GetApp_FilePath()+"/"+Info.Scene_Path);
					// In the mixed list the card stays and offers download again; in the other
					// lists it is removed.
					if(Type=="AllScene"){
						Item.transform.Find("DownLoad").gameObject.SetActive (true);
						Item.transform.Find("Delete").gameObject.SetActive (false);
					}
					else{
						DeleteItem (Item);
					}
				}
				catch{
					UguiMessageBox.Show("提示","删除失败");
				}						
			}
		});
	}
	/// <summary>
	/// 删除第一个Item
	/// </summary>
	/// <param name="Item">Item.</param>
	public override void DeleteFirstItem (GameObject Item)
	{
		ClearItem (Item);
	}
	/// <summary>
	/// 删除后的位置更新
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="ItemsIndex">Items index.</param>
	public override void DeleteUpdateItems (int index, int ItemsIndex)
	{
		// Moves each card from index on one slot up by copying from the next card, with ItemsIndex
		// advancing alongside i. The last slot is rebuilt from Items by IDeleteUpdateItems; once
		// ItemsIndex passes the end of Items, the current card is cleared and the loop stops.
		// Every shifted card shows Delete and hides DownLoad and Waiting, whatever its source card
		// showed.
		for (int i = index; i < pageItems; i++) {
			if (ItemsIndex < Items.Count) {
				if (i < pageItems - 1) {
					GameObjectItems [i].name = GameObjectItems [i + 1].name;
					GameObjectItems [i].transform.Find ("DownLoad").gameObject.SetActive (false);
					GameObjectItems [i].transform.Find ("Delete").gameObject.SetActive (true);
					GameObjectItems [i].transform.Find ("Waiting").gameObject.SetActive (false);
					GameObjectItems [i].transform.Find ("360Label").gameObject.SetActive (GameObjectItems [i + 1].transform.Find ("360Label").gameObject.activeSelf);
					GameObjectItems [i].transform.Find ("Area").gameObject.SetActive (GameObjectItems [i + 1].transform.Find ("Area").gameObject.activeSelf);
					GameObjectItems [i].transform.Find ("Area/Text").GetComponent<Text> ().text = GameObjectItems [i + 1].transform.Find ("Area/Text").GetComponent<Text> ().text;
					GameObjectItems [i].transform.Find ("SceneNumber").GetComponent<Text> ().text = GameObjectItems [i + 1].transform.Find ("SceneNumber").GetComponent<Text> ().text;
					GameObjectItems [i].transform.Find ("SceneImage").GetComponent<RawImage> ().texture = GameObjectItems [i + 1].transform.Find ("SceneImage").GetComponent<RawImage> ().texture;
				} else {
					StartCoroutine(IDeleteUpdateItems (ItemsIndex));
				}
			} else {
				ClearItem (GameObjectItems [i]);
				break;
			}
			ItemsIndex++;
		}
	}
	IEnumerator IDeleteUpdateItems(int ItemIndex){
		// Fills the last slot from Items, then loads its image from disk a frame later; if the
		// load reports an error, the slot keeps the texture it already had.
		SceneInformation Info=(SceneInformation)Items[ItemIndex];
		GameObjectItems [pageItems - 1].name = Info.Scene_ID;
		if(Info.Istour=="0"){
			GameObjectItems [pageItems - 1].transform.Find ("360Label").gameObject.SetActive(false);
		}
		else{
			GameObjectItems [pageItems - 1].transform.Find ("360Label").gameObject.SetActive(true);
		}
		GameObjectItems [pageItems - 1].transform.Find("SceneNumber")
			.GetComponent<Text>().text = "型号："+Info.Scene_Number;
		GameObjectItems [pageItems - 1].transform.Find("Area").gameObject.SetActive(true);
		GameObjectItems [pageItems - 1].transform.Find("Area/Text").GetComponent<Text>().text = Info.Area+"m²";
		GameObjectItems [pageItems - 1].transform.Find ("DownLoad").gameObject.SetActive (false);
		GameObjectItems [pageItems - 1].transform.Find ("Waiting").gameObject.SetActive (false);
		GameObjectItems [pageItems - 1].transform.Find ("Delete").gameObject.SetActive (true);
		GameObjectItems [pageItems - 1].SetActive (true);
		yield return null;
		WWW LoadTexture=new WWW("file://"+GlobalClass.EscapeURL(GlobalClass.GetApp_FilePath()+"/"+Info.Scene_Image));
		yield return LoadTexture;
		if (string.IsNullOrEmpty(LoadTexture.error)) {
			GameObjectItems[pageItems-1].transform.Find ("SceneImage").GetComponent<RawImage> ().texture =LoadTexture.texture;
		}
		LoadTexture.Dispose();
	}
	/// <summary>
	/// 显示大图
	/// </summary>
	public void ShowBigImage(GameObject Item){
		string Id = Item.name; 
		// Big images are cached per scene id in the temp folder.
		string ImagePath = GlobalClass.GetApp_Temp () + "/" + Id + ".jpg";
		if (File.Exists (ImagePath)) {
			uguiShowProduct.Show ("file://" + GlobalClass.EscapeURL(ImagePath) ,Item.transform.Find ("SceneNumber").GetComponent<Text> ().text);
		} else {
			StartCoroutine (LoadBigImage (Id,ImagePath,Item.transform.Find ("SceneNumber").GetComponent<Text> ().text));
		}
	}
	IEnumerator LoadBigImage(string Id, string ImagePath, string TitleText){
		UguiWaitingBox.Show ("获取数据...");
		WWWForm message = new WWWForm ();
		message.AddField ("a", "showsceneimage");
		message.AddField ("sceneid", Id);
		WWW NetworkObject = new WWW (LoginController.NetworkApi, message);
		yield return NetworkObject;
		UguiWaitingBox.Close ();
		if (string.IsNullOrEmpty (NetworkObject.error)) {
			// A body of "null" from the server is treated as no image found.
			if (NetworkObject.text == "null") {
				UguiMessageBox.Show ("提示", "没有找到文件");
			} else {
				try{
					// Saving the bytes to the cache path means the next request for this id takes
					// the file branch in ShowBigImage.
					File.WriteAllBytes (ImagePath, NetworkObject.bytes);
					uguiShowProduct.Show ("file://" + GlobalClass.EscapeURL(ImagePath) , TitleText);
				}
				catch{
					UguiMessageBox.Show ("提示", "文件获取失败");
				}
			}
		} else {
			UguiMessageBox.Show ("提示", "文件获取失败,请检查网络连接");
		} 
		NetworkObject.Dispose ();
	}
}

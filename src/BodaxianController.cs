/*
 * Drives the workflow for drawing, saving, listing, editing and deleting the Bodaxian entries kept
 * in BodaxianList. CreatBodaxianSumbit adds a DrawWaveLineController to the main camera, and the
 * user then draws with the tool toggles. Save_Click fills the save dialog, and SaveBodaxian builds
 * a BodaxianData from the drawn points. SaveComplete then destroys the drawing objects and the
 * drawing component and restores the camera. Editing follows the same path: EditBodaxian seeds a
 * new drawing from stored points and sets IsModify and BodaxianName, so saving replaces the
 * matching entry instead of adding one. Entries are matched by Name throughout.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using ModeStaticClass;
using UnityEngine.UI;
using UnityEngine.Events;

public class BodaxianController : MonoBehaviour
{

	public GameObject WindowsUI;
	public GameObject BodaxianUI;
	public RectTransform Windows;
	public Material LineMasterial;
	public GameObject EditWindows;
	public RectTransform EditButtonList;
	public GameObject SaveWindows;
	public InputField NameInputField;
	public InputField WidthInputField;
	/// <summary>
	/// Added to the main camera by CreatBodaxianSumbit and destroyed by SaveComplete, so it is only
	/// usable between those two calls.
	/// </summary>
	private DrawWaveLineController DrawInit;

	public List<BodaxianData> BodaxianList = new List<BodaxianData>();

	//放大功能
	public GameObject MagnifyingGlassCamera;
	/// <summary>
	/// Field of view captured when a drawing session starts; SaveComplete writes it back to the
	/// camera.
	/// </summary>
	private float MainFov = 80;
	public GameObject Canvas3D;
	public GameObject MagnifyingGlass;
	public Slider ScaleSlider;

	[Header("编辑波打线属性")]
	public GameObject BodaxianListWindows;
	public RectTransform BodaxianUIList;
	/// <summary>
	/// When true, BodaxianName names the entry being edited; CreatBodaxianSumbit clears both, and
	/// EditBodaxian sets them only after calling it.
	/// </summary>
	public bool IsModify = false;
	string BodaxianName = string.Empty;

	/// <summary>
	/// Set by the first instance to run Awake; later instances leave it unchanged.
	/// BodaxianData.GetBodaxianData reads Canvas3D through it.
	/// </summary>
	public static BodaxianController Init;

	private void Awake()
	{
		if (Init == null)
		{
			Init = this;

			// Without an assigned Canvas3D, an empty object at the origin is made, so every saved
			// entry has a parent transform.
			if(Canvas3D == null)
            {
				Canvas3D = new GameObject();
				Canvas3D.name = "Canvas3D";
				Canvas3D.transform.position = Vector3.zero;
			}
		}
	}

	public void Show()
	{
		WindowsUI.SetActive(false);
		BodaxianUI.SetActive(true);
		UIController.UIObject.QuanjingBtn.isOn = false;
		StartCoroutine(IStart());
	}

	IEnumerator IStart()
	{
		// The window is activated, and its tween of anchored Y to 0 over 0.3 seconds starts one
		// frame later.
		Windows.gameObject.SetActive(true);
		yield return null;
		Windows.DOAnchorPosY(0, 0.3f);
	}

	public void CreatBodaxianSumbit()
	{
		// Clearing edit state here is why EditBodaxian must set IsModify and BodaxianName after
		// calling this method, not before.
		IsModify = false;
		BodaxianName = string.Empty;
		// A session starts only when no DrawWaveLineController is registered; otherwise neither
		// the component nor the windows change.
		if (DrawWaveLineController.Init == null)
		{
			var cameraObject = Camera.main.gameObject;
			DrawInit = cameraObject.AddComponent<DrawWaveLineController>();
			DrawInit.LineMaterial = LineMasterial;
			DrawInit.MainCamera = cameraObject.GetComponent<Camera>();
			MainFov = DrawInit.MainCamera.fieldOfView;

            // In panoramic mode the zoom range is widened to 10–110, and orbit zoom changes are
            // routed to ChangeScaleValue so the slider follows; SaveComplete narrows the range to
            // 50–90.
            if (ModeClass.IsPanoramic)
            {
				DrawInit.MainCamera.GetComponent<CameraOrbit>().MinFieldofview = 10;
				DrawInit.MainCamera.GetComponent<CameraOrbit>().MaxFieldofview = 110;
				DrawInit.MainCamera.GetComponent<CameraOrbit>().ChangeFov = ChangeScaleValue;
            }

			DrawInit.Canvas3D = Canvas3D.transform;

			EditWindows.SetActive(true);
			Windows.gameObject.SetActive(false);
		}
	}

	public void WidthEndEdit()
	{
		// Only empty text or exactly "0" becomes "100"; text such as "00" is kept and later read
		// by int.Parse in SaveBodaxian.
		if (WidthInputField.text == string.Empty || WidthInputField.text == "0")
		{
			WidthInputField.text = "100";
		}
	}

	public void CancelBtn_Click()
	{
		WindowsUI.SetActive(true);
		BodaxianUI.SetActive(false);
	}


	public void ChangeState(Toggle Tog)
	{
		// The active toggle is locked so clicking it again cannot turn it off; SetStateNone
		// unlocks it. Names other than the four cases leave the tool state unchanged.
		Tog.interactable = !Tog.isOn;

		if (Tog.isOn)
		{
			switch (Tog.name)
			{
				case "Brush":
					DrawWaveLineController.SetToolState(ToolsState.Brush);
					break;
				case "Delete":
					DrawWaveLineController.SetToolState(ToolsState.Delete);
					break;
				case "Rotate":
					DrawWaveLineController.SetToolState(ToolsState.Rotate);
					break;
				case "Move":
					DrawWaveLineController.SetToolState(ToolsState.Move);
					break;
			}
		}
	}

	public void ScaleCamera(Slider slider)
	{
		DrawInit.MainCamera.GetComponent<CameraOrbit>().SetFov(slider.value);
	}

	public void ChangeScaleValue(float value)
    {
		ScaleSlider.value = value;
	}

	//保存
	public void Save_Click()
	{
		// Saving needs at least one drawn point.
		if (DrawInit.Points.Count == 0)
		{
			UguiMessageBox.Show("提示", "请先编辑波打线");
			return;
		}
		SetStateNone();
		EditWindows.SetActive(false);
		// For a new entry the width defaults to the selected texture's height, and the name to a
		// count-based default: with 2 entries it ends in "3". For an edit the name is locked
		// because entries are found by name.
		if (!IsModify)
		{
			WidthInputField.text = TextureController.UserTexture.SelectTexture.height.ToString();
			NameInputField.readOnly = false;
			NameInputField.text = "波打线" + (BodaxianList.Count + 1).ToString();
		}
		else
		{

			for (int i = 0; i < BodaxianList.Count; i++)
			{
				if (BodaxianList[i].Name == BodaxianName)
				{
					WidthInputField.text = BodaxianList[i].Height.ToString();
					break;
				}
			}

			NameInputField.text = BodaxianName;
			NameInputField.readOnly = true;
		}
		SaveWindows.SetActive(true);
	}

	/// <summary>
	/// 按钮全部置空
	/// </summary>
	private void SetStateNone()
	{
		// Every toggle under EditButtonList that is on is switched off and unlocked, and then the
		// tool state goes to None.
		for (int i = 0; i < EditButtonList.childCount; i++)
		{
			Toggle tg = EditButtonList.GetChild(i).GetComponent<Toggle>();
			if (tg != null)
			{
				if (tg.isOn)
				{
					tg.isOn = false;
					tg.interactable = true;
				}
			}
		}

		MagnifyingGlass.SetActive(false);
		DrawWaveLineController.SetToolState(ToolsState.None);
	}

	public void SaveBodaxian()
	{
		if (NameInputField.text != string.Empty)
		{
			if (!IsModify)
			{
				// The name is checked for uniqueness only for new entries. The up vector comes
				// from the first drawn line, and the width from int.Parse of the field.
				if (!DataTools.ExistsName(BodaxianList, NameInputField.text))
				{
					BodaxianList.Add(new BodaxianData(NameInputField.text, DrawInit.GetPointsPositions(), TextureController.UserTexture.SelectTexture, int.Parse(WidthInputField.text), DrawInit.Lines[0].Up, DrawInit.IsClosed, Canvas3D.transform));
				}
				else
				{
					UguiMessageBox.Show("提示", "名称已存在");
					return;
				}
			}
			else
			{
				// The entry is replaced at the same index, keeping its texture, Up and Canvas3D.
				// The constructor rebuilds the mesh, since EditBodaxian destroyed the old one.
				for (int i = 0; i < BodaxianList.Count; i++)
				{
					if (BodaxianList[i].Name == BodaxianName)
					{
						BodaxianList[i] = new BodaxianData(BodaxianName, DrawInit.GetPointsPositions(), BodaxianList[i].LineTexture, int.Parse(WidthInputField.text), BodaxianList[i].Up, DrawInit.IsClosed, BodaxianList[i].Canvas3D);
						SaveComplete();
						break;
					}
				}
			}
			SaveComplete();
		}
		else
		{
			UguiMessageBox.Show("提示", "名称不能为空");
		}
	}

	/// <summary>
	/// 保存完清楚数据
	/// </summary>
	private void SaveComplete()
	{
		// Teardown restores the field of view and the panoramic zoom range. It destroys every
		// point and line object, clears both lists and removes the component, so the next session
		// adds a fresh one.
		NameInputField.text = string.Empty;
		DrawInit.MainCamera.fieldOfView = MainFov;
		if (ModeClass.IsPanoramic)
		{
			DrawInit.MainCamera.GetComponent<CameraOrbit>().MinFieldofview = 50;
			DrawInit.MainCamera.GetComponent<CameraOrbit>().MaxFieldofview = 90;
		}
		for (int i = 0; i < DrawInit.Points.Count; i++)
		{
			Destroy(DrawInit.Points[i].PointGO);
		}

		for (int i = 0; i < DrawInit.Lines.Count; i++)
		{
			Destroy(DrawInit.Lines[i].LineGO);
		}
		DrawInit.Points.Clear();
		DrawInit.Lines.Clear();
		Destroy(DrawInit);

		SaveWindows.SetActive(false);
		BodaxianUI.SetActive(false);
		WindowsUI.SetActive(true);
		UIController.UIObject.QuanjingBtn.isOn = true;
	}

	public void Save_Cancel()
	{
		EditWindows.SetActive(true);
		SaveWindows.SetActive(false);
	}

	public void QuitEdit()
	{
		// On confirm, a new drawing is discarded. While editing, the entry is rebuilt from the
		// current drawing with its stored height.
		UguiMessageBox.Show("提示", "您确定要退出自定义波打线功能吗？", UguiMessageButtonStyle.OkAndCanel, (UBtn) =>
		 {
			 if (UBtn == UguiMessageButton.Ok)
			 {
				 SetStateNone();
				 EditWindows.SetActive(false);
				 if (!IsModify)
				 {
					 SaveComplete();
				 }
				 else
				 {
					 for (int i = 0; i < BodaxianList.Count; i++)
					 {
						 if (BodaxianList[i].Name == BodaxianName)
						 {
							 BodaxianList[i] = new BodaxianData(BodaxianName, DrawInit.GetPointsPositions(), BodaxianList[i].LineTexture, BodaxianList[i].Height, BodaxianList[i].Up, DrawInit.IsClosed, BodaxianList[i].Canvas3D);
							 SaveComplete();
							 break;
						 }
					 }
				 }
			 }
		 });
	}

	/// <summary>
	/// 查看波打线界面
	/// </summary>
	public void ShowBodaxianListWindows()
	{
		Windows.gameObject.SetActive(false);
		BodaxianListWindows.SetActive(true);
		// The list is rebuilt from scratch; each "Item" prefab is named after its entry so
		// DeleteBodaxian and EditBodaxian can find it by Item.name.
		GlobalClass.ClearList(BodaxianUIList);
		for (int i = 0; i < BodaxianList.Count; i++)
		{
			GameObject TempChild = Instantiate(Resources.Load("Item")) as GameObject;
			TempChild.name = BodaxianList[i].Name;
			TempChild.transform.Find("Name").GetComponent<Text>().text = BodaxianList[i].Name;
			TempChild.transform.Find("Delete").GetComponent<UIEvent>().OnClick += DeleteBodaxian;
			TempChild.transform.Find("Edit").GetComponent<UIEvent>().OnClick += EditBodaxian;
			TempChild.transform.SetParent(BodaxianUIList, false);
		}
	}

	public void CloseBodaxianListWindows()
	{
		Windows.gameObject.SetActive(true);
		BodaxianListWindows.SetActive(false);
	}

	/// <summary>
	/// 删除波打线按钮
	/// </summary>
	/// <param name="Item"></param>
	public void DeleteBodaxian(GameObject Item)
	{
		// The first entry with a matching name is removed along with its scene object, and the
		// list item is destroyed even when nothing matched.
		for (int i = 0; i < BodaxianList.Count; i++)
		{
			if (BodaxianList[i].Name == Item.name)
			{
				BodaxianList[i].DeleteBodaxian();
				BodaxianList.RemoveAt(i);
				break;
			}
		}
		Destroy(Item);
	}

	public void EditBodaxian(GameObject Item)
	{
		BodaxianListWindows.SetActive(false);
		// Starts a session first, then destroys the stored mesh and seeds the drawing with the
		// stored points, up vector and closed flag.
		CreatBodaxianSumbit();
		for (int i = 0; i < BodaxianList.Count; i++)
		{
			if (BodaxianList[i].Name == Item.name)
			{
				BodaxianList[i].EditBodaxian();
				DrawInit.Reset(BodaxianList[i].Points, BodaxianList[i].Up, BodaxianList[i].IsClose);
				break;
			}
		}
		BodaxianName = Item.name;
		IsModify = true;
	}

	/// <summary>
	/// 换肤调用
	/// </summary>
	public void ChangeTexture(GameObject target, Texture2D Tex)
	{
		// Entry objects are named after the entry, so a clicked scene object's name finds its
		// data.
		for (int i = 0; i < BodaxianList.Count; i++)
		{
			if (BodaxianList[i].Name == target.name)
			{
				BodaxianList[i].ChangeTexture(Tex);
				break;
			}
		}
	}
}

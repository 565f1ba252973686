/*
 * Holds one Bodaxian's points, texture, height, up vector and closed flag, and builds its single
 * mesh object under Canvas3D. The constructor stores the values and calls CreatBodaxian. That
 * method makes one LineData2 segment per pair of neighbouring points, trims the corners with
 * LineCorner, and merges the segments into one mesh with a renderer and collider. GetXMLString and
 * GetBodaxianData write and read the same attributes. DeleteBodaxian and EditBodaxian both destroy
 * only the scene object.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class BodaxianData
{
	#region 波打线
    /// <summary>
    /// 波打线的属性
    /// </summary>
    public List<Vector3> Points;//顶点坐标点
	/// <summary>
	/// Only filled during CreatBodaxian and cleared once the corners are done.
	/// </summary>
	private List<LineData2> BodaxianLines;//Mesh
	public string Name;//波打线名称
	public Texture2D LineTexture;//贴图
	public Transform Canvas3D;//Canvas3D
	public float Height;//高度
	public bool IsClose;//头尾是否相连
	public Vector3 Up;
	private GameObject BodaxianGO;//波打线物体

    public BodaxianData(string _name, List<Vector3> _points, Texture2D _texture,float _height,Vector3 _up,bool _isclose,Transform _canvas3D)
    {
        Name = _name;
        Points = _points;
        LineTexture = _texture;
        Height = _height;
        Up = _up;
        IsClose = _isclose;
		Canvas3D = _canvas3D;
		CreatBodaxian();
    }
	#endregion

    public void CreatBodaxian()
    {
		BodaxianGO = new GameObject(Name);
		BodaxianGO.layer = LayerMask.NameToLayer("House");
		BodaxianGO.tag = "bodaxian";
		BodaxianGO.transform.SetParent(Canvas3D);
		BodaxianLines = new List<LineData2>();
		// One material serves every segment and the merged mesh. Tiling is 1000 over the texture
		// size, so a 500-pixel-wide texture gives an X scale of 2.
		Material TempMat = new Material(Shader.Find("MyShader/Zhuan"));
		TempMat.color = Color.white;
		TempMat.mainTexture = LineTexture;
		float scaleX = 1000.0f / LineTexture.width;
		float scaleY = 1000.0f / LineTexture.height;
		TempMat.mainTextureScale = new Vector2(scaleX, scaleY);
		// Segment i runs from point i, so BodaxianLines[i] is the segment just added. With 4
		// points, an open line gets 3 segments; a closed one gets a fourth from Points[3] to
		// Points[0], and both of its ends are cornered.
		for (int i = 0; i < Points.Count; i++)
		{
			if (i == Points.Count - 1)
			{
				if (IsClose)
				{
					BodaxianLines.Add(new LineData2(Points[i], Points[0], TempMat, Height / 1000.0f, BodaxianGO.transform, Up));
					BodaxianLines[i].LineGO.layer = LayerMask.NameToLayer("House");
					BodaxianLines[i].LineGO.tag = "bodaxian";
					LineCorner(BodaxianLines, Points[i]);
					LineCorner(BodaxianLines, Points[0]);
				}
			}
			else
			{
				BodaxianLines.Add(new LineData2(Points[i], Points[i + 1], TempMat, Height / 1000.0f, BodaxianGO.transform, Up));
				BodaxianLines[i].LineGO.layer = LayerMask.NameToLayer("House");
				BodaxianLines[i].LineGO.tag = "bodaxian";
				LineCorner(BodaxianLines, Points[i]);
			}
		}
		// Only the list is cleared; the segment objects remain children until they are merged
		// below.
		BodaxianLines.Clear();

		MeshFilter[] meshFilters = BodaxianGO.GetComponentsInChildren<MeshFilter>();
		CombineInstance[] combine = new CombineInstance[meshFilters.Length];

		// Each child mesh is baked with its world matrix, and Destroy is deferred to the end of
		// the frame, so its shared mesh is still readable for CombineMeshes.
		for (int i = 0; i < meshFilters.Length; i++)
		{
			combine[i].mesh = meshFilters[i].sharedMesh;
			combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
			Object.Destroy(meshFilters[i].gameObject);
		}
		MeshFilter filter = BodaxianGO.GetComponent<MeshFilter>();
		if (filter == null)
		{
			filter = BodaxianGO.AddComponent<MeshFilter>();
		}
		// CombineMeshes with true, true merges everything into one submesh using the stored
		// matrices.
		filter.mesh = new Mesh();
		BodaxianGO.GetComponent<MeshFilter>().mesh.CombineMeshes(combine, true, true);
		BodaxianGO.gameObject.SetActive(true);

		MeshRenderer render = BodaxianGO.GetComponent<MeshRenderer>();
		if (render == null)
		{
			render = BodaxianGO.AddComponent<MeshRenderer>();
		}
		render.material = TempMat;
		BodaxianGO.AddComponent<MeshCollider>();
	}

	/// <summary>
	/// 换肤
	/// </summary>
	/// <param name="Tex"></param>
	public void ChangeTexture(Texture2D Tex)
	{
		LineTexture = Tex;
		// Uses the same tiling rule as CreatBodaxian on the renderer's material.
		var TempMat = BodaxianGO.GetComponent<MeshRenderer>().material;
		TempMat.mainTexture = LineTexture;
		float scaleX = 1000.0f / LineTexture.width;
		float scaleY = 1000.0f / LineTexture.height;
		TempMat.mainTextureScale = new Vector2(scaleX, scaleY);
	}

	/// <summary>
	/// 波打线转角
	/// </summary>
	/// <param name="lines"></param>
	/// <param name="point"></param>
	private void LineCorner(List<LineData2> lines, Vector3 point)
	{
		// A temporary object whose up axis is Up gives a frame; the end points are intersected in
		// that frame and converted back.
		GameObject tempTrans = new GameObject();
		tempTrans.transform.up = Up;
		Transform TempUp = tempTrans.transform;

		List<LineData2> CornerLines = new List<LineData2>();
		// A segment ending at the point is marked reversed (incoming), and one starting there is
		// marked not reversed (outgoing).
		for (int i = 0; i < lines.Count; i++)
		{
			if (lines[i].EndPoint == point)
			{
				lines[i].IsReverse = true;
				CornerLines.Add(lines[i]);
			}
			else if (lines[i].StartPoint == point)
			{
				lines[i].IsReverse = false;
				CornerLines.Add(lines[i]);
			}
		}
		// A corner is only trimmed where exactly two segments meet. Line1 is put first as the
		// incoming segment, Line2 as the outgoing one.
		if (CornerLines.Count == 2)
		{
			LineData2 Line1 = CornerLines[0];
			LineData2 Line2 = CornerLines[1];

			if (!CornerLines[0].IsReverse)
			{
				Line1 = CornerLines[1];
				Line2 = CornerLines[0];
			}
			Vector3 point1 = TempUp.InverseTransformPoint(Line1.GetPointWorldSpace(Line1.p0));
			Vector3 point2 = TempUp.InverseTransformPoint(Line1.GetPointWorldSpace(Line1.p3));
			Vector3 point3 = TempUp.InverseTransformPoint(Line2.GetPointWorldSpace(Line2.p0));
			Vector3 point4 = TempUp.InverseTransformPoint(Line2.GetPointWorldSpace(Line2.p3));

			Vector3 jiaodian;
			// When the two segment lines intersect, Line1's end and Line2's start move to that
			// point; otherwise both ends are reset.
			if (LineData.IntersectionPoint(point1, point2, point3, point4, out jiaodian))
			{
				Line1.p3 = Line1.GetPointLocalSpace(TempUp.TransformPoint(jiaodian));
				Line2.p0 = Line2.GetPointLocalSpace(TempUp.TransformPoint(jiaodian));
			}
			else
			{
				Line1.ResetPosition("P3");
				Line2.ResetPosition("P0");
			}
			Line1.ChangeVertices();
			Line2.ChangeVertices();
		}
		Object.Destroy(tempTrans);
	}

	/// <summary>
	/// 删除波打线
	/// </summary>
	public void DeleteBodaxian()
    {
		Object.Destroy(BodaxianGO);
    }

	/// <summary>
	/// 编辑波打线
	/// </summary>
	public void EditBodaxian()
    {
		Object.Destroy(BodaxianGO);
	}

    /// <summary>
    /// 获取波打线信息字符串
    /// </summary>
    /// <param name="Index"></param>
    /// <returns></returns>
    public string GetXMLString(int Index)
    {
		// The points are put in place of the points='List' placeholder afterwards; the name is
		// escaped, since the user may type quotes or ampersands in it.
		var str = "<xml type='bodaxian' points='List' texturename='bodaxian" + Index + ".jpg' bodaxianname='" + System.Security.SecurityElement.Escape(Name) + "' height='" + Height + "' up='"+Up.ToString("0.000")+"' isclose='"+IsClose.ToString()+"' productname='"+LineTexture.name+"'/>";
		// Points[0] is read directly, so at least one point is needed. Points use three decimals
		// joined by '*', and Index 3 gives the texture name bodaxian3.jpg.
		var PointStr = Points[0].ToString("0.000");
		for (int i = 1; i < Points.Count; i++)
        {
			PointStr += ("*" + Points[i].ToString("0.000"));
		}
		str = str.Replace("points='List'", "points='" + PointStr + "'");
		return str;
	}

	/// <summary>
	/// Inverse of GetXMLString. The texture comes from the caller, and Canvas3D from
	/// BodaxianController.Init, so the controller must have run Awake first; construction builds
	/// the mesh at once.
	/// </summary>
	public static BodaxianData GetBodaxianData(XmlNode Node, Texture2D Tex)
	{
		string BodaxianName = Node.Attributes["bodaxianname"].Value;
		float BodaxianHeight = float.Parse(Node.Attributes["height"].Value);
		Vector3 Up = GlobalClass.StringToVector3(Node.Attributes["up"].Value);
		bool IsClose = bool.Parse(Node.Attributes["isclose"].Value);

		List<Vector3> Points = new List<Vector3>();
		string[] PointStrings = Node.Attributes["points"].Value.Split('*');
		for (int i = 0; i < PointStrings.Length; i++)
		{
			Points.Add(GlobalClass.StringToVector3(PointStrings[i]));
		}

        return new BodaxianData(BodaxianName,Points,Tex,BodaxianHeight,Up,IsClose, BodaxianController.Init.Canvas3D.transform);
	}
}

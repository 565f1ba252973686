using UnityEngine;

/// <summary>
/// 波打线的一段：从起点到终点、宽 Width 米的一条，贴在法线为 Up 的面上，位于画线的右边。
/// In LineGO's own space the drawn line runs along z from 0 to its length and the strip lies on
/// +x; p0 and p3 are the outer corners at the start and at the end, which a corner can move to
/// the mitre point (ResetPosition puts them back square). The texture repeats by the metre.
/// </summary>
public class LineData2
{
    public GameObject LineGO;
    public Vector3 StartPoint;
    public Vector3 EndPoint;
    public Vector3 Up;
    /// <summary>
    /// 这一段是否终止于正在处理的转角点
    /// </summary>
    public bool IsReverse { get; set; }
    public Vector3 p0 { get; set; }
    public Vector3 p3 { get; set; }

    private float Width;
    private float Length;
    private Mesh LineMesh;

    public LineData2(Vector3 _start, Vector3 _end, Material _mat, float _width, Transform _parent, Vector3 _up)
    {
        StartPoint = _start;
        EndPoint = _end;
        Up = _up;
        Width = _width;
        Length = Vector3.Distance(_start, _end);
        LineGO = new GameObject("Line");
        LineGO.transform.SetParent(_parent);
        LineGO.transform.position = _start;
        LineGO.transform.rotation = Quaternion.LookRotation(_end - _start, _up);
        LineMesh = new Mesh();
        LineGO.AddComponent<MeshFilter>().mesh = LineMesh;
        LineGO.AddComponent<MeshRenderer>().material = _mat;
        ResetPosition("P0");
        ResetPosition("P3");
        ChangeVertices();
    }

    public Vector3 GetPointWorldSpace(Vector3 point)
    {
        return LineGO.transform.TransformPoint(point);
    }

    public Vector3 GetPointLocalSpace(Vector3 point)
    {
        return LineGO.transform.InverseTransformPoint(point);
    }

    /// <summary>
    /// 外角恢复为直角：P0 起点，P3 终点
    /// </summary>
    public void ResetPosition(string name)
    {
        if (name == "P0")
        {
            p0 = new Vector3(Width, 0, 0);
        }
        else if (name == "P3")
        {
            p3 = new Vector3(Width, 0, Length);
        }
    }

    /// <summary>
    /// 按 p0、p3 重建网格
    /// </summary>
    public void ChangeVertices()
    {
        LineMesh.Clear();
        LineMesh.vertices = new Vector3[] { Vector3.zero, p0, p3, new Vector3(0, 0, Length) };
        LineMesh.uv = new Vector2[] { Vector2.zero, new Vector2(p0.z, Width), new Vector2(p3.z, Width), new Vector2(Length, 0) };
        LineMesh.triangles = new int[] { 0, 3, 2, 0, 2, 1 };
        LineMesh.RecalculateNormals();
        LineMesh.RecalculateBounds();
    }
}

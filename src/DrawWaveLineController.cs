/*
 * Builds a polyline of points on a room surface and keeps its drawn objects in step with it. The
 * static tool state set by SetToolState decides what a gesture does: a release without a drag adds
 * or deletes a point, while a drag turns or moves all points. Points holds positions with their
 * quad objects, and Lines holds the segments; AddPoint appends only the newest segment, and
 * RebuildLines rebuilds them all after a delete, move, turn, close or Reset. MainCamera, Canvas3D
 * and LineMaterial are set from outside before use, and Up, fixed by the first point or by Reset,
 * is the normal for every point, segment, move and turn.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 画波打线：挂在房间的主摄像机上。画笔点中墙面或地面加一个点和到它的一段，点回第一个点闭合；
/// 删除去掉点中的点；旋转和移动转动、移动整个画的线。
/// The drawing lies on the plane of the first point's surface (Up is its normal). Points and
/// lines are picked by their place on screen, and moving and turning work on that plane.
/// </summary>
public class DrawWaveLineController : MonoBehaviour
{
    /// <summary>
    /// Position is what the segments are built from; PointGO is moved to match it.
    /// </summary>
    public class Point
    {
        public Vector3 Position;
        public GameObject PointGO;
    }

    /// <summary>
    /// Set in Awake and cleared on destroy only while it still refers to this instance.
    /// </summary>
    public static DrawWaveLineController Init;

    [System.NonSerialized]
    public Material LineMaterial;
    [System.NonSerialized]
    public Camera MainCamera;
    [System.NonSerialized]
    public Transform Canvas3D;
    [System.NonSerialized]
    public List<Point> Points = new List<Point>();
    [System.NonSerialized]
    public List<LineData2> Lines = new List<LineData2>();
    /// <summary>
    /// When set, RebuildLines adds a segment from the last point back to the first; it is cleared
    /// whenever fewer than three points remain.
    /// </summary>
    [System.NonSerialized]
    public bool IsClosed = false;

    //画的线和点的大小（米）
    public float LineWidth = 0.02f;
    public float PointSize = 0.05f;
    //点中一个点的屏幕距离（像素）
    public float PickDistance = 20;
    //拖动一个像素转的角度
    public float RotateSpeed = 0.5f;

    /// <summary>
    /// Static, so it is shared by every instance and can be set before any exists.
    /// </summary>
    private static ToolsState State = ToolsState.None;
    /// <summary>
    /// Stays Vector3.up until the first point or Reset sets it.
    /// </summary>
    private Vector3 Up = Vector3.up;
    private Vector3 DownPosition;
    private Vector3 OldMousePosition;
    private bool IsDragged;

    void Awake()
    {
        Init = this;
    }

    void OnDestroy()
    {
        if (Init == this)
        {
            Init = null;
        }
    }

    /// <summary>
    /// Changing the tool in the middle of a drag changes what the drag does from the next frame.
    /// </summary>
    public static void SetToolState(ToolsState state)
    {
        State = state;
    }

    public List<Vector3> GetPointsPositions()
    {
        // A new list of copies, so changing it does not move any point.
        List<Vector3> positions = new List<Vector3>();
        for (int i = 0; i < Points.Count; i++)
        {
            positions.Add(Points[i].Position);
        }
        return positions;
    }

    /// <summary>
    /// 载入已有的波打线继续编辑
    /// </summary>
    public void Reset(List<Vector3> points, Vector3 up, bool closed)
    {
        // The old segment objects are still in Lines here and are removed by RebuildLines at the
        // end.
        for (int i = 0; i < Points.Count; i++)
        {
            Destroy(Points[i].PointGO);
        }
        Points.Clear();
        Up = up;
        // Kept false while points are re-added so AddPoint builds the open chain; RebuildLines
        // then replaces every segment, including the closing one if needed.
        IsClosed = false;
        for (int i = 0; i < points.Count; i++)
        {
            AddPoint(points[i]);
        }
        IsClosed = closed;
        RebuildLines();
    }

    void Update()
    {
        // The press frame only records where the press began, even over UI, and does nothing else.
        if (Input.GetMouseButtonDown(0))
        {
            DownPosition = Input.mousePosition;
            OldMousePosition = Input.mousePosition;
            IsDragged = false;
            return;
        }
        // Later frames over UI stop here, so a release over UI neither adds nor deletes a point.
        if (IPointerOverUI.Instance.IsPointerOverUIObject())
            return;
        if (Input.GetMouseButton(0))
        {
            if (Vector3.Distance(Input.mousePosition, DownPosition) > 1)
            {
                IsDragged = true;
            }
            if (IsDragged && Points.Count > 0)
            {
                if (State == ToolsState.Rotate)
                {
                    // Example: 10 pixels to the right in one frame at speed 0.5 turns the drawing
                    // 5 degrees about Up.
                    Turn((Input.mousePosition.x - OldMousePosition.x) * RotateSpeed);
                }
                else if (State == ToolsState.Move)
                {
                    Vector3 from, to;
                    // Moving by the difference of two plane hits keeps the points under the
                    // cursor; if either ray misses the plane, nothing moves this frame.
                    if (OnPlane(OldMousePosition, out from) && OnPlane(Input.mousePosition, out to))
                    {
                        MoveBy(to - from);
                    }
                }
            }
            // Updated on every held frame, so the turn and move amounts are per frame and not from
            // the press point.
            OldMousePosition = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0) && !IsDragged)
        {
            if (State == ToolsState.Brush)
            {
                Brush();
            }
            else if (State == ToolsState.Delete)
            {
                // Removing a point joins its two neighbours with one segment, and closing is
                // dropped once fewer than three points remain.
                int index = PickPoint();
                if (index >= 0)
                {
                    Destroy(Points[index].PointGO);
                    Points.RemoveAt(index);
                    RebuildLines();
                }
            }
        }
    }

    /// <summary>
    /// 画笔：点回第一个点时闭合，否则在点中的面上加一个点
    /// </summary>
    void Brush()
    {
        if (IsClosed)
            return;
        // Closing needs at least three points and a click within PickDistance of the first point
        // on screen; with fewer points, a click there adds a new point.
        if (Points.Count >= 3 && PickPoint() == 0)
        {
            IsClosed = true;
            RebuildLines();
            return;
        }
        RaycastHit hit;
        // Only House-layer surfaces within 100 units take a point.
        if (Physics.Raycast(MainCamera.ScreenPointToRay(Input.mousePosition), out hit, 100f, 1 << LayerMask.NameToLayer("House")))
        {
            if (Points.Count == 0)
            {
                // Only the first point sets Up, so later points keep that normal even when they
                // are clicked on another surface.
                Up = hit.normal;
            }
            // A little above the surface, so the line is not hidden in it.
            AddPoint(hit.point + Up * 0.002f);
        }
    }

    void AddPoint(Vector3 position)
    {
        Point point = new Point();
        point.Position = position;
        // Each point gets its own quad mesh under Canvas3D.
        point.PointGO = new GameObject("Point");
        point.PointGO.transform.SetParent(Canvas3D);
        point.PointGO.transform.position = position;
        point.PointGO.transform.up = Up;
        // The quad spans -0.5 to 0.5, so a PointSize of 0.05 gives a square 0.05 units wide.
        point.PointGO.transform.localScale = new Vector3(PointSize, PointSize, PointSize);
        Mesh mesh = new Mesh();
        // The quad lies in the local xz plane, so with up set to Up it lies flat on the drawing
        // plane.
        mesh.vertices = new Vector3[] { new Vector3(-0.5f, 0, -0.5f), new Vector3(-0.5f, 0, 0.5f), new Vector3(0.5f, 0, 0.5f), new Vector3(0.5f, 0, -0.5f) };
        mesh.uv = new Vector2[] { Vector2.zero, Vector2.up, Vector2.one, Vector2.right };
        mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
        point.PointGO.AddComponent<MeshFilter>().mesh = mesh;
        point.PointGO.AddComponent<MeshRenderer>().material = LineMaterial;
        Points.Add(point);
        // Only the segment from the previous point is added; the closing segment comes only from
        // RebuildLines.
        if (Points.Count > 1)
        {
            Lines.Add(new LineData2(Points[Points.Count - 2].Position, position, LineMaterial, LineWidth, Canvas3D, Up));
        }
    }

    /// <summary>
    /// 按点重画所有的段
    /// </summary>
    void RebuildLines()
    {
        for (int i = 0; i < Lines.Count; i++)
        {
            Destroy(Lines[i].LineGO);
        }
        Lines.Clear();
        if (Points.Count < 3)
        {
            IsClosed = false;
        }
        // n points give n - 1 segments, plus one if closed: four closed points give four segments.
        for (int i = 1; i < Points.Count; i++)
        {
            Lines.Add(new LineData2(Points[i - 1].Position, Points[i].Position, LineMaterial, LineWidth, Canvas3D, Up));
        }
        if (IsClosed)
        {
            Lines.Add(new LineData2(Points[Points.Count - 1].Position, Points[0].Position, LineMaterial, LineWidth, Canvas3D, Up));
        }
    }

    /// <summary>
    /// 屏幕上离鼠标最近且够近的点，没有时为 -1
    /// </summary>
    int PickPoint()
    {
        int index = -1;
        // Starting at PickDistance means only points within that many pixels count, and with <= a
        // later point at the same distance wins.
        float nearest = PickDistance;
        for (int i = 0; i < Points.Count; i++)
        {
            Vector3 screen = MainCamera.WorldToScreenPoint(Points[i].Position);
            float distance = Vector2.Distance(new Vector2(screen.x, screen.y), new Vector2(Input.mousePosition.x, Input.mousePosition.y));
            // A point with z not above 0 is behind the camera, and its screen position is skipped.
            if (screen.z > 0 && distance <= nearest)
            {
                nearest = distance;
                index = i;
            }
        }
        return index;
    }

    /// <summary>
    /// 鼠标射线和画线平面的交点
    /// </summary>
    bool OnPlane(Vector3 mouse, out Vector3 point)
    {
        Ray ray = MainCamera.ScreenPointToRay(mouse);
        float d = Vector3.Dot(ray.direction, Up);
        point = Vector3.zero;
        // A dot product near zero means the ray runs along the plane and never meets it.
        if (Mathf.Abs(d) < 1e-6f)
            return false;
        // t is the distance along the ray to the plane through the first point with normal Up; a
        // negative t puts the plane behind the camera.
        float t = Vector3.Dot(Points[0].Position - ray.origin, Up) / d;
        if (t < 0)
            return false;
        point = ray.origin + ray.direction * t;
        return true;
    }

    void MoveBy(Vector3 offset)
    {
        for (int i = 0; i < Points.Count; i++)
        {
            Points[i].Position += offset;
            Points[i].PointGO.transform.position = Points[i].Position;
        }
        RebuildLines();
    }

    /// <summary>
    /// 绕所有点的中心、沿 Up 转
    /// </summary>
    void Turn(float angle)
    {
        // The centre is the mean of the points, so it moves toward where points lie close
        // together.
        Vector3 center = Vector3.zero;
        for (int i = 0; i < Points.Count; i++)
        {
            center += Points[i].Position;
        }
        center /= Points.Count;
        Quaternion rotation = Quaternion.AngleAxis(angle, Up);
        for (int i = 0; i < Points.Count; i++)
        {
            // Each point turns about the centre, keeping its distance from it and from the plane.
            Points[i].Position = center + rotation * (Points[i].Position - center);
            Points[i].PointGO.transform.position = Points[i].Position;
        }
        RebuildLines();
    }
}

using UnityEngine;

/// <summary>
/// 线段计算
/// </summary>
public static class LineData
{
    /// <summary>
    /// 两条直线（a1a2 和 b1b2，在 xz 平面上）的交点；平行时返回 false。The result takes the height of
    /// a1.
    /// </summary>
    public static bool IntersectionPoint(Vector3 a1, Vector3 a2, Vector3 b1, Vector3 b2, out Vector3 point)
    {
        float dax = a2.x - a1.x, daz = a2.z - a1.z;
        float dbx = b2.x - b1.x, dbz = b2.z - b1.z;
        float denom = dax * dbz - daz * dbx;
        if (Mathf.Abs(denom) < 1e-6f)
        {
            point = Vector3.zero;
            return false;
        }
        float t = ((b1.x - a1.x) * dbz - (b1.z - a1.z) * dbx) / denom;
        point = new Vector3(a1.x + dax * t, a1.y, a1.z + daz * t);
        return true;
    }
}

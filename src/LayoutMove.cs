/*
 * LayoutMoveData groups LMoveData entries under one id, and ToString returns that id. Each entry
 * is a title with a 3D position and a scene number.
 */
using UnityEngine;
using System.Collections.Generic;

public struct LayoutMoveData
{
    public string Id;
    public List<LMoveData> MoveList;

    public LayoutMoveData(string _id, List<LMoveData> _movelist)
    {
        Id = _id;
        MoveList = _movelist;
    }
    public override string ToString()
    {
        return Id;
    }
}
public struct LMoveData
{
    public string Title;
    public Vector3 Position;
    public string SceneNumber;
    public LMoveData(string _title, Vector3 _position, string _scenenumber)
    {
        Title = _title;
        Position = _position;
        SceneNumber = _scenenumber;
    }
}

/*
 * Names a paving template with its image path and type; ToString returns Mode_Name rather than an
 * id.
 */
using UnityEngine;

public struct PavingTemplateData
{
    public string Mode_Name;
    public string Mode_Ipath;
    public string Mode_Type;

    public PavingTemplateData(string mode_name,string mode_ipath,string mode_type)
    {
        Mode_Name = mode_name;
        Mode_Ipath = mode_ipath;
        Mode_Type = mode_type;
    }
    public override string ToString()
    {
        return Mode_Name;
    }
}

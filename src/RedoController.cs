using System.Collections.Generic;

/// <summary>
/// 铺贴的撤消和还原。Each step keeps the surface as it was before and after the change; Undo
/// gives back the state before the current step and Redo the state after the next one.
/// </summary>
public class RedoController
{
    //每一步：[0] 修改前，[1] 修改后
    private List<PavingStruct[]> Steps = new List<PavingStruct[]>();
    //已经做了的步数
    private int Current = 0;

    /// <summary>
    /// 是否已经没有可以撤消的
    /// </summary>
    public bool Frist
    {
        get { return Current == 0; }
    }

    /// <summary>
    /// 是否已经没有可以还原的
    /// </summary>
    public bool Last
    {
        get { return Current == Steps.Count; }
    }

    /// <summary>
    /// 记录一步；撤消过的步骤不能再还原
    /// </summary>
    public void AddRedo(PavingStruct OldPS, PavingStruct NewPS)
    {
        Steps.RemoveRange(Current, Steps.Count - Current);
        Steps.Add(new PavingStruct[] { OldPS, NewPS });
        Current = Steps.Count;
    }

    public PavingStruct Undo()
    {
        if (Frist)
        {
            return null;
        }
        Current--;
        return Steps[Current][0];
    }

    public PavingStruct Redo()
    {
        if (Last)
        {
            return null;
        }
        Current++;
        return Steps[Current - 1][1];
    }
}

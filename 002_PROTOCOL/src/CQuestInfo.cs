/*
 * Holds quest progress as a completion flag plus rice and tree counts, with unchecked public
 * setters.
 */
using UnityEngine;

public class CQuestInfo
{
    private bool isComplete;
    private int takenRice;
    private int takenTree;

    public CQuestInfo()
    {
        Init();
    }

    /// <summary>
    /// Can be called again to return an existing instance to the same state the constructor gives
    /// it.
    /// </summary>
    public void Init()
    {
        isComplete = false;
        takenRice = 0;
        takenTree = 0;
    }

    public bool IsComplete
    {
        get { return isComplete; }
        set { isComplete = value; }
    }
    public int TakenRice
    {
        get { return takenRice; }
        set { takenRice = value; }
    }
    public int TakenTree
    {
        get { return takenTree; }
        set { takenTree = value; }
    }
}

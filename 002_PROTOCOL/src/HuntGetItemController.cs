/*
 * Turns a clickable item into a hunt item request. Start caches the InstantObject on the same
 * object and hooks the child "button" click to OnClickButton. That method sends
 * GS_HUNT_ITEM_ADD_REQ for one item of the fixed kind with this monsterKind, then removes the
 * object through InstantObject.Remove.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;


public class HuntGetItemController : MonoBehaviour
{
    public int monsterGroup = 0;
    public int monsterKind = 0;

    public InstantObject obj;

    void Start()
    {
        obj = GetComponent<InstantObject>();

        UIButton btn_receive = UITool.GetControl<UIButton>(gameObject, "button");
        btn_receive.onClick.Add(new EventDelegate(this, "OnClickButton"));
    }

    void Update()
    {
    }

    public void OnClickButton()
    {
        GS_HUNT_ITEM_ADD_REQ req = new GS_HUNT_ITEM_ADD_REQ();

        req.monsterkind = monsterKind;              // 몬스터 종류..
        req.itemkind    = 300;                      // 아이템 종류
        req.itemcount   = 1;

        PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_HUNT_ITEM_ADD_REQ, req);
        NDebug.Log("PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_HUNT_ITEM_ADD_REQ, req);");

        obj.Remove();
    }
}

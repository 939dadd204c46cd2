/*
 * Keeps a client-side registry of guild items keyed by item ID, each with an owner user ID and a
 * picked-up flag, inside a lazily created singleton component that survives scene loads. Add
 * registers items from elsewhere and raises the guild menu notice, CreateItemObject builds a
 * head-up marker for an owner's first unpicked item, and AddDeleteList records marker objects
 * awaiting removal. Delete then plays a sound on the marker, frees it and marks the item picked
 * up, while the query methods count or cycle through owners whose items are still unpicked.
 */
using UnityEngine;
using System.Collections.Generic;
using PROTOCOL.COMMON;
using BaseTable;
using PROTOCOL.GAME;

public class GuildItemManager : MonoBehaviour {

    static GameObject RootGameObject;

    static string RootGameObjectName = "@GuildItemManager";
    static GuildItemManager Inst;

    public static GuildItemManager Instance
    {
        get
        {
            if( Inst == null )
            {
                RootGameObject = new GameObject( RootGameObjectName );
                Inst = RootGameObject.AddComponent<GuildItemManager>();
                DontDestroyOnLoad( RootGameObject );
            }
            return Inst;
        }
    }
    public void Release()
    {
        DestroyImmediate( RootGameObject );
    }

    /// <summary>
    /// All known items by item ID; entries stay after pickup with i8IsGet set to 1 rather than
    /// being removed.
    /// </summary>
    Dictionary<long, GUILDITEM_INFO> m_GuildItemList = new Dictionary<long, GUILDITEM_INFO>();
    /// <summary>
    /// Head-up marker objects by item ID, pending removal by Delete.
    /// </summary>
    Dictionary<long, GameObject> m_DeleteGuildItemList = new Dictionary<long, GameObject>();

    /// <summary>
    /// A duplicate ID only logs an error; the stored entry and the menu notice are left unchanged.
    /// </summary>
    public void Add(GUILDITEM_INFO tGuildItemInfo) 
    {
        if (m_GuildItemList.ContainsKey(tGuildItemInfo.i64ItemID) == false)
        {
            m_GuildItemList.Add(tGuildItemInfo.i64ItemID, tGuildItemInfo);

            NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.GUILD, true);
        }
        else
        {
            NDebug.LogError("GuildItemID ContainKey = true");
        }
    }
    /// <summary>
    /// Works even if only one of the two maps holds the ID: the marker is released if registered,
    /// and the item is flagged picked up if known.
    /// </summary>
    public void Delete(long i64ItemID)
    {
        if(m_DeleteGuildItemList.ContainsKey(i64ItemID))
        {
            GameObject Obj = m_DeleteGuildItemList[i64ItemID];

            AudioManager.Instance.PlaySFX(Obj, "ETC/UI_SFX_ALLIANCE_GET", false, AudioManager.ePlayType.OVERLAP);

            NrTSingleton<HeadUpManager>.Instance.DeleteHeadUp(ref Obj);
            m_DeleteGuildItemList.Remove(i64ItemID);
        }

        if(m_GuildItemList.ContainsKey(i64ItemID))
        {
            // The dictionary stores a reference type, so this updates the stored entry in place.
            m_GuildItemList[i64ItemID].i8IsGet = 1;
        }
    }

    /// <summary>
    /// With no unpicked item for the owner, the default GUILDITEM_INFO from GetInfoByOwnerUID is
    /// used, so its item kind and ID are default values.
    /// </summary>
    public void CreateItemObject(long i64Owner_UserID, GameObject RootObject)
    {
        GUILDITEM_INFO tGuildItemInfo = GetInfoByOwnerUID(i64Owner_UserID);

        GameObject GetGuildItem = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(RootObject, "building/get_resource_item");

        Transform ChildTransform = GetGuildItem.transform.FindChild("Sprite");
        UISprite Sprite_ItemKind = ChildTransform.GetComponent<UISprite>();

        ChildTransform = GetGuildItem.transform.FindChild("Sprite_Shadow");
        UISprite Sprite_ItemKind_Shadow = ChildTransform.GetComponent<UISprite>();

        BaseTable.NrItemInfo tableItemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(tGuildItemInfo.i32ItemKind, 1);
        Sprite_ItemKind.spriteName = tableItemInfo.ITEM_IMAGE;
        Sprite_ItemKind_Shadow.spriteName = tableItemInfo.ITEM_IMAGE;

        UIButtonEx buttonEx = GetGuildItem.GetComponent<UIButtonEx>();

        if(buttonEx == null)
        {
            buttonEx = GetGuildItem.AddComponent<UIButtonEx>();
        }

        // The item ID is stored on the button so a click can tell which item was chosen.
        buttonEx.data = tGuildItemInfo.i64ItemID;
    }

    public void Send_GS_GUILDITEM_DEL_REQ(long i64ItemID)
    {
        GS_GUILDITEM_DEL_REQ sPacket = new GS_GUILDITEM_DEL_REQ();
        sPacket.i64ItemID = i64ItemID;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_GUILDITEM_DEL_REQ, sPacket);
    }
    public void AddDeleteList(long i64ItemID, GameObject obj)
    {
        if(m_DeleteGuildItemList.ContainsKey(i64ItemID) == false)
        {
            m_DeleteGuildItemList.Add(i64ItemID, obj);
        }
        else
        {
            NDebug.LogError("GuildItem AddDeleteList ItemID TURE: {0}", i64ItemID);
        }
    }
    public bool IsDeleteList(long i64ItemID)
    {
        return m_DeleteGuildItemList.ContainsKey(i64ItemID);
    }

    /// <summary>
    /// True when the owner has at least one item whose i8IsGet is still 0.
    /// </summary>
    public bool Get(long i64Owner_UserID)
    {
        foreach(var item in m_GuildItemList.Values)
        {
            if(item.i64Owner_UserID == i64Owner_UserID && item.i8IsGet == 0)
            {
                return true;
            }
        }
        return false;
    }

    public int GetCanPickupGuildItem()
    {
        int GuildItemCount = 0;
        foreach (var item in m_GuildItemList.Values)
        {
            if (item.i8IsGet == 0)
            {
                GuildItemCount++;
            }
        }

        return GuildItemCount;
    }

    /// <summary>
    /// Counts unpicked items that belong to owners other than the given one.
    /// </summary>
    public int GetCanPickupGuildItemExcept(long i64Owner_UserID)
    {
        int GuildItemCount = 0;
        foreach (var item in m_GuildItemList.Values)
        {
            if (item.i8IsGet == 0 && i64Owner_UserID != item.i64Owner_UserID)
            {
                GuildItemCount++;
            }
        }

        return GuildItemCount;
    }
	
    /// <summary>
    /// Returns the owner after the given one in a wrapping cycle. For example, with candidate
    /// owners A, B, C and the given owner B, idx becomes 1 and C is returned; for C, idx is 2, idx
    /// + 1 equals the count, and A is returned.
    /// </summary>
    public long ExceptionGetCanPickupGuildItem(long i64ExceptionUID)
    {
        int idx = 0;
        try
        {
            List<GUILDITEM_INFO> listGuildInfo = new List<GUILDITEM_INFO>();
            foreach (GUILDITEM_INFO tempInfo in m_GuildItemList.Values)
            {
                // Candidates are unpicked items plus any item of the given owner, so that owner
                // keeps its position in the cycle even after pickup.
                if (tempInfo.i8IsGet != 1 || tempInfo.i64Owner_UserID == i64ExceptionUID)
                {
                    listGuildInfo.Add(tempInfo);
                }
            }

            bool bFind = false;
            for (int i = 0; i < listGuildInfo.Count; i++)
            {
                if (listGuildInfo[i].i64Owner_UserID == i64ExceptionUID)
                {
                    bFind = true;
                    break;
                }
                ++idx;
            }

            // A single candidate, or a given owner that is absent, yields the first candidate;
            // with no candidates, indexing 0 throws, the catch logs idx, and 0 is returned.
            if (1 == listGuildInfo.Count || bFind == false)
            {
                return listGuildInfo[0].i64Owner_UserID;
            }
            else if (listGuildInfo.Count >= 2)
            {
                if (0 == idx)
                {
                    return listGuildInfo[1].i64Owner_UserID;
                }
                else if (idx + 1 == listGuildInfo.Count)
                {
                    return listGuildInfo[0].i64Owner_UserID;
                }
                else
                {
                    return listGuildInfo[idx + 1].i64Owner_UserID;
                }
            }
        }
        catch
        {
            NDebug.LogError("ExceptionIDX : {0}", idx);
        }

        return 0;
    }

    /// <summary>
    /// Takes the first match in enumeration order; returns a new default instance, not null, when
    /// none is found.
    /// </summary>
    public GUILDITEM_INFO GetInfoByOwnerUID(long i64Owner_UserID)
    {
        foreach (var item in m_GuildItemList.Values)
        {
            if (item.i64Owner_UserID == i64Owner_UserID && item.i8IsGet == 0)
            {
                return item;
            }
        }

        return new GUILDITEM_INFO();
    }

    /// <summary>
    /// Matches regardless of pickup state and returns a default instance when the ID is absent.
    /// </summary>
    public GUILDITEM_INFO GetInfoByItemID(long i64ItemID)
    {
        foreach(var item in m_GuildItemList.Values)
        {
            if(item.i64ItemID == i64ItemID)
            {
                return item;
            }
        }

        return new GUILDITEM_INFO();
    }

}

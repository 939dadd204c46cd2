/*
 * Tracks one player's battle items. Each entry, keyed by kind, level and supported flag, holds the
 * stock, the use count and an absolute cooldown end time. ItemWorker checks usability against the
 * item table and the cooldown. Using an item starts its cooldown, reports the use to the viewer
 * and consumes stock. A reuse_time of 0 means the item has no pending cooldown.
 */
using System.Collections.Generic;
using System;

namespace Simulator
{
	public class ItemWorkerObject
	{
		public int itemkind;
		public int itemlevel;
		public int itemnum;
		public int itemUseCnt;
		public bool supported;
		public float reuse_time;
		public BaseTable.NrItemInfo iteminfo;

		public ItemWorkerObject(int _itemkind, int _itemlevel, int _itemnum, bool _supported)
		{
			itemkind = _itemkind;
			itemlevel = _itemlevel;
			itemnum = _itemnum;
			supported = _supported;
			reuse_time = 0.0f;
			iteminfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(itemkind, itemlevel);
		}

		/// <summary>
		/// Returns the fraction of the cooldown still left. For example, reuse_time 30, now 25 and
		/// COOL_TIME 10 give 0.5. The value turns negative once the cooldown has passed.
		/// </summary>
		public float cooltime_progressed(float now)
		{
			float left = reuse_time - now;

			float progressed = left * 1.0f / iteminfo.COOL_TIME;

			return progressed;
		}
	}

	public class ItemWorker
	{
		private SimBattleRoom battleRoom;
		private BattlePlayer player;
		private List<ItemWorkerObject> objects = new List<ItemWorkerObject>();
		
		public ItemWorker( List<ItemWorkerObject> _objects, SimBattleRoom _battleRoom, BattlePlayer _player)
		{
			// Keeps the caller's list by reference, replacing the list from the field initializer.
			objects = _objects;
			battleRoom = _battleRoom;
			player = _player;
		}
		
		public List<ItemWorkerObject> get_objects()
		{
			return objects;
		}
		
		/// <summary>
		/// Returns the first entry matching all three keys, or null if none matches.
		/// </summary>
		public ItemWorkerObject get_object(int itemkind, int itemLevel, bool supported)
		{
			for(int i = 0; i < objects.Count; i++)
			{
				if(objects[i].itemkind == itemkind
				   && objects[i].itemlevel == itemLevel
				   && objects[i].supported == supported) {
					return objects[i];
				}
			}
			
			return null;
		}
		
		public bool can_use_item( ItemWorkerObject itemobject, float time_now)
		{
			if(itemobject == null) {
				MPLOG.Log("itemobject == null");
				if( battleRoom.simulator.FrameHashLogger.active ) {
					string str = String.Format("[can_use_item itemobject == null : time_now = {0}]", time_now);
					battleRoom.simulator.FrameHashLogger.Log(battleRoom.SimFrame, battleRoom.ElapsedTime, str);
				}
				return false;
			}
			
			BaseTable.NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(itemobject.itemkind);
			if(itemInfo == null) {
				MPLOG.Log("itemkind " + itemobject.itemkind + " is null");
				if( battleRoom.simulator.FrameHashLogger.active ) {
					string str = String.Format("[can_use_item itemInfo : kind:{0} is null]", itemobject.itemkind);
					battleRoom.simulator.FrameHashLogger.Log(battleRoom.SimFrame, battleRoom.ElapsedTime, str);
				}
				return false;
			}

			// When BATTLEROOM_USE is positive and itemUseCnt has reached it, the stock check is
			// skipped. Otherwise an item with no stock is rejected.
			if (itemInfo.BATTLEROOM_USE > 0 && itemInfo.BATTLEROOM_USE <= itemobject.itemUseCnt)			
				;			
			else if (itemobject.itemnum <= 0)
				return false;
			
			// A reuse_time of 0 never blocks. Any other value blocks until time_now reaches it.
			if(itemobject.reuse_time != 0.0f && itemobject.reuse_time > time_now) {
				return false;
			}
			
			return true;
		}
		
		public bool can_use_item( int kind, int level, bool supported, float time_now)
		{
			ItemWorkerObject itemobject = get_object(kind, level, supported);
			if(itemobject == null) {
				return false;
			}
			
			return can_use_item(itemobject, time_now);
		}
		
		public void use_item( ItemWorkerObject item, float time_now, bool supported)
		{
			// The cooldown starts before the limit check, so both paths below set it.
			item.reuse_time = time_now + item.iteminfo.COOL_TIME;

			BaseTable.NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(item.itemkind);
			// Once the per-room limit has been reached, only the use count rises. No message is
			// sent and the stock is unchanged.
			if (itemInfo.BATTLEROOM_USE > 0 && itemInfo.BATTLEROOM_USE <= item.itemUseCnt)
			{
				item.itemUseCnt++;
				return;
			}
			
			battleRoom.simBattleViewer.SendItemUse(player.uid, item.itemkind, item.itemlevel, supported);
			item.itemUseCnt++;
			item.itemnum--;
		}
		
		public void use_item( int kind, int level, bool supported, float time_now)
		{
			ItemWorkerObject itemobject = get_object(kind, level, supported);
			if(itemobject == null) {
				return;
			}
			
			use_item(itemobject, time_now, supported);
		}

		
		/// <summary>
		/// Appends the kinds of stocked CASTLEGATE items to the caller's list without clearing it
		/// first.
		/// </summary>
		public void get_usable_autouseitem(List<int> itemkinds)
		{
			for(int i = 0; i < objects.Count; i++)
			{
				ItemWorkerObject itemobject = objects[i];
				
				if (itemobject.itemnum <= 0)
					continue;
				
				if (itemobject.iteminfo.USE_TYPE != "CASTLEGATE")
					continue;
				
				itemkinds.Add(itemobject.itemkind);
			}
		}

		/// <summary>
		/// Starts the cooldown from elpasedTime for every stocked item except CASTLEGATE items.
		/// Null entries and entries with missing item info are skipped, and the latter are logged.
		/// </summary>
		public void SetAllItemCoolTime(float elpasedTime)
		{
			for (int i = 0; i < objects.Count; i++)
			{
				ItemWorkerObject itemObject = objects[i];
				if (itemObject == null)
					continue;
				if (itemObject.itemnum <= 0)
					continue;
				if (itemObject.iteminfo == null)
				{
					if (battleRoom.simulator.FrameHashLogger.active)
					{
						string str = String.Format("[SetAllItemCoolTime: itemInfo is null. kind:{0} level:{1}]", itemObject.itemkind, itemObject.itemlevel);
						battleRoom.simulator.FrameHashLogger.Log(battleRoom.SimFrame, battleRoom.ElapsedTime, str);
					}
					MPLOG.LogError(String.Format("[SetAllItemCoolTime: itemInfo is null. kind:{0} level:{1}]", itemObject.itemkind, itemObject.itemlevel));	
					continue;
				}
				if (itemObject.iteminfo.USE_TYPE == "CASTLEGATE")
					continue;

				itemObject.reuse_time = elpasedTime + itemObject.iteminfo.COOL_TIME;
			}
		}
		
	}
}

/*
 * Editing and loading helpers for triggers. Item types are found by reflection over the game
 * assembly and cached per category, so an editor can create items from their type. The list
 * helpers reach a trigger's event, state or action list through GetList and mostly answer a
 * missing list or a bad index with null or -1 instead of throwing. CopyTrigger and CopyItem
 * duplicate triggers field by field. Save and LoadFile map a dotted group kind to an XML file path
 * and pass the triggers to EventTriggerXMLMaker.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace EventTriggerSystem
{
    public class EventTriggerEditUtil
    {
        /// <summary>
        /// The values double as indexes into ItemTypes, so their order must match the three tables
        /// built in LoadItemType.
        /// </summary>
        public enum EVENTTRIGGERITEM
        {
            Event = 0,
            State = 1,
            Action = 2,
        }

        static private Dictionary<string, Type>[] _ItemTypes = null;
        /// <summary>
        /// The tables are built on first access and reused afterwards.
        /// </summary>
        static public Dictionary<string, Type>[] ItemTypes { get { if (IsLoadTypes == false) LoadItemType();  return _ItemTypes; } }
        static bool IsLoadTypes = false;

        static public DataPathFunc DataPathCallBack { get; set; }

        static public Type FindItemType(EVENTTRIGGERITEM category, string typename)
        {
            // The lookup key is the type's simple name, as stored by LoadItemType.
            Dictionary<string, Type> _types = ItemTypes[(int)category];
            if (null == _types)
                return null;

            return _types[typename];
        }
        static private void LoadItemType()
        {
            _ItemTypes = new Dictionary<string, Type>[]
            {
                new Dictionary<string, Type>(),
                new Dictionary<string, Type>(),
                new Dictionary<string, Type>()
            };

            Assembly[] assemblys = AppDomain.CurrentDomain.GetAssemblies();
            // Search Types
            foreach (Assembly item in assemblys)
            {
                // Only types compiled into Assembly-CSharp.dll are scanned.
                if (item.ManifestModule.Name == "Assembly-CSharp.dll")
                {
                    System.Type[] myTypes = item.GetTypes();

                    foreach (System.Type mytype in myTypes)
                    {
                        // The else-if chain files each type under the first matching base, checked
                        // in the order Event, State, Action. Keys are simple type names, so two
                        // types with the same name in one category make Add throw.
                        if (mytype.IsSubclassOf(typeof(Event)))
                        {
                            _ItemTypes[(int)EVENTTRIGGERITEM.Event].Add(mytype.Name, mytype);
                        }
                        else if (mytype.IsSubclassOf(typeof(State)))
                        {
                            _ItemTypes[(int)EVENTTRIGGERITEM.State].Add(mytype.Name, mytype);
                        }
                        else if (mytype.IsSubclassOf(typeof(Action)))
                        {
                            _ItemTypes[(int)EVENTTRIGGERITEM.Action].Add(mytype.Name, mytype);
                        }
                    }
                }
            }
            IsLoadTypes = true;
        }

        /// <summary>
        /// Maps a category to the trigger's live list, so callers edit the trigger directly; an
        /// undefined category value gives null.
        /// </summary>
        static public List<EventTriggerItem> GetList(EventTrigger trigger, EVENTTRIGGERITEM category)
        {
            switch (category)
            {
                case EVENTTRIGGERITEM.Event: return trigger.EventList;
                case EVENTTRIGGERITEM.State: return trigger.StateList;
                case EVENTTRIGGERITEM.Action: return trigger.ActionList;
                default: return null;
            }
        }
        static public T GetItem<T>(EventTrigger trigger, EVENTTRIGGERITEM category) where T : EventTriggerItem 
        {
            List<EventTriggerItem> list = GetList(trigger, category);
            if (null == list)
                return null;

            foreach (EventTriggerItem item in list)
            {
                // Returns the first item of type T (or a subclass of T), or null when there is
                // none.
                T obj = item as T;
                if (null != obj)
                    return obj;
            }
            return null;
        }

        static public EventTriggerItem GetItem(EventTrigger trigger, EVENTTRIGGERITEM category, int SelectIndex)
        {
            List<EventTriggerItem> list = GetList(trigger, category);
            if (null == list)
                return null;

            // An out-of-range index gives null instead of throwing.
            if (SelectIndex < 0 || list.Count <= SelectIndex)
                return null;

            return list[SelectIndex];
        }
        
        static public EventTriggerItem CreateItem(System.Type itemtype)
        {
            // The instance is created from the type's name, and the as cast gives null if that
            // type is not an EventTriggerItem.
            EventTriggerItem Item = ScriptableObject.CreateInstance(itemtype.Name) as EventTriggerItem;
            return Item;
        }

        static public int AddItem(EventTrigger trigger, EVENTTRIGGERITEM category, EventTriggerItem item)
        {
            List<EventTriggerItem> list = GetList(trigger, category);
            if (null == list)
                return 0;

            // Passing the count as the index makes InsertItem append.
            return InsertItem(trigger, category, list.Count, item);
        }

        static public int InsertItem(EventTrigger trigger, EVENTTRIGGERITEM category, int index, EventTriggerItem item)
        {
            List<EventTriggerItem> list = GetList(trigger, category);
            if (null == list)
                return 0;

            // An index at or past the end appends, so inserting at index 5 into a three-item list
            // puts the item at index 3.
            if (list.Count <= index)
            {
                list.Add(item);
            }
            else
            {
                list.Insert(index, item);
            }
            // IndexOf finds the first occurrence, so if the item was already in the list, the
            // earlier position is returned.
            return list.IndexOf(item);
        }

        static public EventTrigger CopyTrigger(EventTrigger trigger)
        {
            if (null == trigger)
                return null;

            // Only the three item lists are copied; the new trigger's Name, Enable and GroupKind
            // keep their defaults.
            EventTrigger newTrigger = ScriptableObject.CreateInstance<EventTrigger>();
            if (null != newTrigger)
            {
                foreach (EVENTTRIGGERITEM category in Enum.GetValues(typeof(EVENTTRIGGERITEM)))
                {
                    List<EventTriggerItem> list = GetList(trigger, category);
                    if (null == list)
                        continue;

                    foreach (EventTriggerItem item in list)
                    {
                        EventTriggerItem newItem = CopyItem(item);
                        // Items that copy to null, such as null entries, are left out, so the copy
                        // can be shorter than the source.
                        if (null != newItem)
                        {
                            AddItem(newTrigger, category, newItem);
                        }
                    }
                }
            }

            return newTrigger;
        }

        static public int GetCount(EventTrigger trigger, EVENTTRIGGERITEM category)
        {
            // A missing trigger or list gives -1, which is distinct from the 0 returned for an
            // empty list.
            if (null == trigger)
                return -1;

            List<EventTriggerItem> list = GetList(trigger, category);
            if (null == list)
                return -1;

            return list.Count;
        }

        static public int GetIndex(EventTrigger trigger, EVENTTRIGGERITEM category, EventTriggerItem item)
        {
            if (null == trigger)
                return -1;
            if (null == item)
                return -1;

            List<EventTriggerItem> list = GetList(trigger, category);
            if (null == list)
                return -1;

            return list.IndexOf(item);
        }

        static public EventTriggerItem CopyItem(EventTriggerItem copyitem)
        {
            if (null == copyitem)
                return null;

            EventTriggerItem newItem = CreateItem(copyitem.GetType());

            // Copies every public field by plain assignment, so lists and object references,
            // Parent included, are shared between the source and the copy.
            FieldInfo[] fields = copyitem.GetType().GetFields();
            foreach (FieldInfo field in fields)
            {
                field.SetValue(newItem, field.GetValue(copyitem));
            }
            return newItem;
        }

        static public int DeleteItem(EventTrigger trigger, EVENTTRIGGERITEM category, EventTriggerItem item)
        {
            List<EventTriggerItem> list = GetList(trigger, category);
            if (null == list)
                return -1;

            // The index is read before removal so that it reports where the item was.
            int Index = GetIndex(trigger, category, item);

            if (list.Remove(item))
            {
                return Index; 
            }
            return -1; 
        }

        static public void ChangeItem(EventTrigger trigger, EVENTTRIGGERITEM category, int CurrentIndex, int ChangeIndex)
        {
            List<EventTriggerItem> list = GetList(trigger, category);
            if (null == list)
                return;

            // If either index is out of range, the list is left unchanged; equal indexes swap an
            // item with itself.
            if (CurrentIndex < 0 || list.Count <= CurrentIndex)
                return;
            if (ChangeIndex < 0 || list.Count <= ChangeIndex)
                return;

            EventTriggerItem src = list[CurrentIndex];
            EventTriggerItem dst = list[ChangeIndex];

            list[CurrentIndex] = dst;
            list[ChangeIndex] = src;
        }

        static public void CleanList(EventTrigger trigger, EVENTTRIGGERITEM category)
        {
            List<EventTriggerItem> list = GetList(trigger, category);
            list.RemoveAll(CleanListFunc);
        }

        static bool CleanListFunc(EventTriggerObject item)
        {
            // The parameter is a Unity object, so this comparison also treats destroyed items as
            // null, and CleanList removes them too.
            if (null == item)
                return true;

            return false;
        }
        #region LOAD
        public delegate string DataPathFunc (string filePath, bool useFileNameMD5 = false);

        static public string MakeFileName(string groupkind)
        {
            // For the group kind 1.2.30, this gives EventTrigger_1.2.30.
            return string.Format("EventTrigger_{0}", groupkind);
        }

        static public bool Save(string groupkind, EventTrigger[] triggers)
        {
            // The group kind must have at least three dot-separated parts: two numbers from 0 to
            // 255 and one that fits a short. Parse is used here rather than TryParse.
            string[] spt = groupkind.Split(new char[] { '.' });
            byte dtid1 = byte.Parse(spt[0]);
            byte dtid2 = byte.Parse(spt[1]);
            short sid3 = short.Parse(spt[2]);
            // Numbers are zero-padded to the widths in the format, so 1.2.30 gives the folder 001,
            // the subfolder eventtrigger_001.02 and the file EventTrigger_001.02.030.xml, under a
            // folder reached two levels above Application.dataPath.
            string FilePath = string.Format("{0}/../../TT_Data/dev/ndt/newquest/{1:000}/eventtrigger_{2:000}.{3:00}/EventTrigger_{4:000}.{5:00}.{6:000}.xml",
                                                    Application.dataPath, dtid1, dtid1, dtid2, dtid1, dtid2, sid3);
            EventTriggerXMLMaker maker = new EventTriggerXMLMaker();

            maker.Write(FilePath, triggers);

            // The result is always true once Write returns.
            return true;
        }

        static public EventTrigger[] LoadFile(string groupkind, bool useMD5)
        {
            string[] spt = groupkind.Split(new char[] { '.' });
            // A malformed group kind gives null here, where Save would throw.
            if (spt.Length < 3)
                return null;

            byte dtid1 = 0;
            if (!byte.TryParse(spt[0], out dtid1))
                return null;

            byte dtid2 = 0;
            if (!byte.TryParse(spt[1], out dtid2))
                return null;

            short sid3 = 0;
            if (!short.TryParse(spt[2], out sid3))
                return null;

            string path = string.Format("ndt/newquest/{0:000}/eventtrigger_{1:000}.{2:00}/EventTrigger_{3:000}.{4:00}.{5:000}.xml",
                                                    dtid1, dtid1, dtid2, dtid1, dtid2, sid3);
            // Uses the same relative layout as Save, but under Application.persistentDataPath.
            path = string.Format("{0}/{1}", Application.persistentDataPath, path);

            string xmlstring = Local_LoadXML(path, useMD5);

            if (string.IsNullOrEmpty(xmlstring))
            {
                // An empty read is logged, and the empty text is still passed on to ReadText.
                NDebug.LogWarning(string.Format("XLM Load Failed {0}", path));
            }

            EventTriggerXMLMaker maker = new EventTriggerXMLMaker();

            return maker.ReadText(xmlstring);
        }

        static private string Local_LoadXML(string FilePath, bool useMD5 = false)
        {
            string FileString = string.Empty;

            // Reader errors are logged as warnings and become an empty string, which LoadFile then
            // reports.
            try
            {
                ValtaNix.NDataReader dataReader = new ValtaNix.NDataReader();
                dataReader.UseMD5 = useMD5;
                FileString = dataReader.GetFileString(FilePath);
            }
            catch (Exception ex)
            {
                Debug.LogWarning(ex.Message);
            }

            return FileString;
        }
        
        /// <summary>
        /// Parses triggers from XML text already in memory, without any file access.
        /// </summary>
        static public EventTrigger[] LoadText(string text)
        {
            EventTriggerXMLMaker maker = new EventTriggerXMLMaker();
            return maker.ReadText(text);
        }
        #endregion
    }
}

/*
 * Converts arrays of EventTrigger objects to and from an XML document whose root is EventTriggers.
 * Reading runs through one shared forward-only XmlReader. Read finds the trigger elements.
 * ReadTrigger passes each category element to ReadCategory, which builds items through ReadItem
 * and ReadItemValue. Each nested loop stops at the first end element it meets and reads one node
 * past it before returning to its caller. Writing follows the same shape: one element per trigger,
 * one per non-null category list, one Item per item and one ValueInfo per eligible public field.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using UnityEngine;

namespace EventTriggerSystem
{
	public class EventTriggerXMLMaker
	{
		public EventTriggerXMLMaker()
		{

		}

		public EventTrigger[] ReadText(string text)
		{
			XmlReader reader = XmlReader.Create(new StringReader(text));

			return Read(reader);
		}

		public EventTrigger[] ReadFile(string filepath)
		{
			XmlReader reader = XmlReader.Create(filepath);

			return Read(reader);
		}

		/// <summary>
		/// Returns null for a null reader or for any exception, which is logged only when the
		/// global log flag is on. Otherwise it returns the triggers in document order.
		/// ReadStartElement throws, and so yields null, unless the first content element is
		/// EventTriggers.
		/// </summary>
		private EventTrigger[] Read(XmlReader reader)
		{
			if(reader == null)
				return null;

			try
			{
				List<EventTrigger> list = new List<EventTrigger>();

				// Header
				reader.ReadStartElement("EventTriggers");
				// Trigger
				while(reader.Read())
				{
					// Self-closing elements are skipped, so an empty EventTrigger element produces
					// no trigger at all.
					if(reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
						continue;

					// Trigger
					if(reader.Name == typeof(EventTrigger).Name)
					{
						string name = reader.GetAttribute("Name");
						// A missing or empty Enable attribute means enabled. bool.Parse accepts
						// only true or false in any letter case, and any other text aborts the
						// whole read.
						bool enable = true;
						string sEnable = reader.GetAttribute("Enable");
						if(!string.IsNullOrEmpty(sEnable))
							enable = bool.Parse(sEnable);

						// ReadTrigger returns null when it fails, and that null is added to the
						// list as is.
						list.Add(ReadTrigger(reader, name, enable));
					}
				}
				reader.Close();
				
				return list.ToArray();
			}
			catch(Exception e)
			{
				if (NrGlobalReference.Instance.IsEnableLog)
				{
					NDebug.LogError(e.Message + " " + e.StackTrace, new object[0]);
				}
				return null;
			}
		}

		/// <summary>
		/// Only child elements whose names exactly match a defined EVENTTRIGGERITEM name are read
		/// as categories. The loop ends at the first end element reached after those categories
		/// have consumed their own end tags.
		/// </summary>
		private EventTrigger ReadTrigger(XmlReader reader, string name, bool enable)
		{
			try
			{
				EventTrigger trigger = ScriptableObject.CreateInstance<EventTrigger>();
				trigger.Name = name;
				trigger.Enable = enable;

				while(reader.Read())
				{ 
					if(reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement &&
						Enum.IsDefined(typeof(EventTriggerEditUtil.EVENTTRIGGERITEM), reader.Name))
					{
						EventTriggerEditUtil.EVENTTRIGGERITEM category = 
							      (EventTriggerEditUtil.EVENTTRIGGERITEM)(int)Enum.Parse(typeof(EventTriggerEditUtil.EVENTTRIGGERITEM), reader.Name);

						ReadCategory(reader, ref trigger, category);
					}

					if(reader.NodeType == XmlNodeType.EndElement)
					{
						reader.Read();
						break;
					}
				}

				return trigger;
			}
			catch(Exception ex)
			{
				Debug.LogWarning(string.Format("[EventTrigger] ReadTrigger Error - {0}", ex.Message));
			}

			return null;
		}

		/// <summary>
		/// Exceptions are logged and swallowed, so the trigger keeps whatever items were added
		/// before the failure.
		/// </summary>
		private void ReadCategory(XmlReader reader, ref EventTrigger trigger, EventTriggerEditUtil.EVENTTRIGGERITEM category)
		{
			try
			{
				while(reader.Read())
				{
					if(reader.NodeType == XmlNodeType.Element && reader.Name == "Item")
					{
						// The item's Name attribute holds the runtime type name that WriteItem
						// stored.
						Type type = EventTriggerEditUtil.FindItemType(category, reader["Name"]);

						EventTriggerEditUtil.AddItem(trigger, category, ReadItem(reader, type, trigger));
					}
					else if(reader.NodeType == XmlNodeType.EndElement)
					{
						reader.Read(); 
						break;
					}
				}
			}
			catch(Exception ex)
			{
				Debug.LogWarning(string.Format("[EventTrigger] ReadCategory Error - {0}", ex.Message));
			}
		}
	
		/// <summary>
		/// If the resolved type is not an EventTriggerItem, the as-cast gives null and setting
		/// Parent throws. The exception is caught, so null is returned.
		/// </summary>
		private EventTriggerItem ReadItem(XmlReader reader, Type itemtype, EventTrigger trigger)
		{
			try
			{
				EventTriggerItem item = ScriptableObject.CreateInstance(itemtype) as EventTriggerItem;
				item.Parent = trigger;

				// A self-closing Item has no children and no end tag to consume, so the item keeps
				// its default field values.
				if(!reader.IsEmptyElement)
				{
					while(reader.Read())
					{
						if(reader.NodeType == XmlNodeType.Element && reader.Name == "ValueInfo")
						{
							ReadItemValue(reader, ref item);
						}
						else if(reader.NodeType == XmlNodeType.EndElement)
						{
							reader.Read();
							break;
						}
					}
				}

				return item;
			}
			catch(Exception ex)
			{
				Debug.LogWarning(string.Format("[EventTrigger] ReadItem Error - {0}", ex.Message));
			}

			return null;
		}

		private void ReadItemValue(XmlReader reader, ref EventTriggerItem item)
		{
			try
			{
				// Fields are matched to the ValueInfo Name by exact, case-sensitive name. Unknown
				// names are ignored, and a parse failure leaves the field unchanged.
				FieldInfo[] fields = item.GetType().GetFields();
				foreach(FieldInfo info in fields)
				{
					if(info.Name == reader["Name"])
					{
						string value = reader["Data"];
						info.SetValue(item, ParserString(info.FieldType, value));
						break;
					}
				}
			}
			catch(Exception ex)
			{
				Debug.LogWarning(string.Format("[EventTrigger] ReadItemValue Error - {0}", ex.Message));
			}
		}

		/// <summary>
		/// Numbers are parsed with the invariant culture, the same culture used when writing.
		/// </summary>
		private object ParserString(Type ValueType, string Value)
		{
			// Float and double use the invariant culture, so "1.5" becomes 1.5 on any machine. The
			// integer types parse with the current culture. Enums accept a name or a number. Any
			// other field type receives the raw string.
			object Output = null;

			if(ValueType == typeof(int))
			{
				Output = int.Parse(Value);
			}
			else if(ValueType == typeof(bool))
			{
				Output = bool.Parse(Value);
			}
			else if(ValueType == typeof(double))
			{
				Output = double.Parse(Value, System.Globalization.CultureInfo.InvariantCulture);
			}
			else if(ValueType == typeof(float))
			{
				Output = float.Parse(Value, System.Globalization.CultureInfo.InvariantCulture);
			}
			else if(ValueType == typeof(long))
			{
				Output = long.Parse(Value);
			}
			else if(ValueType == typeof(short))
			{
				Output = short.Parse(Value);
			}
			else if(ValueType == typeof(uint))
			{
				Output = uint.Parse(Value);
			}
			else if(ValueType == typeof(ulong))
			{
				Output = ulong.Parse(Value);
			}
			else if(ValueType == typeof(ushort))
			{
				Output = ushort.Parse(Value);
			}
			else if(ValueType.IsEnum)
			{
				Output = Enum.Parse(ValueType, Value);
			}
			else
			{
				Output = Value;
			}

			return Output;
		}

		/// <summary>
		/// Returns false for a null array. Otherwise it writes indented UTF-8, creating or
		/// overwriting the file at filepath.
		/// </summary>
		public bool Write(string filepath, EventTrigger[] TriggerObject)
		{
			if(TriggerObject == null)
				return false;

			// File Open
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Encoding = Encoding.UTF8;
			settings.Indent = true;
			XmlWriter writer = XmlWriter.Create(filepath, settings);

			if(writer == null)
				return false;

			// Header
			writer.WriteStartDocument();
			writer.WriteStartElement("EventTriggers");

			// Trigger
			foreach(EventTrigger item in TriggerObject)
			{
				WriteTrigger(writer, item);
			}

			// EndFile
			writer.WriteEndElement();
			writer.Close();

			return true;
		}

		public void WriteTrigger(XmlWriter writer, EventTrigger trigger)
		{
			writer.WriteStartElement(typeof(EventTrigger).Name);
			writer.WriteAttributeString("Name", trigger.Name);
			// bool.ToString writes True or False, which bool.Parse reads back.
			writer.WriteAttributeString("Enable", trigger.Enable.ToString());

			// Categories are written in enum declaration order. A null list is omitted entirely.
			// An empty list becomes a self-closing element, which the reader skips.
			Array array = Enum.GetValues(typeof(EventTriggerEditUtil.EVENTTRIGGERITEM));
			for(int i = 0; i < array.Length; ++i)
			{
				List<EventTriggerItem> itemlist = EventTriggerEditUtil.GetList(trigger, (EventTriggerEditUtil.EVENTTRIGGERITEM)(int)array.GetValue(i));

				if (itemlist != null)
				{
					writer.WriteStartElement(array.GetValue(i).ToString());
					foreach (EventTriggerItem item in itemlist)
					{
						WriteItem(writer, item);
					}
					writer.WriteEndElement();
				}
			}

			writer.WriteEndElement();
		}

		public void WriteItem(XmlWriter writer, EventTriggerItem item)
		{
			writer.WriteStartElement("Item");
			writer.WriteAttributeString("Name", item.GetType().Name);

			// GetFields returns public fields only. Values that are null or are collections, such
			// as arrays and lists, are skipped, as are fields marked NonSerialized, so those
			// fields keep their defaults when the file is read back.
			FieldInfo[] fields = item.GetType().GetFields();

			foreach(FieldInfo field in fields)
			{
				if (field == null)
					continue;

				if (field.GetValue(item) == null)
					continue;

				if(field.GetValue(item) is System.Collections.ICollection)
					continue;

				if(field.IsNotSerialized)
					continue;

				WriteItemValue(writer, item, field);
			}

			writer.WriteEndElement();
		}

		public void WriteItemValue(XmlWriter writer, EventTriggerItem item, FieldInfo valueinfo)
		{
			writer.WriteStartElement("ValueInfo");
			writer.WriteAttributeString("Name", valueinfo.Name);
			// The invariant culture keeps 1.5f as "1.5" even on comma-decimal systems, which
			// matches ParserString. Enums are written by name.
			string data = Convert.ToString(valueinfo.GetValue(item), System.Globalization.CultureInfo.InvariantCulture);
			writer.WriteAttributeString("Data", data);
			writer.WriteEndElement();
		}
	}
}

using System;
using System.Collections.Generic;

namespace Simulator
{
	/// <summary>
	/// The content of one custom map: locations, triggers, the units and effects placed at the
	/// start, and its variables (values, and playerValues copied to each player).
	/// </summary>
	[Serializable]
	public class UsemapData
	{
		[Serializable]
		public class Value
		{
			public string name = string.Empty;
			public int value;
		}

		public List<UsemapLocation> locationList = new List<UsemapLocation>();
		public List<UsemapTrigger> triggerList = new List<UsemapTrigger>();
		public List<UsemapUnit> unitList = new List<UsemapUnit>();
		public List<UsemapEffect> effectList = new List<UsemapEffect>();
		public Value[] values = new Value[0];
		public Value[] playerValues = new Value[0];
	}
}

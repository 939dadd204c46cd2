using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using ValtaNix;

/// <summary>
/// The build's settings, read once from Resources/NBuildSettings: one section per applier class
/// ("[BS_PlayerSettings]"), one "field&lt;tab&gt;value" row per setting. GetApplier gives the applier
/// of that class with the section's values set; a field without a row keeps its default.
/// </summary>
public class NBuildSettings : NrTSingleton<NBuildSettings>
{
	private NDataReader m_Reader = new NDataReader();
	private Dictionary<Type, object> m_Appliers = new Dictionary<Type, object>();

	private NBuildSettings()
	{
		TextAsset kText = Resources.Load( "NBuildSettings" ) as TextAsset;
		m_Reader.LoadFrom( kText.text );
	}

	public T GetApplier<T>() where T : new()
	{
		object kApplier;
		if ( m_Appliers.TryGetValue( typeof( T ), out kApplier ) == false )
		{
			kApplier = new T();
			if ( m_Reader.BeginSection( typeof( T ).Name ) )
			{
				foreach ( NDataReader.Row kRow in m_Reader )
				{
					FieldInfo kField = typeof( T ).GetField( kRow.GetColumn( 0 ) );
					kField.SetValue( kApplier, Convert.ChangeType( kRow.GetColumn( 1 ), kField.FieldType, CultureInfo.InvariantCulture ) );
				}
			}
			m_Appliers[ typeof( T ) ] = kApplier;
		}
		return ( T )kApplier;
	}
}

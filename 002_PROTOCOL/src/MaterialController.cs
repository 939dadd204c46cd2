using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Changes the materials of an object and its children: ChangeColor sets a colour property where
/// a material has it; ChangeShader swaps one shader for another (as a building's floating look
/// while it is moved); Keep remembers the shaders an object has, and Recover puts them back.
/// </summary>
public class MaterialController
{
	private Dictionary<Material, Shader> m_KeptShaders = new Dictionary<Material, Shader>();

	private static IEnumerable<Material> Materials( GameObject go )
	{
		foreach ( Renderer kRenderer in go.GetComponentsInChildren<Renderer>( true ) )
		{
			foreach ( Material kMaterial in kRenderer.materials )
			{
				if ( kMaterial != null )
				{
					yield return kMaterial;
				}
			}
		}
	}

	public static void ChangeColor( GameObject go, string propertyName, Color color )
	{
		if ( go == null )
		{
			return;
		}

		foreach ( Material kMaterial in Materials( go ) )
		{
			if ( kMaterial.HasProperty( propertyName ) )
			{
				kMaterial.SetColor( propertyName, color );
			}
		}
	}

	public void ChangeShader( GameObject go, string fromShader, string toShader )
	{
		if ( go == null )
		{
			return;
		}

		Shader kTo = Shader.Find( toShader );
		foreach ( Material kMaterial in Materials( go ) )
		{
			if ( kMaterial.shader != null && kMaterial.shader.name == fromShader )
			{
				kMaterial.shader = kTo;
			}
		}
	}

	public void Keep( GameObject go )
	{
		m_KeptShaders.Clear();
		if ( go == null )
		{
			return;
		}

		foreach ( Material kMaterial in Materials( go ) )
		{
			m_KeptShaders[kMaterial] = kMaterial.shader;
		}
	}

	public void Recover( GameObject go )
	{
		if ( go == null )
		{
			return;
		}

		foreach ( Material kMaterial in Materials( go ) )
		{
			Shader kShader;
			if ( m_KeptShaders.TryGetValue( kMaterial, out kShader ) )
			{
				kMaterial.shader = kShader;
			}
		}
	}
}

/*
 * Applies a loaded asset to the components of the object that requested it, chosen by the
 * request's objectType. Handlers are kept in a static array indexed by PostProcessType and sized
 * by COUNT; it is filled on the first DoPostProcess call. Each call first checks that the loader
 * holds a loaded object, then returns true for NONE, and otherwise runs the handler for that type.
 * Handlers take the asset from loader.LoadObject and write it into NGUI components, renderers or
 * materials on the owner.
 */
using System;
using UnityEngine;

internal static class TsLoadPostProcess
{
	//일단 임시요.새로 만들어질 수도 있어요
	public interface IProcess
	{
		//로드가 완료된 이벤트를 받는 함수
		bool Process(GameObject owner, TsLoader loader);
	}

	//멤버
	private static IProcess[] _processor = new IProcess[(int)TsLoadRequest.PostProcessType.COUNT];
	/// <summary>
	/// Set by __initailze so the handler array is filled once, on the first call, not at type load.
	/// </summary>
	private static bool      _bInitialize = false;

	public static bool DoPostProcess( TsLoaderBehaviour owner, TsLoader loader)
	{
		// Forwards to the GameObject overload, so both overloads give the same result for the
		// behaviour's own gameObject.
		return DoPostProcess(owner.gameObject, loader);
	}

    public static bool DoPostProcess(GameObject gameObject, TsLoader loader)
    {
		try
		{
			if (_bInitialize == false)
				__initailze();

			// objectType is used directly as the index into _processor, so enum order and array
			// slots must match.
			int ref_iType = (int)loader.Request.objectType;

			// The null check runs before the NONE shortcut, so a NONE request whose object failed
			// to load still returns false.
			if (__verify(gameObject, loader) == false)
			{
				Debug.Log("후처리 verify가 실패했습니다");
				return false;
			}

			if (ref_iType == (int)TsLoadRequest.PostProcessType.NONE)
			{
				return true;
			}

			// A type with no handler registered in __initailze (AUDIO, MESH, OTHER_RESOURCE) has a
			// null slot here; the call throws and the catch below returns false.
			bool ret = _processor[ref_iType].Process(gameObject, loader);
			if (ret==false)
			{
				Debug.Log("후처리 프로세스가 실패했습니다");
			}
			return ret;
		}
		catch( Exception ex )
		{
			Debug.LogError(ex);
			return false;
		}
	}

	static void __initailze()
    {
		// To support a new PostProcessType, add its handler here; a type without a handler in this
		// method falls through to the catch in DoPostProcess.
		_processor[(int)TsLoadRequest.PostProcessType.NGUI_SPRITE] = new NGUI_SPRITE();
		_processor[(int)TsLoadRequest.PostProcessType.NGUI_AUDIO] = new NGUI_AUDIO();
		_processor[(int)TsLoadRequest.PostProcessType.NGUI_FONT] = new NGUI_FONT();
		_processor[(int)TsLoadRequest.PostProcessType.NGUI_TEXTURE] = new NGUI_TEXTURE();
		_processor[(int)TsLoadRequest.PostProcessType.NGUI_MATERIAL] = new NGUI_MATERIAL();
		_processor[(int)TsLoadRequest.PostProcessType.MATERIAL] = new RESTORE_MATERIAL();
		_processor[(int)TsLoadRequest.PostProcessType.TEXTURE] = new RESTORE_TEXTURE();
		_processor[(int)TsLoadRequest.PostProcessType.TEXTURE_MASK] = new RESTORE_TEXTURE_MASK();
		_bInitialize = true;
	}
	static bool __verify( GameObject owner, TsLoader loader)
    {
		// Only the main object is checked; handlers that read ObjList or a particular asset type
		// do their own checks.
		UnityEngine.Object loadObj = loader.LoadObject.Obj;

		// null이면 false
		if (loadObj == null) return false;

		return true;
	}

	#region NGUI_SPRITE
	private class NGUI_SPRITE : IProcess
	{
		public NGUI_SPRITE()
		{
			
		}

		public bool Process(GameObject owner, TsLoader loader)
		{
			// extraString on the request carries the sprite name to use.
			TsLoadRequest ref_Request = loader.Request;

			GameObject atlasPrefab = loader.LoadObject.Obj as GameObject;
			if (atlasPrefab == null)
			{
                Debug.LogError("loader.LoadObject.Obj 에 atlasprefab이 null이에요");
                return false;
			}

            // Only one component kind is handled: UISprite when the owner has one, otherwise
            // UISlicedSprite; an owner with neither still returns true.
            if (owner.GetComponent<UISprite>())
            {
                UISprite[] ref_UISprites = owner.GetComponents<UISprite>();
                foreach (var sprite in ref_UISprites)
                {
                    //아틀라스가 비어 있으면 로드한 아틀라스를 넣는다.
                    if (sprite.atlas == null)
                    {
                        //아틀라스 프리펩이 담겨오는 건 공통이에요
                        sprite.atlas = atlasPrefab.GetComponent<UIAtlas>();

                        if (sprite.atlas != null)
                        {
                            // Shader.Find by the same name rebinds the atlas material to a shader
                            // available in the running player.
                            sprite.atlas.spriteMaterial.shader = Shader.Find(sprite.atlas.spriteMaterial.shader.name);

                        }
                    }

                    //spriteName을 셋팅할때가 있는데 그건 이값으로 세팅한다.
                    //spriteName을 셋팅해 놓은 경우가 있는데 그땐 발동하지마라
                    if (string.IsNullOrEmpty(sprite.spriteName) && ref_Request.extraString != null)
                    {
                        // The name is written only when the sprite has none, so names set in the
                        // editor are kept.
                        sprite.spriteName = ref_Request.extraString;
                    }
                }
            }
            else if (owner.GetComponent<UISlicedSprite>())
            {
                UISlicedSprite[] ref_UISlicedSprites = owner.GetComponents<UISlicedSprite>();
                foreach (var sprite in ref_UISlicedSprites)
                {
                    //아틀라스가 비어 있으면 로드한 아틀라스를 넣는다.
                    if (sprite.atlas == null)
                    {
                        //아틀라스 프리펩이 담겨오는 건 공통이에요
                        sprite.atlas = atlasPrefab.GetComponent<UIAtlas>();
                        // Here the atlas is used without checking that the prefab had a UIAtlas
                        // component.
                        sprite.atlas.spriteMaterial.shader = Shader.Find(sprite.atlas.spriteMaterial.shader.name);
                    }

                    //spriteName을 셋팅할때가 있는데 그건 이값으로 세팅한다.
                    //spriteName을 셋팅해 놓은 경우가 있는데 그땐 발동하지마라
                    if (string.IsNullOrEmpty(sprite.spriteName) && ref_Request.extraString != null)
                    {
                        sprite.spriteName = ref_Request.extraString;
                    }
                }
            }

            return true;
		}
	}
    #endregion NGUI_SPRITE

    #region NGUI_AUDIO
    private class NGUI_AUDIO : IProcess
	{
		public NGUI_AUDIO()
		{
			
		}

		public bool Process(GameObject owner, TsLoader loader)
		{
			TsLoadRequest ref_Request = loader.Request;


			// extraString names the trigger whose clip should be filled, for example "OnClick"
			// matches a UIPlaySound whose trigger is OnClick.
			UIPlaySound[] ref_UISprites = owner.GetComponents<UIPlaySound>();
			
			// If the loaded object is not an AudioClip, refAudio is null and that null is
			// assigned.
			AudioClip refAudio = loader.LoadObject.Obj as AudioClip;

			foreach (var audio in ref_UISprites)
			{
				// 로드된 clip이 되어있다면 셋팅하지 않음
				if (audio.audioClip != null)
					continue;

				// 체크할 수도 있지만 이름비교를 주는 경우 해당하는 타입일때만 그 타입으로 셋팅한다.
				if (audio.trigger.ToString() != ref_Request.extraString)
					continue;
				
				// Only the first matching UIPlaySound with an empty clip is filled; the break
				// leaves the others unchanged.
				audio.audioClip = refAudio;
				break;
			}

			return true;
		}
	}
    #endregion NGUI_AUDIO

    #region NGUI_FONT
    private class NGUI_FONT : IProcess
	{
		public NGUI_FONT()
		{

		}

		public bool Process(GameObject owner, TsLoader loader)
		{
			// The font needs a UILabel, a prefab and a UIFont on it; each missing piece logs an
			// error and returns false.
			UILabel ref_UILabel = owner.GetComponent<UILabel>();
			if (ref_UILabel == null)
			{
				Debug.LogError("owner 에 UILabel이 없네요");
				return false;
			}

			GameObject fontPrefab = loader.LoadObject.Obj as GameObject;
			if (fontPrefab == null)
			{
				Debug.LogError("loader.LoadObject.Obj 에 uifontprefab이 없네요");
				return false;
			}

			UIFont uiFont = fontPrefab.GetComponent<UIFont>();
			if (uiFont == null)
			{
				Debug.LogError("uifontprefab 에 uifont가 없네요");
				return false;
			}

			ref_UILabel.bitmapFont = uiFont;
			return true;
		}
	}
    #endregion NGUI_FONT

    #region NGUI_TEXTURE
    private class NGUI_TEXTURE : IProcess
	{
		public NGUI_TEXTURE()
		{

		}

		public bool Process(GameObject owner, TsLoader loader)
		{
			// UITexture
			UITexture[] ref_UITextures = owner.GetComponents<UITexture>();

			foreach (var tex in ref_UITextures)
			{
				// Every UITexture gets the object; if it is not a Texture the cast gives null and
				// clears mainTexture.
				tex.mainTexture = loader.LoadObject.Obj as Texture;
			}
			return true;
		}
	}
    #endregion NGUI_TEXTURE

    #region NGUI_MATERIAL
    private class NGUI_MATERIAL : IProcess
	{
		public NGUI_MATERIAL()
		{

		}

		public bool Process(GameObject owner, TsLoader loader)
		{
			// UITexture
			UITexture[] ref_UITextures = owner.GetComponents<UITexture>();
			foreach (var tex in ref_UITextures)
			{
				if (tex.mainTexture != null)
				{
					// 공유머터리얼시 메인텍스쳐의 이름과 겹치는 오브젝트가 있는지 확인한다.

					TsLoadObject findLoadObj = TsLoaderManager.Instance.FindLoadObject(tex.mainTexture.name.ToLower());
					if (findLoadObj != null)
						continue;
                }
				// A UITexture with no mainTexture, or one whose texture is not cached, always gets
				// the loaded material.
				tex.material = loader.LoadObject.Obj as Material;
            }

			return true;
		}
	}
    #endregion NGUI_MATERIAL

    #region RESTORE_MATERIAL
    private class RESTORE_MATERIAL : IProcess
	{
		public System.Collections.Generic.List<Material> listMat = new System.Collections.Generic.List<Material>();

		public RESTORE_MATERIAL()
        {
			
        }

		public bool Process(GameObject owner, TsLoader loader)
		{
			// A MeshRenderer is added when missing, so the material always has a renderer to go
			// on.
			MeshRenderer renderer = owner.GetComponent<MeshRenderer>();

			if( renderer == null )
            {
				renderer = owner.AddComponent<MeshRenderer>();
            }

			Material refMat = loader.LoadObject.Obj as Material;

			// sharedMaterial shares the material asset itself, and the shader rebinding on the
			// next line affects every user of that material.
			renderer.sharedMaterial = refMat;
			refMat.shader = Shader.Find(refMat.shader.name);

			return true;
		}
	}
	#endregion RESTORE_MATERIAL

	#region RESTORE_MESHDATA
	private class RESTORE_MESHDATA : IProcess
	{
		public RESTORE_MESHDATA()
		{
			
		}

		public bool Process(GameObject owner, TsLoader loader)
		{
			// Returns true without changing the owner.
			return true;
		}
	}
	#endregion RESTORE_MESHDATA

	#region RESTORE_TEXTURE
	private class RESTORE_TEXTURE : IProcess
	{
		public RESTORE_TEXTURE()
		{

		}

		public bool Process(GameObject owner, TsLoader loader)
		{
			// MeshRenderer 가 있는 경우
			Renderer[] ref_MeshRenderers = owner.GetComponentsInChildren<Renderer>(true);

			foreach (Renderer render in ref_MeshRenderers)
			{
				foreach (var mat in render.sharedMaterials)
				{
					if (mat == null)
						continue;

					mat.shader = Shader.Find(mat.shader.name);
					// Every non-null shared material on each renderer gets the same loaded texture
					// as mainTexture; the change applies to all objects that share those
					// materials.
					mat.mainTexture = loader.LoadObject.Obj as Texture;
				}
			}

			return true;
		}
	}
	#endregion RESTORE_TEXTURE

	#region RESTORE_TEXTURE_MASK
	private class RESTORE_TEXTURE_MASK : IProcess
	{
		public RESTORE_TEXTURE_MASK()
		{

		}

		public bool Process(GameObject owner, TsLoader loader)
		{
			// Same walk as RESTORE_TEXTURE, plus a mask texture for materials that declare
			// _MaskTex.
			Renderer[] ref_MeshRenderers = owner.GetComponentsInChildren<Renderer>(true);

			foreach (Renderer render in ref_MeshRenderers)
			{
				foreach (var mat in render.sharedMaterials)
				{
					if (mat == null)
						continue;

					mat.shader = Shader.Find(mat.shader.name);
					mat.mainTexture = loader.LoadObject.Obj as Texture;

					// mask texture 입히기
					if (mat.HasProperty("_MaskTex"))
					{
						// The mask is read from the second entry of ObjList, so the loader must
						// have filled at least two entries for this request.
						mat.SetTexture("_MaskTex", loader.LoadObject.ObjList[1] as Texture);
					}
				}
			}

			return true;
		}
	}
	#endregion RESTORE_TEXTURE_MASK
}

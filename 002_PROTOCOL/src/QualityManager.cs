/*
 * Keeps graphics settings for three quality tiers (low, medium, high) and applies the current
 * tier. The single instance is created on first access on a persistent "@QualityManager" object.
 * Initialize loads the saved game setting, fills the preload file names and picks the saved tier.
 * The Set* methods fill per-tier values, and QualitySettingsProgress pushes the current tier's
 * values into shader LOD, vsync, blend weights, effect limits, a cloud object and camera culling
 * masks. Load and ChangeLoad start an async preload of the current tier's settings file.
 */
using Teldetec.Framework.Stage;
using System;
using UnityEngine;

public class QualityManager : MonoBehaviour
{
	public enum eQualityType
	{
		QT_LOW,
		QT_MEDIUM,
		QT_HIGH,
		QT_MAX
	}

	private static string ROOT_GAMEOBJECT_NAME = "@QualityManager";

	private static GameObject m_RootGameObject;

	private static QualityManager Inst;

	private QualityManager.eQualityType m_CurQualityType;

	/// <summary>
	/// These arrays have three entries indexed by eQualityType, so QT_MAX is not a valid index.
	/// </summary>
	private string[] m_strPackName = new string[3];

	private string[] m_strPackChagneName = new string[3];

	private int[] m_iLod_Level = new int[3];

	private int[] m_iVSyncCount = new int[3];

	private int[] m_iBlendWeight = new int[3];

	private int[] m_iLayerMask = new int[3];

	private int[] m_iLimitEffectCell = new int[3];

	private int[] m_iLimitEffectScene = new int[3];

	public string[] m_strCloudObjectName = new string[3];

	public static QualityManager Instance
	{
		get
		{
			// Unity's null comparison also treats a destroyed instance as null, so a new holder
			// object and component are made in that case as well.
			if (QualityManager.Inst == null)
			{
				QualityManager.m_RootGameObject = new GameObject(QualityManager.ROOT_GAMEOBJECT_NAME);
				QualityManager.Inst = QualityManager.m_RootGameObject.AddComponent<QualityManager>();
				UnityEngine.Object.DontDestroyOnLoad(QualityManager.m_RootGameObject);
			}
			return QualityManager.Inst;
		}
	}

	public void Initialize()
	{
		NrTSingleton<GameSetting>.Instance.Load();
		this.m_strPackName[0] = "ndt/preloadsettings_l.txt";
		this.m_strPackName[1] = "ndt/preloadsettings_m.txt";
		this.m_strPackName[2] = "ndt/preloadsettings_h.txt";
		this.m_strPackChagneName[0] = "ndt/preloadsettings_change_l.txt";
		this.m_strPackChagneName[1] = "ndt/preloadsettings_change_m.txt";
		this.m_strPackChagneName[2] = "ndt/preloadsettings_change_h.txt";
		// The stored quality number is cast directly to a tier; values 0 to 2 map to low, medium
		// and high.
		this.SetQualityType((QualityManager.eQualityType)NrTSingleton<GameSetting>.Instance.get_quality());
	}

	public void SetQualityType(QualityManager.eQualityType eType)
	{
		if (this.m_CurQualityType != eType)
		{
			this.m_CurQualityType = eType;
		}
	}

	public QualityManager.eQualityType GetQualityType()
	{
		return this.m_CurQualityType;
	}

	/// <summary>
	/// Sets the tier unconditionally and reserves a move to the quality-setting stage.
	/// </summary>
	public void ChagneQualityType(QualityManager.eQualityType eType)
	{
		this.m_CurQualityType = eType;
		StageSystem.ReserveMoveStage(new QualitySettingStage());
	}

	public void Load(PreLoadingSettings.LoadCompleteFunc func)
	{
		// Load creates the head-up pool before reading the normal preload list. ChangeLoad reads
		// the change list and does not create the pool.
		PreLoadingSettings.Instance.CreateHeadUpPool(true);
		PreLoadingSettings.Instance.Load(TsLoader.GetDataFilePath(this.m_strPackName[(int)this.m_CurQualityType], false), func, PreLoadingSettings.LoadType.LT_ASYNC);
	}

	public void ChangeLoad(PreLoadingSettings.LoadCompleteFunc func)
	{
		PreLoadingSettings.Instance.Load(TsLoader.GetDataFilePath(this.m_strPackChagneName[(int)this.m_CurQualityType], false), func, PreLoadingSettings.LoadType.LT_ASYNC);
	}

	/// <summary>
	/// Reads every value for the current tier, so that tier's Set* calls must come first; entries
	/// that were never set are 0.
	/// </summary>
	public void QualitySettingsProgress()
	{
		Shader.globalMaximumLOD = this.m_iLod_Level[(int)this.m_CurQualityType];
		QualitySettings.vSyncCount = this.m_iVSyncCount[(int)this.m_CurQualityType];
		QualitySettings.blendWeights = (BlendWeights)this.m_iBlendWeight[(int)this.m_CurQualityType];
		InstantObjectManager.MAX_CELL_IN_EFFECT_NUM = this.m_iLimitEffectCell[(int)this.m_CurQualityType];
		InstantObjectManager.MAX_HIT_EFFECT_NUM = this.m_iLimitEffectScene[(int)this.m_CurQualityType];
		if (!string.IsNullOrEmpty(this.m_strCloudObjectName[(int)this.m_CurQualityType]))
		{
			GameObject gameObject = GameObject.Find(this.m_strCloudObjectName[(int)this.m_CurQualityType]);
			if (gameObject)
			{
				gameObject.SetActive(true);
			}
		}
		GameObject gameObject2 = GameObject.Find("Main Camera");
		// Passing true includes cameras on inactive children.
		Camera[] componentsInChildren = gameObject2.GetComponentsInChildren<Camera>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			Camera camera = componentsInChildren[i];
			// AND can only turn layers off. A mask of 0b0101 on a culling mask of 0b1111 leaves
			// 0b0101, and an unset mask of 0 hides every layer. Later calls never restore removed
			// layers.
			camera.cullingMask &= this.m_iLayerMask[(int)this.m_CurQualityType];
		}
	}

	public void SetLODLevel(QualityManager.eQualityType eType, int iLOD)
	{
		this.m_iLod_Level[(int)eType] = iLOD;
	}

	public void SetVSyncCount(QualityManager.eQualityType eType, int iVSyncCount)
	{
		this.m_iVSyncCount[(int)eType] = iVSyncCount;
	}

	public void SetBlendWeight(QualityManager.eQualityType eType, int iBlendWeight)
	{
		this.m_iBlendWeight[(int)eType] = iBlendWeight;
	}

	public void SetLayerMask(QualityManager.eQualityType eType, int iLayerMask)
	{
		this.m_iLayerMask[(int)eType] = iLayerMask;
	}

	public void SetLimitEffectCell(QualityManager.eQualityType eType, int iLimitEffectCell)
	{
		this.m_iLimitEffectCell[(int)eType] = iLimitEffectCell;
	}

	public void SetLimitEffectScene(QualityManager.eQualityType eType, int iLimitEffectScene)
	{
		this.m_iLimitEffectScene[(int)eType] = iLimitEffectScene;
	}

	public void SetCloudObjectName(QualityManager.eQualityType eQualityType, string strCloudObjectName)
	{
		this.m_strCloudObjectName[(int)eQualityType] = strCloudObjectName;
	}

	public string GetCloudObjectName(QualityManager.eQualityType eQualityType)
	{
		return this.m_strCloudObjectName[(int)eQualityType];
	}
}

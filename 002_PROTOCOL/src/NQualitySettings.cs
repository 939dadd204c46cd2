/*
 * Holds three-tier values for LOD level, vsync count, skin blend weight, layer mask, two effect
 * limits and a cloud object name. On Start it pushes each tier into the QualityManager singleton,
 * calls QualitySettingsProgress once every value is stored, then destroys its own GameObject.
 * Start pairs array slots 0, 1 and 2 with QT_LOW, QT_MEDIUM and QT_HIGH, while the public
 * accessors index by the enum's integer value, so the two agree only when those members are 0 to
 * 2. Blend weight is the only value converted before it is handed over.
 */
using UnityEngine;

public class NQualitySettings : MonoBehaviour
{
	/// <summary>
	/// Every array has exactly three slots, one per quality tier, so an accessor given an enum
	/// value of 3 or more throws IndexOutOfRangeException.
	/// </summary>
	[HideInInspector]
	public int[]			m_iLodLevel	= new int[3];
	[HideInInspector]
	public int[]			m_iVSyncCount	= new int[3];
	[HideInInspector]
	public int[]			m_iBlendWeight	= new int[3];
	[HideInInspector]
	public int[]			m_iLayerMask	= new int[3];
	[HideInInspector]
	public int[]			m_iLimitEffectCell	= new int[3];
	[HideInInspector]
	public int[]			m_iLimitEffectScene	= new int[3];
	[HideInInspector]
	public string[]			m_strCloudObjectName	= new string[3];

	private void Start () {

		QualityManager.Instance.SetLODLevel(QualityManager.eQualityType.QT_LOW, m_iLodLevel[0]);
		QualityManager.Instance.SetLODLevel(QualityManager.eQualityType.QT_MEDIUM, m_iLodLevel[1]);
		QualityManager.Instance.SetLODLevel(QualityManager.eQualityType.QT_HIGH, m_iLodLevel[2]);

		QualityManager.Instance.SetVSyncCount(QualityManager.eQualityType.QT_LOW, m_iVSyncCount[0]);
		QualityManager.Instance.SetVSyncCount(QualityManager.eQualityType.QT_MEDIUM, m_iVSyncCount[1]);
		QualityManager.Instance.SetVSyncCount(QualityManager.eQualityType.QT_HIGH, m_iVSyncCount[2]);

		QualityManager.Instance.SetBlendWeight(QualityManager.eQualityType.QT_LOW, GetBlendWeightEnum (m_iBlendWeight[0]));
		QualityManager.Instance.SetBlendWeight(QualityManager.eQualityType.QT_MEDIUM, GetBlendWeightEnum (m_iBlendWeight[1]));
		QualityManager.Instance.SetBlendWeight(QualityManager.eQualityType.QT_HIGH, GetBlendWeightEnum (m_iBlendWeight[2]));

		QualityManager.Instance.SetLayerMask(QualityManager.eQualityType.QT_LOW, m_iLayerMask[0]);
		QualityManager.Instance.SetLayerMask(QualityManager.eQualityType.QT_MEDIUM, m_iLayerMask[1]);
		QualityManager.Instance.SetLayerMask(QualityManager.eQualityType.QT_HIGH, m_iLayerMask[2]);

		QualityManager.Instance.SetLimitEffectCell(QualityManager.eQualityType.QT_LOW, m_iLimitEffectCell[0]);
		QualityManager.Instance.SetLimitEffectCell(QualityManager.eQualityType.QT_MEDIUM, m_iLimitEffectCell[1]);
		QualityManager.Instance.SetLimitEffectCell(QualityManager.eQualityType.QT_HIGH, m_iLimitEffectCell[2]);

		QualityManager.Instance.SetLimitEffectScene(QualityManager.eQualityType.QT_LOW, m_iLimitEffectScene[0]);
		QualityManager.Instance.SetLimitEffectScene(QualityManager.eQualityType.QT_MEDIUM, m_iLimitEffectScene[1]);
		QualityManager.Instance.SetLimitEffectScene(QualityManager.eQualityType.QT_HIGH, m_iLimitEffectScene[2]);

		QualityManager.Instance.SetCloudObjectName(QualityManager.eQualityType.QT_LOW, m_strCloudObjectName[0]);
		QualityManager.Instance.SetCloudObjectName(QualityManager.eQualityType.QT_MEDIUM, m_strCloudObjectName[1]);
		QualityManager.Instance.SetCloudObjectName(QualityManager.eQualityType.QT_HIGH, m_strCloudObjectName[2]);

		// Runs only after all seven setting groups are stored, so it sees the full set for every
		// tier.
		QualityManager.Instance.QualitySettingsProgress ();

		// Removes the whole GameObject, not only this component, once the values have been handed
		// over.
		Destroy (gameObject);
	}

	/// <summary>
	/// Maps a stored index to a bone count: 0 gives 1, 1 gives 2 and 2 gives 4. Any other value v
	/// gives v + 1, so 3 also gives 4.
	/// </summary>
	private int GetBlendWeightEnum(int iValue)
	{
		//가중치 스킨의 그룹 별 최대 본 갯수(1/2/4개)
		if (iValue == 2)
			iValue += 2;
		else
			iValue += 1;

		return iValue;
	}

	/// <summary>
	/// Each Set/Get pair writes or reads one tier's slot directly. Values set after Start has run
	/// never reach QualityManager, because the object is already destroyed by then.
	/// </summary>
	public void SetLodLevel(QualityManager.eQualityType eQualityType, int iLodLevel)
	{
		m_iLodLevel [(int)eQualityType] = iLodLevel;
	}

	public int GetLodLevel(QualityManager.eQualityType eQualityType)
	{
		return m_iLodLevel [(int)eQualityType];
	}

	public void SetVSyncCount(QualityManager.eQualityType eQualityType, int iVSyncCount)
	{
		m_iVSyncCount [(int)eQualityType] = iVSyncCount;
	}

	public int GetVSyncCount(QualityManager.eQualityType eQualityType)
	{
		return m_iVSyncCount [(int)eQualityType];
	}

	public void SetBlendWeight(QualityManager.eQualityType eQualityType, int iBlendWeight)
	{
		m_iBlendWeight [(int)eQualityType] = iBlendWeight;
	}

	public int GetBlendWeight(QualityManager.eQualityType eQualityType)
	{
		return m_iBlendWeight [(int)eQualityType];
	}

	public void SetLayerMask(QualityManager.eQualityType eQualityType, int iLayerMask)
	{
		m_iLayerMask [(int)eQualityType] = iLayerMask;
	}

	public int GetLayerMask(QualityManager.eQualityType eQualityType)
	{
		return m_iLayerMask [(int)eQualityType];
	}

	public void SetLimitEffectCell(QualityManager.eQualityType eQualityType, int iLimitEffectCell)
	{
		m_iLimitEffectCell [(int)eQualityType] = iLimitEffectCell;
	}

	public int GetLimitEffectCell(QualityManager.eQualityType eQualityType)
	{
		return m_iLimitEffectCell [(int)eQualityType];
	}

	public void SetLimitEffectScene(QualityManager.eQualityType eQualityType, int iLimitEffectScene)
	{
		m_iLimitEffectScene [(int)eQualityType] = iLimitEffectScene;
	}

	public int GetLimitEffectScene(QualityManager.eQualityType eQualityType)
	{
		return m_iLimitEffectScene [(int)eQualityType];
	}

	public void SetCloudObjectName(QualityManager.eQualityType eQualityType, string strCloudObjectName)
	{
		m_strCloudObjectName [(int)eQualityType] = strCloudObjectName;
	}

	public string GetCloudObjectName(QualityManager.eQualityType eQualityType)
	{
		return m_strCloudObjectName [(int)eQualityType];
	}
}

/*
 * Shows a health value by turning on one child of the bar at a time. The value setter scales a 0–1
 * fraction by the child count and activates only the child at that step. The children are cached
 * the first time a value is set.
 */
using UnityEngine;

public class HPBarProgress : MonoBehaviour
{
	private Color Hp_Color;
	public float Hp_Value;
    int Pre_Step_Value;

	UnityEngine.Transform[] ChildList;
	private int m_iChildCnt;

	public float value
	{
		get
		{
			return Hp_Value;
		}

		set
		{
			if( ChildList == null )
				SetChildList();
            
			// With 10 children, 0.45 gives 4.5, step 4, and child index 3 is turned on; 0 gives
			// step 0 and turns on no child. The getter returns this scaled value, not the
			// fraction.
			Hp_Value = value * ChildList.Length;

			// Same integer step as before: the children are left as they are.
			if( Pre_Step_Value == (int)Hp_Value )
				return;
			
			StepHP_To_Value();
		}
	}

	private void Start()
	{

	}

	private void Update()
	{
	    
	}

	private void Disable()
	{
		if(ChildList != null){
			for( int i = 0; i < m_iChildCnt; ++i ){
				// Turns on only the last child and hides the others.
				if( i == m_iChildCnt - 1 )
					ChildList[i].gameObject.SetActive(true);
				else
					ChildList[i].gameObject.SetActive(false);
			}
		}
	}
	
	void SetChildList()
	{
		if( gameObject.transform.childCount == 0 )
		{
			Debug.LogError("HP Bar Not Find Child !!");
			return;
		}


		if( ChildList == null )
		{
			m_iChildCnt = gameObject.transform.childCount;
			ChildList = new Transform[m_iChildCnt];
			
			for( int i = 0; i < m_iChildCnt; ++i )
				ChildList[i] = gameObject.transform.GetChild(i);
		}
	}

	void StepHP_To_Value()
	{
		Pre_Step_Value = (int)value;
		if( Pre_Step_Value > ChildList.Length ) Pre_Step_Value = ChildList.Length;
		else if( Pre_Step_Value < 0 ) Pre_Step_Value = 0;

		for( int i = 0; i < ChildList.Length; ++i ){
			if( i == Pre_Step_Value-1 )
				ChildList[i].gameObject.SetActive(true);
			else
				ChildList[i].gameObject.SetActive(false);
		}
	}

	public float GetHPValue()
	{
		// Divides the scaled value back into a fraction: 4.5 with 10 children gives 0.45.
		return value / (float)m_iChildCnt;
	}
}

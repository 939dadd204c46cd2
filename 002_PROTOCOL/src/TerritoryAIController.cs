using UnityEngine;

public class TerritoryAIController : MonoBehaviour {
	public CTerritoryUnit unit;
	void Start () {
	
	}

    // Update is called once per frame
    void Update()
    {
        // The unit is ticked once per frame only after it has been assigned.
        if (unit != null)
        {
            unit.Update();
        }
    }
}

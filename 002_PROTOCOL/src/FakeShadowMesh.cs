using UnityEngine;

public class FakeShadowMesh : MonoBehaviour {

    public Transform pivotObject;
    

    // Update is called once per frame
    void Update () {
        // .material gives each renderer its own copy, so heights stay per mesh; pivotObject must
        // be assigned.
        GetComponent<Renderer>().material.SetFloat("_FakeShadowHeightDefault", pivotObject.position.y);
	
	}
}

using UnityEngine;

[ExecuteInEditMode]
public class FakeShadowLight : MonoBehaviour {
// 기본 컨셉은 의미 있는 방향 라이트만 그림자를 만든다는 가정이에요.
// 실제 라이트와는 상관없이 그림자의 방향, 색상을 결정한다는 심플한 원리죠.


// 디렉셔널라이트의 그림자 스타일처럼,
// 바닥에 떨어지는 그림자 메시에 대해서만 쉐이더를 적용하는 방식.

    public Color shadowColor;

    [Range(0.0f,1.0f)]
    public float shadowTrans=0.5f;
    
    // Update is called once per frame
    void Update () {
        // w is 0 so shaders read a direction: only rotation matters, position is ignored.
        Vector4 lightDir=new Vector4(transform.forward.x, transform.forward.y,transform.forward.z,0.0f);

        // These are global values, so with several lights active the last Update wins.
        Shader.SetGlobalVector("_FakeLightDir", lightDir);
		Shader.SetGlobalColor("_FakeShadowColor", shadowColor);
		Shader.SetGlobalFloat("_FakeShadowTrans", shadowTrans);

	
	}
}

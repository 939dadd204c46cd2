using UnityEngine;

public class UIEventMenu : MonoBehaviour
{
    void Start()
    {
    }

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Opens the menu form under the 2D UI root.
	/// </summary>
	public void OnClickUIOpen () {
		UIFormManager.Instance.OpenUIForm<SubMainDlg>("Menu", TsLoadRequest.LoadType.None , "UI Root (2D)");
	}
}

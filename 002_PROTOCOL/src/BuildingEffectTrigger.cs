/*
 * On click, sends a palace level-up click request packet, hides this object, and advances the
 * tutorial with an empty argument.
 */
using UnityEngine;

[AddComponentMenu("TT/BuildingEffectTrigger")]

public class BuildingEffectTrigger : MonoBehaviour
{

	public void OnClick()
	{
        PROTOCOL.GAME.GS_PALACE_LEVELUP_CLICK_REQ req = new PROTOCOL.GAME.GS_PALACE_LEVELUP_CLICK_REQ();

        PROTOCOL.SendPacket.GetInstance().SendObject(
            PROTOCOL.GAME.ID.ePACKET_ID.GS_PALACE_LEVELUP_CLICK_REQ,
            (object)req );

        gameObject.SetActive(false);


        NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
        
    }

    public void SetBuildingOBJ(int kind)
    {

    }
}

using UnityEngine;


/// <summary>
/// Moves a scroll view onto a selected item at once, with no spring animation. The three steps must
/// run in this order: recenter sets the spring target, the jump uses that target, and the bounds
/// restriction corrects the final position.
/// </summary>
public class UIPanelPositionSetter : NrTSingleton<UIPanelPositionSetter>
{
	//==============================================================================
	//Private Class
	//==============================================================================	
	private UIPanelPositionSetter(){}

	//==============================================================================
	//Public Funtion
	//==============================================================================
    //UIPanel을 스크롤 할 때 호루라기의 위치를 correct해주는 기능.
    public void PanelPositionSetting_AccordingTo_SelectedItem(UIScrollView scrollView, GameObject selectedItem)
    {
        SelectedItemCenterOn(scrollView, selectedItem); //카메라를 선택된 Item에(해당 함수를 실행시킨 호루라기)로 옮겨준다.
        SpringPanelTarget_ImmediatelySetting(scrollView); //무브먼트가 적용이 되어서 실제 UI가 호루라기의 위치에 도달하는 시간이 생기는데 그 시간을 없앰
        RestrictWithInBoundsAtPanel(scrollView);	// UIPanel의 Bounds를 재계산.
    }


    //선택된 Item으로 UIPanel이 이동하는 코드.
    private void SelectedItemCenterOn(UIScrollView scrollView, GameObject selectedItem)
    {
        if (scrollView == null) return;
        if (selectedItem == null) return;

        UICenterOnChild controller = selectedItem.GetComponent<UICenterOnChild>();
        if (controller == null)
            controller = selectedItem.AddComponent<UICenterOnChild>();

        // The component is disabled so it does not keep recentering on its own. Recenter is still
        // called once by hand.
        controller.enabled = false;
        controller.Recenter();
    }


    private void SpringPanelTarget_ImmediatelySetting(UIScrollView scrollView)
    {
        if (scrollView == null) return;

        SpringPanel springPanel = scrollView.GetComponent<SpringPanel>();
        if (springPanel == null)
            return;

        Vector3 nowPosition = scrollView.transform.localPosition;
        Vector3 targetPosition = springPanel.target;

        // The panel's clip offset is shifted by the opposite of the move, so the visible content
        // stays lined up. For example, moving by (0, 120) lowers clipOffset.y by 120.
        scrollView.transform.localPosition = targetPosition;

        Vector3 offset = targetPosition - nowPosition;
        Vector2 clipOffset = scrollView.panel.clipOffset;

        clipOffset.x -= offset.x;
        clipOffset.y -= offset.y;

        scrollView.panel.clipOffset = clipOffset;
    }

    //Panel의 RestrictWithinBounds을 적용.
    // 옮겨진 UIScrollView의 PanelBound을 바로바로 갱신을 시켜준다.
    private void RestrictWithInBoundsAtPanel(UIScrollView scrollView)
    {
        if (scrollView == null)
            return;

        // Passing false makes the correction apply at once instead of animating.
        scrollView.RestrictWithinBounds(false);
    }
}

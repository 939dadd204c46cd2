using UnityEngine;
using Xunit;

[Collection( "Stages" )]
public class InventoryJobTests : IClassFixture<SocialJobTests.Territory>
{
	/// <summary> The menu's storage button opens the inventory on the item the login's item list gave the player
	/// (three boulders); the item table's other slots stay hidden. </summary>
	[Fact]
	public void TheInventoryOpensOnThePlayersItem()
	{
		SocialJobTests.Press( SocialJobTests.Main, "Button_Menu" );
		SocialJobTests.Press( UIFormManager.Instance.FindUIForm<SubMainDlg>( "Menu" ), "Button_Inventory" );

		UIPanel panel = UITool.GetPanel( "ItemStorage_Inventory" );
		Assert.True( panel.gameObject.activeInHierarchy );
		Transform slot = NkUtil.GetChild( panel.transform, "ItemButton120_4" );
		Assert.Equal( "Boulder", NkUtil.GetChild( slot, "Label_Name" ).GetComponent<UILabel>().text );
		Assert.Equal( "3", NkUtil.GetChild( slot, "Label_count" ).GetComponent<UILabel>().text );
		Assert.False( NkUtil.GetChild( panel.transform, "ItemButton120_5" ).gameObject.activeSelf );
	}
}

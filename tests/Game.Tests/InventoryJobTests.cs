using UnityEngine;
using Xunit;

[Collection( "Stages" )]
public class InventoryJobTests : IClassFixture<SocialJobTests.Territory>
{
	/// <summary> The menu's storage button opens the inventory on the item the login's item list gave the player
	/// (three boulders); the item table's other slots stay hidden. A slot turned on shows its item's explanation, type and cost. </summary>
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

		// The detail panel: slot 1's heal potion, ticked on opening, then slot 2's herb (a material, made of nothing) pressed, then slot 1 again.
		Transform info = NkUtil.GetChild( panel.transform, "ItemInfo" );
		System.Func<string[]> detail = () => System.Array.ConvertAll( new[] { "Label_Explain", "Label_Type", "Label_Cost" }, label => NkUtil.GetChild( info, label ).GetComponent<UILabel>().text ?? "" );
		SocialJobTests.Run( () => detail()[0] != "" );
		Assert.Equal( new[] { "Heals the units around the place it is used.", "공성물품", "Herb 1개" }, detail() );
		NkUtil.GetChild( panel.transform, "ItemButton120_2" ).gameObject.SendMessage( "OnClick" );
		Assert.Equal( new[] { "A herb from the fields; the market makes heal potions from it.", "재료물품", "" }, detail() );
		// The slots are one choice: slot 1 pressed again shows its potion, the one slot ticked.
		NkUtil.GetChild( panel.transform, "ItemButton120_1" ).gameObject.SendMessage( "OnClick" );
		Assert.Equal( "Heals the units around the place it is used.", detail()[0] );
		Assert.Single( panel.GetComponentsInChildren<UIToggle>(), toggle => toggle.value );
	}
}

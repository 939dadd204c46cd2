/*
 * Gathers the relative locations of the game's data tables and two download URLs as public static
 * strings, along with small helpers that read the app's data folder. Each table path is one of
 * three directory prefixes followed by a file name, joined once during static initialization. Most
 * use the customserialize prefix, while three map tile and cell entries use serialize. The two
 * bundle flags are read from a global reference object on every access instead of being stored
 * here. MobileXmlDataPath and CheckURLKeyWord both start from Application.dataPath: the first
 * turns it into a file URL and the second searches it for a keyword.
 */
#pragma warning disable 1591

using System;
using UnityEngine;


public static class CDefinePath
{
	/// <summary>
	/// Evaluated once during the class's static initialization by asking the build settings for the
	/// project's web URL and appending an update-page query with platform=android. The result is
	/// stored, so a WebURL changed later is not picked up unless this public field is reassigned.
	/// Because all static fields share that initialization, an exception thrown inside
	/// NBuildSettings here would surface as a TypeInitializationException and leave every
	/// CDefinePath member unusable.
	/// </summary>
	public static string STR_APKDownloadPath = NBuildSettings.Instance.GetApplier<BS_ProjectTT>().WebURL + "/mobile/updateurl.aspx?code=1&platform=android";
	/// <summary>
	/// Built the same way as the Android URL and differs only in platform=ios.
	/// </summary>
	public static string STR_IPADownloadPath = NBuildSettings.Instance.GetApplier<BS_ProjectTT>().WebURL + "/mobile/updateurl.aspx?code=1&platform=ios";

	/// <summary>
	/// Static fields initialize in the order written, so these directory prefixes must stay above
	/// every path built from them. A path moved above its prefix would concatenate with null and
	/// keep only its bare file name, for example 'building' instead of 'customserialize/building'.
	/// </summary>
	static string		ms_strXMLbundlePath = "assetbundles/xml/";
	static string		ms_strXMLPath = "xml/";
	/// <summary>
	/// Composed paths copy this value at initialization, so reassigning this public field later
	/// changes none of them. Each prefix ends in '/' and has no leading slash, so the results are
	/// relative: 'customserialize/' + 'quest' gives 'customserialize/quest'.
	/// </summary>
	public static string ms_strCustomSerializeDir = "customserialize/";
	public static string ms_strSerializeDir = "serialize/";
	public static string ms_strNonSerializeDir = "nonserialize/";

	public static string QuestNpcGroupURL = ms_strCustomSerializeDir + "questnpcgroup";

	public static string	CharKindInfoURL = ms_strCustomSerializeDir + "charkind_info";
	public static string	CharNPCInfoURL = ms_strCustomSerializeDir + "charnpc_info";
	public static string	SoldiersInfoURL = ms_strCustomSerializeDir + "soldier_kind";
	public static string	SolDetailURL = ms_strCustomSerializeDir + "soldier_detail";
	public static string BuildInfoURL = ms_strCustomSerializeDir + "building";
	public static string SkillInfoURL = ms_strCustomSerializeDir + "skilldevelop";
	public static string GeneralMsgURL = ms_strCustomSerializeDir + "text_message";

	public static string TrritoryCellURL = ms_strCustomSerializeDir + "territory_cell";

	public static string Building_EXP_URL = ms_strCustomSerializeDir + "building_exp";
	public static string Building_Cultivation_URL = ms_strCustomSerializeDir + "building_cultivation";
	public static string Building_Scout_Text_URL = ms_strCustomSerializeDir + "building_scout_text";
	public static string Territories_ExpansionURL = ms_strCustomSerializeDir + "territories_expansion_info";
	public static string ReservedWordURL = ms_strCustomSerializeDir + "reservedword";
	public static string IntimacyURL = ms_strCustomSerializeDir + "intimacy";
	public static string BattleBalanceFairnessURL = ms_strCustomSerializeDir + "battle_balance_fairness";
	public static string MaxPeopleURL = ms_strCustomSerializeDir + "house_per_maxpeople";
	public static string ClassURL = ms_strCustomSerializeDir + "general_class";

	/// <summary>
	/// One of the few tables under the serialize prefix, giving 'serialize/map_tileinfo_0_1'. The
	/// same 'map_tileinfo_' stem appears further down as CASTALEMAPATTR, which stops at the
	/// underscore and carries no suffix.
	/// </summary>
	public static string WorldMapAttrURL = ms_strSerializeDir + "map_tileinfo_0_1";

	public static string TEXT_QUESTDLG_001 = ms_strCustomSerializeDir + "text_quest_dialog_001";
	public static string TEXT_QUESTDLG_002 = ms_strCustomSerializeDir + "text_quest_dialog_002";
	public static string TEXT_QUESTDLG_003 = ms_strCustomSerializeDir + "text_quest_dialog_003";
	public static string TEXT_QUESTDLG_MOBILE = ms_strCustomSerializeDir + "text_quest_dialog";

	public static string TEXT_LEVEL_EXP = ms_strCustomSerializeDir + "level_exp";
	public static string SOLDIER_MAX_COMMAND = ms_strCustomSerializeDir + "soldier_max_command";

	//. Item_Scale
	public static string ITEMSCALE_PATH = ms_strCustomSerializeDir + "item_scale";
	
	//퀘스트 관련
	public static string QUEST_COMMON_PATH = ms_strCustomSerializeDir + "quest";
	public static string QUEST_COMMON_SUB_PATH = ms_strCustomSerializeDir + "quest_sub";
	public static string QUEST_GROUP_PATH = ms_strCustomSerializeDir + "questgroup";
	public static string QUEST_GROUP_REWARD_PATH = ms_strCustomSerializeDir + "group_reward";
	public static string NPC_QUEST_MATCH_PATH = ms_strCustomSerializeDir + "npc_quest_match";
	public static string QUEST_DIALOG_PATH = ms_strCustomSerializeDir + "quest_dialog";
	public static string QUEST_DIALOG_CHAPTER_PATH = ms_strCustomSerializeDir + "quest_chapter";
	public static string QUEST_REWARD_PATH = ms_strCustomSerializeDir + "quest_reward";
	public static string QUEST_CLIENTNPC_INFO = ms_strCustomSerializeDir + "clientnpc_info";
	public static string QUEST_BROADCAST_INFO_PATH = ms_strCustomSerializeDir + "questbroadcastinfo";
	public static string QUEST_NPC_POS_PATH = ms_strCustomSerializeDir + "quest_npc_pos";
	public static string QUEST_NPC_POS_DETAIL_PATH = ms_strCustomSerializeDir + "quest_npc_pos_detail";
	public static string QUEST_CAMERA_PATH = ms_strCustomSerializeDir + "quest_camera";
	public static string QUEST_DROP_ITEM_PATH = ms_strCustomSerializeDir + "quest_drop_items";
	public static string QUEST_GUILD_PATH = ms_strCustomSerializeDir + "quest_guild";
	public static string QUEST_BOOSTER_GROUP_PATH = ms_strCustomSerializeDir + "questboostergroup";
	public static string QUEST_QUEST_RESET_INFO_PATH = ms_strCustomSerializeDir + "quest_reset_limit_info";

	//일일업무 관련
	public static string TASK_INFO_PATH = ms_strCustomSerializeDir + "charactertask";
	public static string TASK_REWARD_PATH = ms_strCustomSerializeDir + "charactertask_reward";

	//튜토리얼
	public static string TUTORIAL_BUBBLE_PATH = ms_strCustomSerializeDir + "quest_tutorial_text";
	
	//폰트 색맵정보
	public static string FONT_COLOR_PATH = ms_strCustomSerializeDir + "font_color";
	
	//던전
	public static string DUNGEON_SECTION_PATH = ms_strCustomSerializeDir + "dungeon_section";
	public static string DUNGEON_PATH = ms_strCustomSerializeDir + "dungeon";
	public static string DUNGEON__PORTAL_PATH = ms_strCustomSerializeDir + "dungeon_portal";
	
	public static string ECO_TALK_PATH = ms_strCustomSerializeDir + "eco_talk";
	public static string ECO_PATH = ms_strCustomSerializeDir + "eco";
	public static string ECO_DAMAGE_PATH = ms_strCustomSerializeDir + "eco_damage";
	
	public static string GUIDE_PATH = ms_strCustomSerializeDir + "guide";	//가이드
	public static string QUIZ_PATH = ms_strCustomSerializeDir + "text_quiz_dialog";	//퀴즈
	public static string SYSTEM_CONSTANT_PATH = ms_strCustomSerializeDir + "system_constant";
	
	//GRID ATB DATA
	public static string CASTALEMAPATTR = ms_strSerializeDir + "map_tileinfo_";
	/// <summary>
	/// Also under serialize rather than customserialize, giving 'serialize/battlemap_cellatbinfo'.
	/// </summary>
	public static string BATTLEMAP_CELLATBINFO_PATH = ms_strSerializeDir + "battlemap_cellatbinfo";
	
	//Hero vs Hero XML path
	public static string WeaponInfoURL = ms_strCustomSerializeDir + "weapon";
	public static string BattleMapInfoURL = ms_strCustomSerializeDir + "battle_map";
	public static string GridCellInfoURL = ms_strCustomSerializeDir + "battle_grid_cell";
	public static string MagicInfoURL = ms_strCustomSerializeDir + "magic_kind";
	public static string MagicInfo_detailURL = ms_strCustomSerializeDir + "magic_detail";
	public static string EffectUnitInfoURL = ms_strCustomSerializeDir + "effect_unit";
	public static string EffectDataInfoURL = ms_strCustomSerializeDir + "effect_data";
	public static string ScenarioBattleInfoURL = ms_strCustomSerializeDir + "scenario_battle_info";

	//Batle
	public static string BattleRewardInfoURL = ms_strCustomSerializeDir + "battle_reward_info";
	public static string BattleMatchScoreInfoURL = ms_strCustomSerializeDir + "battle_match_score";
	
	//AOS
	public static string AOS_EnhanceInfoURL = ms_strCustomSerializeDir + "aos_enhanceinfo";
	
	//Item
	public static string s_strItemAccessoryURL = ms_strCustomSerializeDir + "item_accessory";
	public static string s_strItemArmorURL = ms_strCustomSerializeDir + "item_armor";
	public static string s_strItemBoxURL = ms_strCustomSerializeDir + "item_box";
	public static string s_strItemCostumeURL = ms_strCustomSerializeDir + "item_costume";
	public static string s_strItemMaterialURL = ms_strCustomSerializeDir + "item_material";
	public static string s_strItemQuestURL = ms_strCustomSerializeDir + "item_quest";
	public static string s_strItemRideURL = ms_strCustomSerializeDir + "item_ride";
	public static string s_strItemSecondEquipURL = ms_strCustomSerializeDir + "item_secondequip";
	public static string s_strItemSuppliesURL = ms_strCustomSerializeDir + "item_supplies";
	public static string s_strItemWeaponURL = ms_strCustomSerializeDir + "item_weapon";
	public static string s_strItemProductionURL = ms_strCustomSerializeDir + "item_production"; 
	public static string s_strItemRankURL = ms_strCustomSerializeDir + "item_rank";
	public static string s_strItemAutoBuyURL = ms_strCustomSerializeDir + "item_autobuy";
	public static string s_strItemBreakURL = ms_strCustomSerializeDir + "item_break";
	
	public static string s_strFixedPriceURL = ms_strCustomSerializeDir + "fixed_price";
	public static string s_strMakingSkillURL = ms_strCustomSerializeDir + "making_skill";
	public static string s_strMakeSkillExpURL = ms_strCustomSerializeDir + "make_skill_exp";

	public static string s_strLoadingTextURL = ms_strCustomSerializeDir + "loading_text";
	
	public static string s_strBuyItem = ms_strCustomSerializeDir + "buyitem";
	public static string s_strGuildInfo = ms_strCustomSerializeDir + "guild_info";

	public static string s_strGuildContributionStore = ms_strCustomSerializeDir + "guild_contribution";

	/// <summary>
	/// Keeps capital letters, as do the Title_Buff and PlunderInfo entries. Nothing here changes
	/// case, so on case-sensitive storage the file names must match this casing exactly.
	/// </summary>
	public static string s_strBarter = ms_strCustomSerializeDir + "Item_Barter";
	public static string s_strScoutGeneral = ms_strCustomSerializeDir + "scout";
	
	public static string CharMonarchInfoURL = ms_strCustomSerializeDir + "monarch_info";

    public static string CUSTOM_PART_PATH = ms_strCustomSerializeDir + "monarchcustomparttable";

	/// <summary>
	/// A property rather than a field, so each read goes to NrGlobalReference.Instance and reflects
	/// the flag's current value instead of a copy taken at initialization like the paths above.
	/// ms_bNDTBUNDLE below works the same way.
	/// </summary>
	public static bool	ms_bXMLBUNDLE	{
		get { return NrGlobalReference.Instance.useXMLBundle; }
	}

	public static bool	ms_bNDTBUNDLE	{
		get { return NrGlobalReference.Instance.useNDTBundle; }
	}

	public static string BATTLE_CONSTANT_URL = ms_strCustomSerializeDir + "battle_constant";
	public static string BATTLE_MATCH_INFO_PATH = ms_strCustomSerializeDir + "battle_match_info";

	// event
	public static string EventTriggerInfoURL = ms_strCustomSerializeDir + "eventtrigger_info";

	// GameDrama
	public static string GameDramaInfoURL = ms_strCustomSerializeDir + "gamedrama";

	// Buff Info All Category XML
	public static string BuffInfoManagerURL = ms_strCustomSerializeDir + "buff_system";
	
	public static string WeaponEffectManagerURL = ms_strCustomSerializeDir + "item_effect_info";
	
	public static string GENERAL_UPGRADE_URL = ms_strCustomSerializeDir+"general_upgrade";
	
	public static string ResourceInfoManagerURL = ms_strCustomSerializeDir+"resource";

	public static string LimitInfo_ItemURL = ms_strCustomSerializeDir+"limitinfo_item";
	public static string LimitInfo_NPCURL = ms_strCustomSerializeDir+"limitinfo_npc";
	public static string LimitInfo_QuestURL = ms_strCustomSerializeDir+"limitinfo_quest";
	public static string LimitInfo_MapURL = ms_strCustomSerializeDir+"limitinfo_map";
	public static string LimitInfo_GateURL = ms_strCustomSerializeDir+"limitinfo_gate";
	public static string LimitInfo_SystemURL = ms_strCustomSerializeDir+"limitinfo_system";
	
	public static string USEDRAGONBALL_PATH = ms_strCustomSerializeDir+"usedragonball";
	
	public static string s_strStratagem_infoURL = ms_strCustomSerializeDir + "stratagem_info";
	public static string EventInfo_PATH = ms_strCustomSerializeDir + "event_info";
	public static string MilitaryUnity_Reward = ms_strCustomSerializeDir + "militaryunity_reward";
	
	//타이틀
	public static string CHARACTER_TITLE_DEFINE_PATH = ms_strCustomSerializeDir + "charactertitledefine";
	public static string CHARACTER_TITLE_INFO_PATH = ms_strCustomSerializeDir + "charactertitleinfo";	//무장 및 결혼 상대가 획득가능한 칭호 정보
	public static string CHARACTER_TITLE_BUFF = ms_strCustomSerializeDir + "Title_Buff";
	
	//약탈 NPC정보 값
	public static string Plunder_PlayerLimit_Data_URL = ms_strCustomSerializeDir + "PlunderInfo";
	
	//챕터9 일반전투 캐릭터 대화
	public static string GENERALBATTLE_TALK_PATH = ms_strCustomSerializeDir + "generalbattle_talk";
	
	public static string TUTORIAL_GESTURE_PATH = ms_strCustomSerializeDir + "tutorial_gesture";
	
	public static string RESTRICTION_PATH = ms_strCustomSerializeDir + "restriction";
	
	public static string LIFESKILL_PATH = ms_strCustomSerializeDir + "life_skill";
	public static string LIFESKILLINFO_PATH = ms_strCustomSerializeDir + "life_skill_info";
	
	public static string EVENTGIVEITEM_PATH = ms_strCustomSerializeDir + "event_giveitem";
	
	public static string CONTENT_START_PATH = ms_strCustomSerializeDir + "content_start";
	
	public static string HEARSAYDATA_PATH = ms_strCustomSerializeDir + "hearsay_info";
	
	public static string DRAGONBALLUSELOG_INFO_PATH = ms_strCustomSerializeDir + "dragonballuse";
	
	public static string BATTLE_SIEGE_INFO_PATH = ms_strCustomSerializeDir + "battle_siege_info";
	
	public static string BATTLEBOSSCHARDATA_PATH = ms_strCustomSerializeDir + "battle_boss_char";

	public static string MobileXmlDataPath()
	{
		string sPath = Application.dataPath + "/Mobile/";
		
		string stPath = "file://" + sPath.Substring(sPath.IndexOf('/'));
		
		NDebug.Log("==============================" + stPath);
			
		return stPath;
	}

	/// <summary>
	/// Both return the private relative, slash-terminated directory names above: XMLBundlePath
	/// gives 'assetbundles/xml/' and XMLPath gives 'xml/'.
	/// </summary>
	public static string	XMLBundlePath() { return ms_strXMLbundlePath; }
	public static string	XMLPath() { return ms_strXMLPath; }

	/// <summary>
	/// Reports whether Key appears in Application.dataPath, ignoring case by upper-casing both
	/// strings first. The test is 0 &lt; index, so a match at the very start of the path gives
	/// false, the same as no match (-1). With data path '/Game/Test', key 'test' is found at index
	/// 6 and gives true, but key '/game' is found at 0 and gives false. A null Key throws on
	/// ToUpper.
	/// </summary>
	public static bool CheckURLKeyWord(string Key)
	{
		string sURL = Application.dataPath;

		Key = Key.ToUpper();
		sURL = sURL.ToUpper();

		int iIndex = sURL.IndexOf(Key);
		return 0 < iIndex;
	}
}	// class CDefinePath

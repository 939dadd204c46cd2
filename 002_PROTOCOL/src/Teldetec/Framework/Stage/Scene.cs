namespace Teldetec.Framework.Stage
{
	/// <summary>
	/// The scene the game is in: a stage names its type, and ChangeSceneType, called once the
	/// stage's scene is loaded, moves CurScene to PreScene and sets the new one.
	/// </summary>
	public static class Scene
	{
		public enum Type
		{
			NONE = 0,
			LOGIN,
			// The main screen (MainDlg's) is the territory's: the scene TerritoryStage names, under each of its names.
			MAIN = 3,
			TERRITORY = 3,
			FIELD = TERRITORY,
			MY_TERRITORY,
			OTHER_TERRITORY,
			VISIT_TERRITORY,
			QUEST_TERRITORY,
			FOREST_TERRITORY,
			TERRITORY_EDIT,
			TERRITORY_DEDE,
			QUEST_TERRITORY_EDIT,
			SpecialTerritoryEditScene,
			EXTENSION,
			BASE_EDIT,
			PATTERN_EDIT,
			QUEST_EDIT,
			ROOM_CREATE,
			OBSERVE,
			VISIT,
			GAME,
			SCENE,
			SCENE_KINGDOM,
			TOWN,
			TOWNMAP_EDITOR,
			PLAZA,
			GROUND,
			WORLD_MAP,
			Lobby,
			GUILD,
			GUILD_RAID,
			GATE,
			EPIC,
			SIEGE,
			SIEGE_GUILD_BATTLE,
			WAR_READY,
			MINI_CASTLE,
			IN_DUNGEON,
			STORYDUNGEON,
			QUEST,
			HUNT,
			ATTACK,
			ATTACK_RANK,
			REVENGE,
			// The battle's scene (SimBattleStage's) under each of its names.
			BATTLE,
			SIMBATTLE = BATTLE,
			BATTLE_RTS,
			BATTLE_PVP,
			BATTLE_ROOM,
			BATTLE_SERVER,
			BATTLE_TRAINING,
			BATTLE_DEFENSE,
			BRIDGEMODE_BATTLESERVER,
			DEFENSEBATTLE,
			BOSS_INVASION,
			ANNIHILATION_BATTLE,
			FRIENDSHIP_BATTLE,
			FRIENDSHIP_BATTLE_WATCH,
			DEMONIC_INVADE_BATTLE,
			DEMONIC_INVADE_BATTLE_WATCH,
			RTS,
			RTS_BATTLE,
			MULTI,
			PVE,
			PVP,
			PVP_NEW,
			PVP_MATCH,
			PVP_INGAME,
			PVP_PRACTICE,
			PRACTICE,
			LEAGUEMATCHMAIN,
			REPLAY,
			SIMULATOR,
			// The simulator battle's scene is the one SimBattleStage names.
			SIMULATOR_BATTLE = SIMBATTLE,
			SIMULATION,
			STAGE_LAB,
			STAGE_MAINMENU,
			STAGE_PVP,
			BATTLETEST,
			BENCHMARK_BATTLE,
			TEST_INGAME,
			MENUTEST,
			MODELVIEWER,
			MAPPINGTOOL,
			BALANCE_TOOL,
			COUNT,
		}

		public static Type CurScene = Type.NONE;
		public static Type PreScene = Type.NONE;

		public static void ChangeSceneType( Type type )
		{
			PreScene = CurScene;
			CurScene = type;
		}
	}
}

/// <summary>
/// Map cell attributes as single-bit flags from 1 to 32768, so one value can combine several.
/// CELLATB_ALL (65535) sets all sixteen bits, and CELLATB_MAX is 16, the number of those flags.
/// </summary>
[System.Serializable]
public enum MAPCELLATB
{
	CELLATB_NONE = 0,
	CELLATB_BUILD_LAND = 1,
	CELLATB_WATER = 2,
	CELLATB_BUFF_OBJECT = 4,
	CELLATB_WALLFLOOR = 8,
	CELLATB_DEFENSETOWER = 16,
	CELLATB_UNITDROPLIMIT = 32,
	CELLATB_STREET = 64,
	CELLATB_IGNOREOBSTACLE = 128,
	CELLATB_FOREST = 256,
	CELLATB_RICE = 512,
	CELLATB_NOFLY_ZONE = 1024,
	CELLATB_MOAT = 2048,
	CELLATB_TESTSIGHT = 4096,
	CELLATB_TESTSIGHT2 = 8192,
	CELLATB_BRRICADE = 16384,
	CELLATB_BLOCK = 32768,
	CELLATB_ALL = 65535,
	CELLATB_MAX = 16,
}

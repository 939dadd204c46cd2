    
/*
 * Supplies patch locations: a local root fixed to Unity's persistent data path when the class
 * initializes, and a remote root rebuilt on every read as '{type}://{rootPath}' from the patch
 * build settings.
 */
namespace DEFINE
{
    public static class PatchDefine
    {  
        //배포 해야할 최상위 root
        public static string localRoot = UnityEngine.Application.persistentDataPath;
        public static string localAndroid = UnityEngine.Application.persistentDataPath;

        public static string HTTP_PATH_OUTTER
        {
            get
            {
                return string.Format("{0}://{1}", NBuildSettings.Instance.GetApplier<BS_NPatch>().type, NBuildSettings.Instance.GetApplier<BS_NPatch>().rootPath);
            }
        }
		public static string GetLocalRoot()
		{
            var localRoot = DEFINE.PatchDefine.localRoot;
            return localRoot;
			
		}	
		
		public static string GetRemoteRoot()
		{
			return DEFINE.PatchDefine.HTTP_PATH_OUTTER;
		}
	}
}

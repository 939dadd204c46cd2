using UnityEngine;

namespace RPU
{
    public enum AssetCacheGroup
    {
        DontDestroy = 0,    // 파괴되지 않음
        DestroyLoadLevel = 1,     // 씬교체에 의해 삭제됨
        UserControl = 2,    // 유저에 의한 삭제가 필요

        Temporal = 3,   // 잠시 캐쉬하고 있다는 의미... 자동으로 삭제되지 않음... (Resource.Unload()를 부르는 경우가 아니라면 메모리 영역에 남아 있을 수 있음)
        None = 4,   //캐쉬하지 않음
        /// <summary>
        /// MAX_COUNT has the same value as None, so it counts only the four caching groups, 0 to 3.
        /// </summary>
        MAX_COUNT = 4,
        /// <summary>
        /// Patch downloads (pre-downloaded patch files, portraits): above MAX_COUNT, so kept in no
        /// memory cache group.
        /// </summary>
        PATCH = 5
    }
}

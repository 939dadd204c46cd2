using UnityEngine;

namespace ScrollGrid
{
	/// <summary>
	/// Serializable so Unity saves these settings with the component that holds them. maxPerLine is
	/// an integer divisor in the layout math, so it must be at least 1; zero throws.
	/// </summary>
	[System.Serializable]
	public class SerializeInfo
	{
        /// <summary>
        ///     롤링 객체 Prefab
        /// </summary>
        [HideInInspector]
		public GameObject rollingObjPrefab = null;

        /// <summary>
        ///     배치 방향
        /// </summary>
        [SerializeField]
		public Arrangement arrangement;

        /// <summary>
        ///     셀 사이즈(Width)
        /// </summary>
        [SerializeField]
		public float cellWidth = 200;

        /// <summary>
        ///     셀 사이즈(Height)
        /// </summary>
        [SerializeField]
		public float cellHeight = 200;

        /// <summary>
        ///     가로 or 세로 라인당 개수
        /// </summary>
        [SerializeField]
		public int maxPerLine = 10;

        /// <summary>
        ///     아직 사용되지 않음
        /// </summary>
		[SerializeField, HideInInspector]
		public bool keepWithinPanel;

        /// <summary>
        /// 메모리 청소 정보
        /// </summary>
        [SerializeField]
        public MemoryCleanData memoryClear;

        /// <summary>
        ///     생성자
        /// </summary>
        public SerializeInfo()
        {
            // Created here so memoryClear is never null on a new instance.
            memoryClear = new MemoryCleanData();
        }
    }
}

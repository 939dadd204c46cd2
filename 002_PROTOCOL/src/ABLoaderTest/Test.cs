using UnityEngine;

namespace ABLoaderTest
{
	// 1. sphere.fbx필요
	// 2. sphere.fbx필요로 sphere.prefab만듬
	// 3. sphere.prefab로 sphere.prefab_a,iOS.assetbundle, sphere.prefab_a,android.assetbundle생성( 자신의 에셋번들이름, 타 플랫폼 에셋번들, maifests)
	// 4. 위 유니티 프로젝트에서 진행중 (sphere만 생성해 놓고 execut의 root폴더에 인터널로 AssetBundleManager같은 폴더에 넣어놓음)
	class Test
	{
		/// <summary>
		/// Sample of the request, create and load sequence; the step notes above describe how the
		/// sphere test bundles are prepared.
		/// </summary>
		public Test()
		{
		}

		private void Load()
		{
			// A parameterless request takes GlobalType and has an empty file path.
			TsLoadRequest request = new TsLoadRequest(); // 경로를 주지 않으면 로더가 알아서 하도록
			TsLoader loader = TsLoader.Create(request);
			bool loadResult = loader.Load();
			if (loadResult)
			{

			}
		}

		private void LoadAsync()
		{
		}

		private void Loaded(TsLoadObject loadedData)
		{
		}
	}
}

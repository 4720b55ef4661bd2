/*
 * Supplies the prefab a subclass instantiates: a directly assigned prefab, or otherwise one loaded
 * from Resources under the Prefabs/Instantiatables folder.
 */
using UnityEngine;

namespace Utilities
{
	public abstract class PrefabInstantiatorBase : MonoBehaviour
	{
		
		public const string BASE_INSTANTIATABLES_DIRECTORY = "Prefabs/Instantiatables";
		
		[SerializeField] private GameObject prefabToInstantiate;

		[SerializeField] private string prefabPath;

		protected string PrefabPath {
			get { return prefabPath; }
		}

		protected GameObject PrefabToInstantiate {
			get { return prefabToInstantiate; }
		}

		/// <summary>
		/// Takes the PrefabToInstantiate if set, then the PrefabPath if set, then nothing
		/// </summary>
		public GameObject GetObjectToInstantiate()
		{
			if(PrefabToInstantiate != null) return PrefabToInstantiate;

			var path = Gilbert.PathCombine(BASE_INSTANTIATABLES_DIRECTORY, PrefabPath);
			// Resources.Load returns null when nothing is at that path, and the as cast gives null
			// for a non-GameObject asset.
			return Resources.Load(path) as GameObject;
		}
	}
}

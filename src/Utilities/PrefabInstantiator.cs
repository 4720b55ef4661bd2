/*
 * Creates its prefab at most once as a child of this object, sized as configured, and returns its
 * component of type T; later calls reuse that instance until DestroyObject clears it.
 */
using UnityEngine;

namespace Utilities
{
	public class PrefabInstantiator : PrefabInstantiatorBase
	{
		[SerializeField] private bool fitHeight;
		[SerializeField] private bool fitWidth;

		public bool FitHeight {
			get { return fitHeight; }
		}

		public bool FitWidth {
			get { return fitWidth; }
		}

		public GameObject InstantiatedObject { get; private set; }

		public T Instantiate<T>()
		{
			if(InstantiatedObject != null) return InstantiatedObject.GetComponent<T>();

			InstantiatedObject = Object.Instantiate(GetObjectToInstantiate());
			PrefabHelper.SetParent(InstantiatedObject,
									gameObject,
									FitHeight,
									FitWidth);
			// Hook for subclasses, called after parenting and before the component is returned.
			Initialize<T>();

			return InstantiatedObject.GetComponent<T>();
		}

		public virtual void Initialize<T>()
		{
		}

		public void DestroyObject()
		{
			if(InstantiatedObject)
			{
				Destroy(InstantiatedObject);
				InstantiatedObject = null;
			}
		}
	}
}

/*
 * Extends PrefabInstantiator so that a spawned TitleHolder gets the text size and best-fit flag
 * set in the inspector.
 */
using UnityEngine;
using View;

namespace Utilities {
    public class TitleHolderInstantiator : PrefabInstantiator {

        [SerializeField]
        private TextType textSize;

        [SerializeField]
        private bool bestFit;

        public override void Initialize<T>() {
            T component = InstantiatedObject.GetComponent<T>();

            // Other component types are left untouched.
            if (component is TitleHolder) {
                (component as TitleHolder).SetTitleFontSize(textSize, bestFit);
            }
        }
    }
}

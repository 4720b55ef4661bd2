/*
 * Binds the caller's click action to the header's single button when the header is initialized.
 */
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace View
{
    public class BackToHomeHeader : MonoBehaviour
    {
        [SerializeField]
        private JButton button;

        public void Initialize(UnityAction onClick)
        {
            button.SetAction(onClick);
        }
	}
}

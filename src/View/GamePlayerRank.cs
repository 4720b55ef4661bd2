/*
 * Shows the icon for a given game rank, looked up through Talrerix, and exposes the transform as a
 * RectTransform.
 */
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace View {
    public class GamePlayerRank : MonoBehaviour {

        [SerializeField] private Image icon;

        public RectTransform RectTransform { get { return transform as RectTransform; } }

        public void Initialize(int rank) {
            icon.sprite = Talrerix.GameRankIcon(rank);
        }
    }
}

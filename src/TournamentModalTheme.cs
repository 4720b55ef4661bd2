/*
 * Dresses the tournament modal for either the weekly or the daily tournament; any reference other
 * than "weekly_tournament" gets the daily set. It swaps the foreground and floor sprites, clears
 * the background container and parents a fresh background instance there.
 */
using Model;
using UnityEngine;
using UnityEngine.UI;

public class TournamentModalTheme : MonoBehaviour
{
    [SerializeField] private Transform backgroundContainer;
    [SerializeField] private Image foregroundObject;
    [SerializeField] private Image floor;

    [SerializeField] private GameObject weeklyTournamentPrefab;
    [SerializeField] private GameObject dailyTournamentPrefab;
    [SerializeField] private Sprite weeklyTournamentFgObject;
    [SerializeField] private Sprite dailyTournamentFgObject;
    [SerializeField] private Sprite weeklyTournamentFloor;
    [SerializeField] private Sprite dailyTournamentFloor;

    public void Initialize(Tournament tournament)
    {
        GameObject bg;
        if (tournament.Reference == "weekly_tournament")
        {
            bg = Instantiate(weeklyTournamentPrefab);
            foregroundObject.sprite = weeklyTournamentFgObject;
            floor.sprite = weeklyTournamentFloor;
        }
        else
        {
            bg = Instantiate(dailyTournamentPrefab);
            foregroundObject.sprite = dailyTournamentFgObject;
            floor.sprite = dailyTournamentFloor;
        }

        // The new background is not yet a child of the container, so this loop removes only
        // earlier backgrounds; Unity's Destroy takes effect at the end of the frame.
        foreach (Transform t in backgroundContainer)
        {
            Destroy(t.gameObject);
        }

        // Passing false for worldPositionStays keeps the prefab's local layout values once it sits
        // under the container.
        bg.transform.SetParent(backgroundContainer, false);
    }
}

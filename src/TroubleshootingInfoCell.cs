/*
 * Displays one labelled row of troubleshooting output; Initialize copies the description and data
 * strings from an immutable TroubleshootingCellData into the two text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class TroubleshootingInfoCell : MonoBehaviour
{
    [SerializeField]
    private Text descriptionText;
    [SerializeField]
    private Text dataText;

    public void Initialize(TroubleshootingCellData cellData)
    {
        descriptionText.text = cellData.Description;
        dataText.text = cellData.Data;
    }

    public struct TroubleshootingCellData
    {
        public readonly string Description;
        public readonly string Data;

        public TroubleshootingCellData(string description, string data)
        {
            Description = description;
            Data = data;
        }
    }
}

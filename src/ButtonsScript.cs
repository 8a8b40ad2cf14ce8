using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The instrument panel of one orientation. The button index is the instrument: 0 brush,
/// 1 pattern, 2 eraser, 3 bucket, 4 marker, 5 crayon, 6 pencil.
/// </summary>
public class ButtonsScript : MonoBehaviour
{
    public Image[] imgButtons;
    public ColorsScript colorScript;

    public void onClick(int idx)
    {
        Globals.brush = idx;
        Globals.iSelectedItemIdx = idx;
        if (idx == 1)
        {
            colorScript.swapToPattern();
        }
        else
        {
            colorScript.swapToColors();
        }
        showLastUsedItem();
    }

    /// <summary>
    /// The button of the last chosen instrument is highlighted, the others are not; -1 highlights
    /// none.
    /// </summary>
    public void showLastUsedItem()
    {
        for (int a = 0; a < imgButtons.Length; a++)
        {
            imgButtons[a].color = a == Globals.iSelectedItemIdx ? Color.white : Color.gray;
        }
    }
}

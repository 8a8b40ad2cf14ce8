using UnityEngine;

/// <summary>
/// Whether the player's presses may use the instruments; only the tutorial turns it off.
/// </summary>
public class ModeManagerScript : MonoBehaviour
{
    bool _bCanUseInstruments = true;

    public bool canUseInstruments()
    {
        return _bCanUseInstruments;
    }

    public void setCanUseInstruments(bool canUse)
    {
        _bCanUseInstruments = canUse;
    }
}

using UnityEngine;

/// <summary>
/// Shows a new player the screen once a run (Globals.canShowTutorial): a hand drags the colour
/// strip of the current orientation, then paints a stroke on the picture, then goes. While the
/// hand shows the strip, the player's presses cannot use the instruments.
/// </summary>
public class TutorialScript : MonoBehaviour
{
    // The frames at which each part of the tutorial ends.
    const int STRIP_END = 30;
    const int PICTURE_START = 32;
    const int PICTURE_END = 62;

    public GameObject goHand;
    public ColorsScript colorScript_l;
    public ColorsScript colorScript_p;
    public ColoringScript coloringScript;
    public ModeManagerScript mms;

    ColorsScript _colors;
    int _iFrame = -1;

    /// <summary>
    /// Lets go of whatever the hand holds, then starts again for the new layout while the
    /// tutorial is still to show.
    /// </summary>
    public void orientationChanged()
    {
        coloringScript.releaseTutorial();
        if (_colors != null)
        {
            _colors.onRelease();
            _colors = null;
        }
        mms.setCanUseInstruments(true);
        _iFrame = Globals.canShowTutorial ? 0 : -1;
        goHand.SetActive(Globals.canShowTutorial);
    }

    void Update()
    {
        if (_iFrame < 0)
        {
            return;
        }
        bool bLandscape = Screen.width > Screen.height;
        if (_iFrame == 0)
        {
            _colors = bLandscape ? colorScript_l : colorScript_p;
            goHand.transform.position = _colors.transform.position;
            mms.setCanUseInstruments(false);
            _colors.onClickTutorial(goHand);
        }
        else if (_iFrame <= STRIP_END)
        {
            // 2 a frame, 60 in all: more than one cell of the strip.
            goHand.transform.position += (bLandscape ? Vector3.up : Vector3.right) * 2f;
        }
        else if (_iFrame == STRIP_END + 1)
        {
            _colors.onRelease();
            _colors = null;
            mms.setCanUseInstruments(true);
            goHand.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        }
        else if (_iFrame == PICTURE_START)
        {
            coloringScript.setGameObject(goHand);
        }
        else if (_iFrame <= PICTURE_END)
        {
            goHand.transform.position += Vector3.right * 3f;
        }
        else if (_iFrame == PICTURE_END + 1)
        {
            coloringScript.releaseGameObject();
        }
        else
        {
            goHand.SetActive(false);
            Globals.canShowTutorial = false;
            _iFrame = -1;
            return;
        }
        _iFrame++;
    }
}

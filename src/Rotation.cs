/*
 * Switches the screen between its landscape and portrait layouts. Awake and Start pick the
 * orientation from the screen's width and height and set the canvas reference resolution to match.
 * switchOrientation then activates one set of panels, hides the other and has the visible scripts
 * rebuild. LateUpdate follows device rotation only when Globals.rotationIdx is 2: it repeats the
 * switch one frame after each change and shifts the stickers when the screen's shape flips.
 */
using UnityEngine;
using UnityEngine.UI;

public class Rotation : MonoBehaviour {

    public Canvas cvs;

    public GameObject goInstruments_l;
    public GameObject goInstruments_p;

    public GameObject goColors_l;
    public GameObject goColors_p;

    public GameObject goStickers_l;
    public GameObject goStickers_p;

    public GameObject goArrow_l;
    public GameObject goArrow_p;

    public RectTransform rt;

    public Stickers stickerScript_l;
    public Stickers stickerScript_p;

    public ColorsScript colorScript_l;
    public ColorsScript colorScript_p;

    public ColoringScript coloringScript;
    public ButtonsScript btnScript_l;
    public ButtonsScript btnScript_p;
    public RotateStickers rotateStickerScript;

    CanvasScaler c;
    int iRunCnt;
    public TutorialScript ts;
    float aspectRatio;
    
    bool bLandscape = true;

    // Use this for initialization
    void Awake ()
    {
        c = cvs.GetComponent<CanvasScaler>();

        // Wider than tall counts as landscape; the reference resolution is 800 by 480 or its
        // transpose.
        bLandscape = Screen.width > Screen.height;
        c.referenceResolution = bLandscape ? new Vector2(800f, 480f) : new Vector2(480f, 800f);
    }
	
	void Start ()
    {
        c = cvs.GetComponent<CanvasScaler>();

        bLandscape = Screen.width > Screen.height;
        c.referenceResolution = bLandscape ? new Vector2(800f, 480f) : new Vector2(480f, 800f);

        switchOrientation(bLandscape);
        iRunCnt = 0; //HACK to disable rotating on Iphone X
    }
	
	// Update is called once per frame
	void LateUpdate ()
    {
        //HACK to disable rotating on Iphone X
        if (Globals.rotationIdx != 2)
        {
            // Other settings keep the layout chosen at Start.
            return;
        }

        //HACK to disable rotating on Iphone X
        if (iRunCnt < 1)
        {
            // The first frame after Start or after a detected change applies the layout for the
            // current shape once more, without moving stickers.
            switchOrientation(Screen.width > Screen.height);
            iRunCnt++;
            return;
        }

        // Only a shape that disagrees with the current layout counts as a change; a square screen
        // matches neither test.
        if (Screen.width > Screen.height && !bLandscape)
        {
            iRunCnt = 0;
            switchOrientation(Screen.width > Screen.height);
            rotateStickerScript.rotate(Screen.width > Screen.height);
        }
        else if (Screen.width < Screen.height && bLandscape)
        {
            iRunCnt = 0;
            switchOrientation(Screen.width > Screen.height);
            rotateStickerScript.rotate(Screen.width > Screen.height);
        }
    }

    /// <summary>
    /// Shows one layout's four panels and hides the other's. It then refreshes the visible sticker
    /// and colour scripts, the coloring script, the last used item and the tutorial, setting
    /// bLandscape before the tutorial is told.
    /// </summary>
    private void switchOrientation(bool landscape)
    {
        if (landscape)
        {
            aspectRatio = (float)Screen.width / Screen.height;
            // Only an exact 4:3 ratio changes how the scaler matches: width in landscape, height
            // in portrait. Other ratios keep the previous setting.
            if (aspectRatio == (800f / 600f))
            {
                c.matchWidthOrHeight = 0f;
            }

            c.referenceResolution = new Vector2(800f, 480f);

            goInstruments_p.SetActive(false);
            goColors_p.SetActive(false);
            goStickers_p.SetActive(false);
            goArrow_p.SetActive(false);

            goInstruments_l.SetActive(true);
            goColors_l.SetActive(true);
            goStickers_l.SetActive(true);
            goArrow_l.SetActive(true);

            stickerScript_l.Recalculate();
            colorScript_l.recalculateColors();

            coloringScript.reloadValues();
            btnScript_l.showLastUsedItem();
            bLandscape = true;

            ts.orientationChanged();
        }
        else
        {
            // The ratio is always long side over short side, so the 4:3 test works for both
            // shapes.
            if (Screen.width > Screen.height)
            {
                aspectRatio = (float)Screen.width / Screen.height;
            }
            else
            {
                aspectRatio = (float)Screen.height / Screen.width;
            }

            if (aspectRatio == (800f / 600f))
            {
                c.matchWidthOrHeight = 1f;
            }

            c.referenceResolution = new Vector2(480f, 800f);

            goInstruments_l.SetActive(false);
            goColors_l.SetActive(false);
            goStickers_l.SetActive(false);
            goArrow_l.SetActive(false);

            goInstruments_p.SetActive(true);
            goColors_p.SetActive(true);
            goStickers_p.SetActive(true);
            goArrow_p.SetActive(true);

            stickerScript_p.Recalculate();
            colorScript_p.recalculateColors();

            coloringScript.reloadValues();
            btnScript_p.showLastUsedItem();
            bLandscape = false;

            ts.orientationChanged();
        }
    }
}

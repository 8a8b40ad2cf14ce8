/*
 * Drives a scrolling strip of 15 cells that shows either swatches parsed from the colour table or
 * the pattern sprites, and treats the item in the centre cell as the current choice. Dragging, by
 * mouse or by following a GameObject in tutorial mode, moves the cell container each frame. Once
 * the container has moved a full cell, it jumps back to its base and rearangeArray shifts the
 * shared offset diff by one, so the strip seems to scroll without end. On release, a short tap
 * recentres the strip on the tapped cell, and snapOnGrid settles on the nearest cell and writes
 * the choice and offset to Globals. Cells, offset and mode are static, so every instance shares
 * them, and Start must parse the table (createColors) before recalculateColors fills any cell.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorsScript : MonoBehaviour {

    public GameObject goBoarder;
    public Canvas cvs;
    public GameObject colorPrefab;
    public Sprite img;
    /// <summary>
    /// Replaced by the inspector array. Its length becomes _iMaxPatterns in recalculateColors, and
    /// the default pattern is taken from index 7, so it needs at least eight entries.
    /// </summary>
    public Sprite[] sprPatterns = new Sprite[4];
    public Sprite sprArrow;

    /// <summary>
    /// The count here must stay equal to MAX_COLORS: createColors reads MAX_COLORS entries, while
    /// the wrap uses this array's length to index _tmpColors.
    /// </summary>
    private string[] strColors = { "#C5AC96", "#85550E", "#633410", "#3E2201", "#151515", "#333435",
                                    "#838588", "#C3C7CE", "#DDE1E8", "#F5F6F7", "#FFC5E0", "#FF7AD7",
                                    "#F446A1", "#FF1285", "#D5067C", "#AE074B", "#8E001B", "#B10202",
                                    "#D50505", "#EA0F0F", "#D13606", "#E84710", "#FF8201", "#F6A327",
                                    "#FDB800", "#F8CD15", "#FCE803", "#FCF800", "#ACEA5F", "#4BDC21",
                                    "#30A03E", "#3B8800", "#1E7437", "#08551D", "#02350E", "#01172C",
                                    "#002C66", "#1751A1", "#257AE6", "#35ACFA", "#13C6FF", "#67C6EE",
                                    "#B979F8", "#7639AD", "#601F7B", "#52107D", "#6452CF", "#9793EC",
                                    "#C1C1F4", "#DFD4C8"};

    Image _tmpImage;
    Color _tmpColor;

    static int ARRAY_SIZE = 15;
    /// <summary>
    /// Centre index 7 (15 / 2 with integer division); the content of this cell counts as selected.
    /// </summary>
    static int SELECTED_COLOR = ARRAY_SIZE / 2;
    /// <summary>
    /// Static, so all instances share one set of cells and images, and each recalculateColors call
    /// replaces them with the calling instance's new objects.
    /// </summary>
    static GameObject[] colors = new GameObject[ARRAY_SIZE];
    static Image[] allImages = new Image[ARRAY_SIZE];
    static float _iPageHeight = 100f;
    static int _iMaxColors = 0;
    static int _iMaxPatterns = 0;
    const int MAX_COLORS = 50; //size of strColors in code - rgb

    static Color[] _tmpColors = new Color[MAX_COLORS];

    int colorsOnScreen;
    float colorSize;
    float colorSize2;

    Vector2 pointerDownPos;
    Vector2 pointerEndPos;

    bool _bPointerDown;
    float vecResult;

    /// <summary>
    /// True while the strip shows patterns, false for colours. It is shared by every instance and
    /// read by recalculateColors and rearangeArray to pick which table to fill from.
    /// </summary>
    static bool _bPatternSelection = false;

    public bool bLandscape;
    public RectTransform BaseScreenRt;
    Vector2 vecFirstTouch;

    public Image stickerPattern;
    private GameObject _tmpGO;

    /// <summary>
    /// Offset of the first visible cell into the colour or pattern list; shared by both strips and
    /// brought back into range by the list length once its magnitude reaches it.
    /// </summary>
    static int diff = 0;
    static Vector3 vecUp = new Vector3(0, 1, 0);
    static Vector3 vecDn = new Vector3(0, 1, 0);

    float _fStepCounter;
    float _fCanvasScale;

    public GameObject colorParent;
    public GameObject colorBack;

    float timer;

    /// <summary>
    /// Cells are 50 units square; colorSize2 (25) is the half-cell threshold used by tap detection
    /// and snapping.
    /// </summary>
    void Start () {
        _fCanvasScale = 1.0f;
        colorSize = 50f * _fCanvasScale;
        colorSize2 = colorSize / 2.0f;

        createColors();
        recalculateColors();
        swapToColors();
    }
	
	// Update is called once per frame
	void Update () {

        //drag item if we are in tutorial mode
        if (_tmpGO != null)
        {
            // While the pointer is held, the scroll speed is the pointer's movement along the
            // strip axis since the previous frame; once released, the strip stops.
            if (_bPointerDown)
            {
                if (bLandscape)
                {
                    _fScrollSpeed = _tmpGO.transform.localPosition.y - pointerDownPos.y;
                }
                else
                {
                    _fScrollSpeed = _tmpGO.transform.localPosition.x - pointerDownPos.x;
                }

                // Storing the current position makes the next frame's value a per-frame delta
                // rather than the total drag distance.
                pointerDownPos = _tmpGO.transform.localPosition;
            }
            else
            {
                _fScrollSpeed = 0;
            }
        }
        else
        {
            if (_bPointerDown)
            {
                if (bLandscape)
                {
                    _fScrollSpeed = Input.mousePosition.y - pointerDownPos.y;
                }
                else
                {
                    _fScrollSpeed = Input.mousePosition.x - pointerDownPos.x;
                }

                pointerDownPos = Input.mousePosition;
            }
            else
            {
                _fScrollSpeed = 0;
            }
        }

        if (bLandscape)
        {
            colorParent.transform.localPosition += Vector3.up * _fScrollSpeed;
        }
        else
        {
            colorParent.transform.localPosition += Vector3.right * _fScrollSpeed;
        }

        // Movement accumulated since the last one-cell shift; snapOnGrid uses it to decide whether
        // to round to the next cell.
        _fStepCounter += _fScrollSpeed;

        if (bLandscape)
        {
            // Once the container sits a full cell (50) from zero on the scroll axis, it jumps back
            // to its base and the contents shift one cell instead. Dragging right or up gives
            // rearangeArray(-1), so each cell then shows what its lower-index neighbour showed.
            if (Mathf.Abs(colorParent.transform.localPosition.y) >= colorSize)
            {
                _fStepCounter = 0.0f;
                rearangeArray(_fScrollSpeed > 0.0f ? -1 : 1);
                colorParent.transform.localPosition = containerBasePos;
            }
        }
        else
        {
            if (Mathf.Abs(colorParent.transform.localPosition.x) >= colorSize)
            {
                _fStepCounter = 0.0f;
                rearangeArray(_fScrollSpeed > 0.0f ? -1 : 1);
                colorParent.transform.localPosition = containerBasePos;
            }
        }
    }

    public void recalculateColors()
    {
        _iMaxColors = strColors.Length;
        _iMaxPatterns = sprPatterns.Length;

        // Both start coordinates equal -7 * 50 = -350, so the 15 cells sit at -350, -300 ... 350,
        // and the centre cell (index 7) lands at 0 on the scroll axis.
        float fStartY = -colorSize * (ARRAY_SIZE / 2);
        int iStartX = (int)-(ARRAY_SIZE / 2 * colorSize);
        float fMovingCord = bLandscape ? iStartX : fStartY;

        //clean old color objects
        foreach (Transform child in colorParent.transform)
        {
            // Destroy takes effect at the end of the frame, so the old cells stay until then while
            // the new ones are added.
            GameObject.Destroy(child.gameObject);
        }

        for (int i = 0; i < ARRAY_SIZE; i++)
        {
            colors[i] = Instantiate(colorPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            colors[i].transform.SetParent(colorParent.transform, false);

            if (bLandscape)
            {
                colors[i].transform.localPosition = new Vector3(0, fMovingCord, 0);
            }
            else
            {
                colors[i].transform.localPosition = new Vector3(fMovingCord, 0, 0);
            }

            fMovingCord += colorSize;

            // The prefab's first child carries the Image that gets tinted or given a sprite; it is
            // sized to one cell.
            allImages[i] = colors[i].transform.GetChild(0).GetComponent<Image>();
            allImages[i].GetComponent<RectTransform>().sizeDelta = new Vector2(colorSize, colorSize);

            if (_bPatternSelection)
            {
                fillPatternArray(i);
            }
            else
            {
                fillColorArray(i);
            }
        }

        _fStepCounter = 0;

        // This position becomes the base that drag overflow and snapOnGrid return the container
        // to.
        containerBasePos = colorParent.transform.localPosition;

        if (Globals.sprSelectedPattern == null)
        {
            Globals.sprSelectedPattern = sprPatterns[SELECTED_COLOR];
        }

        // Globals starts selectedColor at black. That value is treated here as no choice yet and
        // replaced by table entry 7.
        if (Globals.selectedColor.Equals(Color.black))
        {
            Color color;

            ColorUtility.TryParseHtmlString(strColors[SELECTED_COLOR], out color);
            Globals.selectedColor = color;
        }

        stickerPattern.sprite = Globals.sprSelectedPattern;
    }

    /// <summary>
    /// Gives cell i the colour at (i + diff) wrapped into the table. A single wrap is enough only
    /// while |i + diff| stays under two table lengths, which bringing diff back into range keeps true.
    /// </summary>
    private void fillColorArray(int i)
    {
        actIdx = i + diff;

        //cykling
        if (actIdx >= _iMaxColors)
        {
            actIdx -= _iMaxColors;
        }
        if (actIdx < 0)
        {
            actIdx += _iMaxColors;
        }

        if (Mathf.Abs(diff) >= _iMaxColors)
        {
            diff %= _iMaxColors;
        }

        allImages[i].sprite = img;
        allImages[i].color = _tmpColors[actIdx];
    }

    /// <summary>
    /// Pattern counterpart of fillColorArray: it wraps i + diff by the pattern count and sets the
    /// sprite with a white tint, so the sprite shows its own colours.
    /// </summary>
    private void fillPatternArray(int i)
    {
        actIdx = i + diff;

        //cykling
        if (actIdx >= _iMaxPatterns)
        {
            actIdx -= _iMaxPatterns;
        }
        if (actIdx < 0)
        {
            actIdx += _iMaxPatterns;
        }

        if (Mathf.Abs(diff) >= _iMaxPatterns)
        {
            diff %= _iMaxPatterns;
        }

        allImages[i].sprite = sprPatterns[actIdx];
        allImages[i].color = Color.white;
    }

    /// <summary>
    /// Parses each of the MAX_COLORS hex strings into _tmpColors at the same index.
    /// </summary>
    private void createColors()
    {
        for (int i = 0; i < MAX_COLORS; i++ )
        {
            ColorUtility.TryParseHtmlString(strColors[i], out _tmpColors[i]);
        }
    }

    /// <summary>
    /// Pointer-down from the UI. It resets scroll state, drops any tutorial target and records the
    /// start point twice: once for per-frame drag deltas, and once (vecFirstTouch) for tap
    /// detection on release.
    /// </summary>
    public void onClick()
    {
        _fScrollSpeed = 0;
        _fStepCounter = 0;

        _bPointerDown = true;
        _tmpGO = null;
        pointerDownPos = Input.mousePosition;
        vecFirstTouch = Input.mousePosition;
    }

    /// <summary>
    /// Tutorial pointer-down: the drag then follows go's local position each frame until onRelease.
    /// </summary>
    public void onClickTutorial(GameObject go)
    {
        _fScrollSpeed = 0;
        _fStepCounter = 0;

        _bPointerDown = true;
        _tmpGO = go;
        pointerDownPos = _tmpGO.transform.localPosition;
    }

    /// <summary>
    /// A release within 10 pixels of the press point counts as a tap and moves the tapped cell to
    /// the centre. snapOnGrid then settles the strip and reports the choice.
    /// </summary>
    public void onRelease()
    {
        _bPointerDown = false;
        _tmpGO = null;

        if (Vector2.Distance(vecFirstTouch, Input.mousePosition) <= 10f)
        {
            int iCenterH = Screen.height / 2;
            int iCenterW = Screen.width / 2;

            int iStepsN;
            if (bLandscape)
            {
                // Counts cells from the screen centre, adding half a cell before dividing. For
                // example, with scale 1, centre 240 and a tap at 340: (100 + 25) / 50 = 2, so the
                // cell two above the centre becomes the centre.
                iStepsN = (int)(((Input.mousePosition.y - iCenterH) / cvs.scaleFactor + colorSize2));
                iStepsN /= (int)colorSize;

                // Integer division truncates toward zero, so below the centre one more step is
                // taken once the tap is beyond half a cell. At 140, -75 / 50 gives -1 and then -2;
                // at 230 the count stays 0.
                if (Input.mousePosition.y < iCenterH)
                {
                    if (Mathf.Abs(Input.mousePosition.y - iCenterH) > colorSize2 * cvs.scaleFactor)
                    {
                        iStepsN--;
                    }
                }
            }
            else
            {
                iStepsN = (int)(((Input.mousePosition.x - iCenterW) / cvs.scaleFactor + colorSize2));
                iStepsN /= (int)colorSize;

                if (Input.mousePosition.x < iCenterW)
                {
                    if (Mathf.Abs(Input.mousePosition.x - iCenterW) > colorSize2 * cvs.scaleFactor)
                    {
                        iStepsN--;
                    }
                }
            }

            rearangeArray(iStepsN);
        }

        snapOnGrid();
    }

    /// <summary>
    /// Returns the container to its base and, if the drag since the last shift reached half a cell,
    /// shifts one more cell. For example, 30 units right ends in rearangeArray(-1), while 20
    /// changes nothing. The centre cell's sprite or colour and the offset diff then go to Globals,
    /// where the swap methods read the offset back.
    /// </summary>
    private void snapOnGrid()
    {
        colorParent.transform.localPosition = containerBasePos;

        if (Mathf.Abs(_fStepCounter) >= colorSize2)
        {
            rearangeArray(_fStepCounter > 0 ? -1 : 1);
        }

        if (_bPatternSelection)
        {
            Globals.sprSelectedPattern = allImages[SELECTED_COLOR].sprite;
            Globals.iLastPatternIdx = diff;
        }
        else
        {
            Globals.selectedColor = allImages[SELECTED_COLOR].color;
            Globals.iLastColorIdx = diff;
        }
    }

    /// <summary>
    /// Restores the pattern offset that was last stored. rearangeArray(0) then runs the normal
    /// refresh, which also brings diff back into range.
    /// </summary>
    public void swapToPattern()
    {
        if (_bPatternSelection)
        {
            return;
        }

        // The flag must flip before rearangeArray(0) so the refresh takes the pattern branch.
        _bPatternSelection = true;

        diff = Globals.iLastPatternIdx;

        for (int i = 0; i < ARRAY_SIZE; i++)
        {
            actIdx = i + diff;

            //cykling
            if (actIdx >= _iMaxPatterns)
            {
                actIdx -= _iMaxPatterns;
            }
            if (actIdx < 0)
            {
                actIdx += _iMaxPatterns;
            }

            if (Mathf.Abs(diff) >= _iMaxPatterns)
            {
                diff %= _iMaxPatterns;
            }

            allImages[i].sprite = sprPatterns[actIdx];
            allImages[i].color = Color.white;
        }

        rearangeArray(0);
    }

    public void swapToColors()
    {
        if (!_bPatternSelection)
        {
            return;
        }

        // Restores the colour offset saved by snapOnGrid. The flag is cleared before the refresh
        // so rearangeArray takes the colour branch.
        diff = Globals.iLastColorIdx;

        _bPatternSelection = false;

        for (int i = 0; i < ARRAY_SIZE; i++)
        {
            actIdx = i + diff;

            //cykling
            if (actIdx >= _iMaxColors)
            {
                actIdx -= _iMaxColors;
            }
            if (actIdx < 0)
            {
                actIdx += _iMaxColors;
            }

            if (Mathf.Abs(diff) >= _iMaxColors)
            {
                diff %= _iMaxColors;
            }

            // The sprite is reset to the plain swatch here because the colour branch of
            // rearangeArray sets only the tint.
            allImages[i].sprite = img;
            allImages[i].color = _tmpColors[actIdx];
        }

        rearangeArray(0);
    }

    /// <summary>
    /// Moves the offset by sign cells (0 just refreshes) and refills all 15 cells from the active
    /// table, wrapping each index. For example, with 50 colours and diff 45, cell 10 shows entry 55
    /// - 50 = 5. The colour branch changes only the tint and relies on the cells already holding
    /// the swatch sprite.
    /// </summary>
    private void rearangeArray(int sign)
    {
        diff += sign;
        
        if (_bPatternSelection)
        {
            for (int i = 0; i < ARRAY_SIZE; i++)
            {
                actIdx = i + diff;

                //cykling
                if (actIdx >= _iMaxPatterns)
                {
                    actIdx -= _iMaxPatterns;
                }
                if (actIdx < 0)
                {
                    actIdx += _iMaxPatterns;
                }

                if (Mathf.Abs(diff) >= _iMaxPatterns)
                {
                    diff %= _iMaxPatterns;
                }

                allImages[i].sprite = sprPatterns[actIdx];
                allImages[i].color = Color.white;
            }
        }
        else
        {
            for (int i = 0; i < ARRAY_SIZE; i++)
            {
                actIdx = i + diff;

                //cykling
                if (actIdx >= _iMaxColors)
                {
                    actIdx -= _iMaxColors;
                }
                if (actIdx < 0)
                {
                    actIdx += _iMaxColors;
                }

                if (Mathf.Abs(diff) >= _iMaxColors)
                {
                    diff %= _iMaxColors;
                }

                allImages[i].color = _tmpColors[actIdx];
            }
        }
    }

    int actIdx;

    static Vector3 vecMove;

    float _fScrollSpeed;
    float _fScrollSpeedInc;

    Vector3 containerBasePos;
}

/*
 * Shows four sticker buttons for the selected picture, lets the player drag a new sticker from a
 * button onto the picture, and restores saved stickers from Globals when the scene starts. Start
 * calls Recalculate first because it fills the buttons and the pointer-to-canvas scale that
 * restoring and dragging use. test spawns a sticker and keeps its RectTransform in rt. While rt is
 * set, Update moves that sticker with the pointer, and on release it either keeps it through
 * cs.saveAction when it lies over the picture or destroys it. The buttons turn gray while the
 * holder has MAX_STICKERS children.
 */
using UnityEngine;
using UnityEngine.UI;
public class Stickers : MonoBehaviour
{
    public GameObject newSticker;
    public Sprite[] stickers;
    public Sprite[] stickersBack;
    public GameObject mainImage;
    public GameObject goStickerHolder;
    public RectTransform MainScreenRT;
    GameObject[] stickersForLevel = new GameObject[4];
    /// <summary>
    /// Sprite index shown on each of the four buttons, handed to each new sticker as its real image
    /// index.
    /// </summary>
    int[] realIdxs = new int[4];
    bool _bPlaceSticker = false;
    /// <summary>
    /// Returns the button slot, 0 to 3, whose level sticker equals idx for the selected image, or 0
    /// when no slot matches.
    /// </summary>
    int getIndex(int idx)
    {
        for (int a = 0; a < 4; a++)
        {
            if (Globals.levelStickers[Globals.iSelectedImage * 4 + a] == idx)
            {
                return a;
            }
        }
        return 0;
    }
    GameObject tmpgo;
    public ColoringScript cs;
    Image tmp;
    RectTransform rt;
    Vector2 size;
    private void Start()
    {
        Recalculate();

        for (int a = 0; a < Globals.MAX_STICKERS; a++)
        {
            // Each row holds the button index, the anchored x and y and the sprite index, and -1
            // in column 0 marks an empty row.
            if (Globals.actualLevelStickers[a, 0] != -1)
            {
                tmpgo = Instantiate(newSticker, goStickerHolder.transform, false);
                rt = tmpgo.GetComponent<RectTransform>();
                tmpgo.transform.localScale = new Vector3(1, 1, 1);
                tmpgo.SetActive(true);
                tmpgo.GetComponent<Image>().sprite = stickers[(int)Globals.actualLevelStickers[a, 3]];
                rt.anchoredPosition = new Vector3(Globals.actualLevelStickers[a, 1], Globals.actualLevelStickers[a, 2], 0);
                tmpgo.GetComponent<stickerSelf>().setIndex((int)Globals.actualLevelStickers[a, 0]);
                tmpgo.GetComponent<stickerSelf>().setRealImgIdx((int)Globals.actualLevelStickers[a, 3]);
                // The row is taken, so the other orientation's Stickers does not restore it again.
                Globals.actualLevelStickers[a, 0] = -1;
                // Clearing rt keeps Update from dragging the last restored sticker with the
                // pointer.
                rt = null;
            }
        }
        
    }
    public void updateTargetPositions()
    {
        stickerSelf tmp;
        for (int a = 0; a < goStickerHolder.transform.childCount; a++)
        {
            tmp = goStickerHolder.transform.GetChild(a).GetComponent<stickerSelf>();
            // Sends each placed sticker's target to the button slot that holds its sprite index.
            tmp.setPosition(stickerObjects[getIndex(tmp.getImgIdx())].position);
        }
    }
    public void Recalculate()
    {
        size = MainScreenRT.rect.size;
        // Screen pixels per canvas unit: a screen 2160 wide over a canvas 1080 wide gives 2, so a
        // pointer at x 1000 maps to canvas x 500.
        _fScaleX = Screen.width / size.x;
        _fScaleY = Screen.height / size.y;
        imgSize = mainImage.GetComponent<RectTransform>().rect.size.x / 2;
        _rtImage = mainImage.GetComponent<RectTransform>();
        if (Globals.iSelectedImage == 20)
        {
            for (int a = 0; a < 4; a++)
            {
                // The integer overload excludes the upper bound, so tmp runs from 0 to 68.
                int tmp = Random.Range(0, 69);
                buttonsImage[a].sprite = stickers[tmp];
                buttonsImageBack[a].sprite = stickersBack[tmp];
                realIdxs[a] = tmp;
            }
        }
        else
        {
            for (int a = 0; a < 4; a++)
            {
                buttonsImage[a].sprite = stickers[Globals.levelStickers[Globals.iSelectedImage * 4 + a]];
                buttonsImageBack[a].sprite = stickersBack[Globals.levelStickers[Globals.iSelectedImage * 4 + a]];
                realIdxs[a] = Globals.levelStickers[Globals.iSelectedImage * 4 + a];
            }
        }
    }
    private void Update()
    {
        // test refuses new stickers at this same count, so the gray buttons match what a click
        // would do.
        if (goStickerHolder.transform.childCount >= Globals.MAX_STICKERS)
        {
            shadowStickers();
        }
        else
        {
            highlightStickers();
        }

        if (rt != null)
        {
            // Adding a quarter of a sticker's height lifts the dragged sticker above the pointer.
            rt.anchoredPosition = new Vector3(Input.mousePosition.x / _fScaleX, Input.mousePosition.y / _fScaleY + stickers[0].rect.size.y / 4, 0);
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (rt != null)
            {
                if (isInside(rt.anchoredPosition.x, rt.anchoredPosition.y))
                {
                    cs.saveAction(rt.gameObject);
                }
                else
                {
                    Destroy(rt.gameObject, 0);
                }
                _bPlaceSticker = false;
                rt = null;
            }
        }
    }
    public ModeManagerScript mms;
    float _fScaleX, _fScaleY, tmpRatio;
    public Image[] buttonsImageBack;
    public Image[] buttonsImage;
    float imgSize;
    RectTransform _rtImage;
    public void test(int idx)
    {
        if (!mms.canUseInstruments())
            return;
        if (goStickerHolder.transform.childCount >= Globals.MAX_STICKERS)
            return;
        tmpgo = Instantiate(newSticker, goStickerHolder.transform, false);
        rt = tmpgo.GetComponent<RectTransform>();
        tmpgo.transform.localScale = new Vector3(1, 1, 1);
        tmpgo.SetActive(true);
        tmpgo.GetComponent<Image>().sprite = buttonsImage[idx].sprite;
        rt.anchoredPosition = new Vector3(Input.mousePosition.x / _fScaleX, Input.mousePosition.y / _fScaleY, 0);
        tmpgo.GetComponent<stickerSelf>().setPosition(rt.position);
        tmpgo.GetComponent<stickerSelf>().setIndex(idx);
        tmpgo.GetComponent<stickerSelf>().setRealImgIdx(realIdxs[idx]);
        _bPlaceSticker = true;
    }
    public RectTransform[] stickerObjects;
    bool isShadowed = false;
    void shadowStickers()
    {
        // The flag makes the colours change once per transition rather than every frame.
        if (isShadowed) return;
        isShadowed = true;
        for (int a = 0; a < 4; a++)
        {
            buttonsImage[a].color = Color.gray;
            buttonsImageBack[a].color = Color.gray;
        }
    }
    void highlightStickers()
    {
        if (!isShadowed) return;
        isShadowed = false;
        for (int a = 0; a < 4; a++)
        {
            buttonsImage[a].color = Color.white;
            buttonsImageBack[a].color = Color.white;
        }
    }
    public void test2(Transform t)
    {
        // A sticker is only sent back while none is being dragged and brush 2 is selected.
        if (!_bPlaceSticker)
        {
            if (Globals.brush == 2)
            {
                updateTargetPositions();
                t.GetComponent<stickerSelf>().moveAndDestroy();
            }
        }
    }

    Transform tmpTransform;
    void removeStickerFromScene()
    {
        Destroy(tmpTransform.gameObject, 0);
    }

    bool isInside(float x, float y)
    {
        // Tests a square of half-width imgSize, taken from the picture's width, around the picture
        // centre shifted by half the canvas. For example, a 1080x1920 canvas with a picture 800
        // wide at local (0,0) accepts x between 140 and 940 and y between 560 and 1360.
        if (x > _rtImage.localPosition.x + size.x / 2 - imgSize && x < _rtImage.localPosition.x + size.x / 2 + imgSize)
            if (y > _rtImage.localPosition.y + size.y / 2 - imgSize && y < _rtImage.localPosition.y + size.y / 2 + imgSize)
                return true;
        return false;
    }
}

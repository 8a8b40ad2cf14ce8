// The start. Unity is not rebuilt and its scenes are not written, so this does their part: it
// creates the boot scene and the colouring screen as their scenes would hold them, with blank
// placeholder art, runs the stand-in's frames, and plays the game from commands (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Game
{
    /// <summary>
    /// Null until an "open" command builds the colouring screen. show() checks for it, but the
    /// commands that reach it through landscape() or stickers() throw before then, and Program
    /// prints that as an error line.
    /// </summary>
    public Rotation rotation;

    /// <summary>
    /// Each entry is a separate blank sprite with its own texture, so show() can find the selected
    /// pattern by reference with Array.IndexOf.
    /// </summary>
    Sprite[] sprPatterns = blanks(16, 150);
    Sprite[] sprStickers = blanks(70, 64);
    Sprite[] sprStickersBack = blanks(70, 64);
    /// <summary>
    /// The colour strip's cell art. show() compares a cell's sprite with this exact object to tell
    /// the colour strip from the pattern strip.
    /// </summary>
    Sprite sprCell = blank(50, 50);
    /// <summary>
    /// The colour strip that a "strip" command pressed, kept so that "release" can let it go; null
    /// when none is held.
    /// </summary>
    ColorsScript _colorsHeld;

    /// <summary>The boot scene: an object with SceneManager and the 21 pictures, and its first frame.</summary>
    public Game()
    {
        new GameObject("SceneManager").AddComponent<SceneManager>().textures = blanks(21, 448).Select(s => s.texture).ToArray();
        Engine.frame();
    }

    /// <summary>Runs one command; returns what it prints, if anything.</summary>
    public string run(string line)
    {
        // Empty entries are dropped, so "press  10  20" gives three words. An empty line gives
        // none: FirstOrDefault then yields null, and the switch falls to the "unknown: " answer.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Words are parsed as invariant-culture integers. A missing word or a non-number throws,
        // and Program reports it as an error line.
        Func<int, int> arg = i => int.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w.FirstOrDefault())
        {
            case "open":
                // The main menu's picture button.
                Globals.iSelectedImage = arg(1);
                // The selected index and picture are set before the screen's objects are created
                // below, so both are in place for the frame run at the end of this method.
                Globals.mainImage = Globals.loadedImages[arg(1)];
                Globals.loadStickers(arg(1));
                UnityEngine.SceneManagement.SceneManager.LoadScene("coloring");
                createColoringScreen();
                break;
            case "screen":
                Screen.SetResolution(arg(1), arg(2), true);
                break;
            case "frames":
                // "frames N" runs N frames and returns at once, without the extra frame the other
                // commands get. A count of 0 or less runs none. arg(1) is parsed again on each
                // pass.
                for (int i = 0; i < arg(1); i++)
                {
                    Engine.frame();
                }
                return null;
            case "press":
                // The down flag is set, then the move case sets the point, so the next frame sees
                // a press there. The one-frame flags are cleared after that frame.
                Input.mouseButtonDown = true;
                goto case "move";
            case "move":
                Input.mousePosition = new Vector3(arg(1), arg(2), 0);
                break;
            case "release":
                // The point and up flag are set before the held strip's onRelease runs, so it sees
                // where the drag ended. With no strip held, only the input changes.
                Input.mousePosition = new Vector3(arg(1), arg(2), 0);
                Input.mouseButtonUp = true;
                _colorsHeld?.onRelease();
                _colorsHeld = null;
                break;
            case "strip":
                Input.mousePosition = new Vector3(arg(1), arg(2), 0);
                Input.mouseButtonDown = true;
                // The strip of the orientation whose panels are active is pressed directly, after
                // the point and down flag are set.
                _colorsHeld = landscape() ? rotation.colorScript_l : rotation.colorScript_p;
                _colorsHeld.onClick();
                break;
            case "sticker":
                // "sticker n x y": n is the button index passed to test, and x and y give the
                // press point, which is set first.
                Input.mousePosition = new Vector3(arg(2), arg(3), 0);
                Input.mouseButtonDown = true;
                stickers().test(arg(1));
                break;
            case "tap-sticker":
                // "tap-sticker n" hands test2 the n-th child of the picture's sticker holder,
                // counting from 0 in child order.
                stickers().test2(rotation.coloringScript.stickersHolder.transform.GetChild(arg(1)));
                break;
            case "tool":
                (landscape() ? rotation.btnScript_l : rotation.btnScript_p).onClick(arg(1));
                break;
            case "undo":
                rotation.coloringScript.undo();
                break;
            case "back":
                Input.keyDown = KeyCode.Escape;
                break;
            case "text":
                // Localization is set up again from the system language on every call. The text
                // for id w[1] is returned, and no frame runs.
                LocalizationManager.i.init(LocalizationManager.GetApplicationSystemLanguage().ToString());
                return LocalizationManager.i.GetText(w[1]);
            case "show":
                return show();
            default:
                return "unknown: " + line;
        }
        // Each command that breaks out of the switch gets one frame, so its effect is applied
        // before the next command. frames, text, show and unknown commands return without one.
        Engine.frame();
        return null;
    }

    bool landscape()
    {
        // Reads which panels are active, not the screen's size, so it names the layout that is
        // shown even when a "screen" command has changed the screen's shape.
        return rotation.goColors_l.activeSelf;
    }

    Stickers stickers()
    {
        return landscape() ? rotation.stickerScript_l : rotation.stickerScript_p;
    }

    /// <summary>What the screen shows, a line each.</summary>
    string show()
    {
        List<string> lines = new List<string> { "scene: " + UnityEngine.SceneManagement.SceneManager.sceneName };
        string screen = "screen: " + Screen.width + "x" + Screen.height;
        // Before "open" there is no colouring screen, so only the scene and screen lines are
        // printed.
        if (rotation == null)
        {
            lines.Add(screen);
            return string.Join("\n", lines);
        }
        bool bLandscape = landscape();
        ColoringScript cs = rotation.coloringScript;
        ColorsScript colors = bLandscape ? rotation.colorScript_l : rotation.colorScript_p;
        Stickers st = stickers();
        Transform holder = cs.stickersHolder.transform;
        // The first button whose colour is exactly white, as showLastUsedItem leaves the chosen
        // one. The result is -1, printed as "none", when no button is white.
        int tool = Array.FindIndex((bLandscape ? rotation.btnScript_l : rotation.btnScript_p).imgButtons, img => img.color.Equals(Color.white));
        // Cell 7 is sampled: a colour cell shows sprCell, so any other sprite there means
        // patterns. The container must hold at least eight cells, each with a child image.
        bool bPatterns = colors.colorParent.transform.GetChild(7).GetChild(0).GetComponent<Image>().sprite != sprCell;
        lines.Add(screen + (bLandscape ? ", landscape panels" : ", portrait panels"));
        lines.Add("instrument: " + (tool < 0 ? "none" : tool.ToString()));
        // A selected sprite that is not in sprPatterns gives index -1.
        lines.Add(bPatterns ? "strip: patterns, pattern " + Array.IndexOf(sprPatterns, Globals.sprSelectedPattern) : "strip: colours, colour " + hex(Globals.selectedColor));
        lines.Add("undo: " + (cs.Button_l.color.a < 1 ? "dimmed" : "on"));
        // One entry follows for each placed sticker; for example, two stickers give "stickers: 2
        // (10,20) (-5,0), buttons on". Buttons read grey only when the first button image is
        // exactly gray.
        lines.Add("stickers: " + holder.childCount + string.Concat(holder.Cast<RectTransform>().Select(rt => " (" + rt.anchoredPosition.x + "," + rt.anchoredPosition.y + ")"))
            + (st.buttonsImage[0].color.Equals(Color.gray) ? ", buttons grey" : ", buttons on"));
        lines.Add("tutorial hand: " + (rotation.ts.goHand.activeSelf ? "shown" : "hidden"));
        lines.Add("particles: " + (cs.ps.isPlaying ? hex(cs.ps.main.startColor) : "none"));
        return string.Join("\n", lines);
    }

    static string hex(Color c)
    {
        // Each of r, g and b is scaled to 0..255, rounded, and written as two uppercase hex
        // digits; alpha is left out. For (1, 0.5, 0) the channels are 255, 127.5 rounded to 128,
        // and 0, giving "#FF8000".
        return "#" + string.Concat(new[] { c.r, c.g, c.b }.Select(f => ((int)Math.Round(f * 255)).ToString("X2")));
    }

    /// <summary>The colouring screen, as its scene holds it; only the current orientation's panels
    /// are active.</summary>
    void createColoringScreen()
    {
        GameObject goCanvas = new GameObject("Canvas");
        Canvas cvs = goCanvas.AddComponent<Canvas>();
        goCanvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(800, 480);
        RectTransform rtCanvas = (RectTransform)goCanvas.transform;

        // The picture is centred: its local position is taken from the canvas's centre.
        GameObject goPicture = make("Picture", rtCanvas, Vector3.zero);
        ((RectTransform)goPicture.transform).sizeDelta = new Vector2(448, 448);
        goPicture.AddComponent<Image>().sprite = blank(448, 448);
        ColoringScript cs = goPicture.AddComponent<ColoringScript>();
        cs.imgMask = image("Mask", rtCanvas, Vector3.zero, null);
        cs.imgShadow = image("Shadow", rtCanvas, Vector3.zero, null);
        cs.sprBrush = blank(40, 40);
        cs.brushCrayon = blank(30, 30);
        cs.brushFixa = blank(20, 20);
        cs.brushPencil = blank(6, 6);
        cs.cvs = cvs;
        cs.MainScreenRT = rtCanvas;
        cs.ps = make("Particles", rtCanvas, Vector3.zero).AddComponent<ParticleSystem>();
        cs.stickersHolder = make("StickersHolder", rtCanvas, Vector3.zero);
        RotateStickers rotateStickers = cs.stickersHolder.AddComponent<RotateStickers>();
        rotateStickers.rtBase = rtCanvas;
        // One ModeManagerScript is handed to the picture, the tutorial and both sticker panels, so
        // they all share one setting.
        cs.mms = new GameObject("ModeManager").AddComponent<ModeManagerScript>();
        TutorialScript ts = new GameObject("Tutorial").AddComponent<TutorialScript>();
        ts.goHand = image("Hand", rtCanvas, Vector3.zero, blank(64, 64)).gameObject;
        // The hand starts hidden. TutorialScript.orientationChanged shows it while
        // Globals.canShowTutorial holds.
        ts.goHand.SetActive(false);
        ts.coloringScript = cs;
        ts.mms = cs.mms;

        GameObject goSticker = new GameObject("Sticker");
        ((RectTransform)goSticker.transform).sizeDelta = new Vector2(64, 64);
        goSticker.AddComponent<Image>();
        goSticker.AddComponent<stickerSelf>();
        goSticker.SetActive(false);
        GameObject goCell = new GameObject("Cell");
        // A cell is an empty object with one "Color" child image of sprCell; show() reads that
        // child of the strip's cell 7.
        image("Color", goCell.transform, Vector3.zero, sprCell);

        // Both orientations' panels are built and kept. createPanels leaves active only those that
        // match the current screen shape.
        var l = createPanels(true, rtCanvas, cs, goCell, goSticker);
        var p = createPanels(false, rtCanvas, cs, goCell, goSticker);
        cs.Button_l = l.imgUndo;
        cs.Button_p = p.imgUndo;
        ts.colorScript_l = l.colors;
        ts.colorScript_p = p.colors;

        // Rotation is the last to start, when the others have set themselves up.
        rotation = new GameObject("Rotation").AddComponent<Rotation>();
        rotation.cvs = cvs;
        rotation.coloringScript = cs;
        rotation.rotateStickerScript = rotateStickers;
        rotation.ts = ts;
        (rotation.goInstruments_l, rotation.btnScript_l, rotation.goColors_l, rotation.colorScript_l, rotation.goStickers_l, rotation.stickerScript_l, rotation.goArrow_l, _) = l;
        (rotation.goInstruments_p, rotation.btnScript_p, rotation.goColors_p, rotation.colorScript_p, rotation.goStickers_p, rotation.stickerScript_p, rotation.goArrow_p, _) = p;
    }

    /// <summary>One orientation's panels: instruments with the undo button, the colour strip, the
    /// sticker buttons and the back arrow; landscape's down the sides, portrait's across.</summary>
    (GameObject, ButtonsScript, GameObject, ColorsScript colors, GameObject, Stickers, GameObject, Image imgUndo) createPanels(bool bLandscape, RectTransform rtCanvas, ColoringScript cs, GameObject goCell, GameObject goSticker)
    {
        // Returns the first pair in landscape and the second in portrait. For example, at(120,
        // 240, 240, 120) places the instruments at (120, 240) on a landscape screen and at (240,
        // 120) on a portrait one.
        Func<float, float, float, float, Vector2> at = (lx, ly, px, py) => bLandscape ? new Vector2(lx, ly) : new Vector2(px, py);
        // The landscape set is active when the screen is wider than it is tall, and the portrait
        // set otherwise, a square screen included. At 800 by 480, only the landscape panels are
        // active.
        bool bActive = bLandscape == Screen.width > Screen.height;
        string side = bLandscape ? "_l" : "_p";

        GameObject goInstruments = make("Instruments" + side, rtCanvas, at(120, 240, 240, 120));
        ButtonsScript buttons = goInstruments.AddComponent<ButtonsScript>();
        // Seven buttons sit 50 apart at offsets -175, -125 … 125, along y in landscape and along x
        // in portrait. The undo button takes the next place, 175.
        buttons.imgButtons = Enumerable.Range(0, 7).Select(a => image("Instrument" + a, goInstruments.transform, at(0, 50 * a - 175, 50 * a - 175, 0), null)).ToArray();
        Image imgUndo = image("Undo", goInstruments.transform, at(0, 175, 175, 0), null);

        GameObject goColors = make("Colors" + side, rtCanvas, at(40, 240, 240, 40));
        ColorsScript colors = goColors.AddComponent<ColorsScript>();
        buttons.colorScript = colors;
        colors.cvs = rtCanvas.GetComponent<Canvas>();
        colors.colorPrefab = goCell;
        colors.img = sprCell;
        colors.sprPatterns = sprPatterns;
        colors.bLandscape = bLandscape;
        colors.stickerPattern = image("SelectedPattern", goColors.transform, Vector3.zero, null);
        colors.colorParent = make("Container", goColors.transform, Vector3.zero);

        GameObject goStickers = make("Stickers" + side, rtCanvas, at(720, 240, 240, 720));
        Stickers stickers = goStickers.AddComponent<Stickers>();
        stickers.newSticker = goSticker;
        stickers.stickers = sprStickers;
        stickers.stickersBack = sprStickersBack;
        stickers.mainImage = cs.gameObject;
        stickers.goStickerHolder = cs.stickersHolder;
        stickers.MainScreenRT = rtCanvas;
        stickers.cs = cs;
        stickers.mms = cs.mms;
        // Four buttons sit 80 apart: offsets 120, 40, -40, -120 along y in landscape, and -120,
        // -40, 40, 120 along x in portrait.
        stickers.buttonsImageBack = Enumerable.Range(0, 4).Select(a => image("StickerButton" + a, goStickers.transform, at(0, 120 - 80 * a, 80 * a - 120, 0), null)).ToArray();
        // Each sticker image is a child of the back image with the same index, so buttonsImage[a]
        // and buttonsImageBack[a] belong to one button.
        stickers.buttonsImage = stickers.buttonsImageBack.Select(back => image("Sticker", back.transform, Vector3.zero, null)).ToArray();
        stickers.stickerObjects = stickers.buttonsImageBack.Select(back => (RectTransform)back.transform).ToArray();

        GameObject goArrow = image("Back" + side, rtCanvas, at(760, 440, 40, 760), null).gameObject;
        // An orientation's four panels are switched on or off together.
        foreach (GameObject go in new[] { goInstruments, goColors, goStickers, goArrow })
        {
            go.SetActive(bActive);
        }
        return (goInstruments, buttons, goColors, colors, goStickers, stickers, goArrow, imgUndo);
    }

    static GameObject make(string name, Transform parent, Vector2 position)
    {
        GameObject go = new GameObject(name);
        // With worldPositionStays false, the local position set next is taken relative to the
        // parent.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    static Image image(string name, Transform parent, Vector2 position, Sprite spr)
    {
        Image img = make(name, parent, position).AddComponent<Image>();
        img.sprite = spr;
        return img;
    }

    /// <summary>Missing art: a blank white placeholder of the size the code needs.</summary>
    static Sprite blank(int w, int h)
    {
        return Sprite.Create(solid(w, h, Color.white), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 100f);
    }

    /// <summary>A texture of one colour.</summary>
    public static Texture2D solid(int w, int h, Color c)
    {
        Texture2D tex = new Texture2D(w, h);
        tex.SetPixels(Enumerable.Repeat(c, w * h).ToArray());
        return tex;
    }

    static Sprite[] blanks(int count, int size)
    {
        // Each sprite gets its own new texture, so reference checks can tell them apart.
        return Enumerable.Range(0, count).Select(i => blank(size, size)).ToArray();
    }
}

/*
 * These tests cover the start, opening and closing a picture, the settings kept in
 * playerprefs.txt, and the two standalone components. The base class boots the game at the first
 * command, so pictures and settings laid down beforehand are what the start reads. Two of the
 * tests add components directly to new GameObjects and run one Engine.frame, which calls their
 * Awake and Start.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.UI;

/// <summary>Jobs 1, 2, 11, 15, 16 and 17: start, open, back, settings and the two test components.</summary>
public class StartTests : GameTest
{
    [Fact]
    public void startCopiesThePicturesOnceAndTurnsTheScreen()
    {
        savePicture(2, t => t.SetPixel(0, 0, Color.black));
        setting("rotation=1");
        // The first command boots the game, and rotation setting 1 gives a 480x800 screen.
        Assert.Equal("scene: main_menu_l\nscreen: 480x800", run("show"));
        // Twenty-one pictures end up in the data folder. The one saved beforehand as
        // img_save_2.png is kept, not overwritten, as the black pixel of loadedImages[1] shows.
        Assert.Equal(21, Directory.GetFiles(dataPath, "img_save_*.png").Length);
        Assert.Equal(Color.black, Globals.loadedImages[1].texture.GetPixel(0, 0));
        Assert.Equal(Color.white, Globals.loadedImages[0].texture.GetPixel(0, 0));
        // Without saved settings, sound effects and music default to 1.
        Assert.Equal((1, 1, 1), (Globals.rotationIdx, Globals.sfxState, Globals.musicState));
    }

    [Fact]
    public void openShowsSavedWorkPanelsAndStickers()
    {
        savePicture(3, t => t.SetPixel(10, 10, Color.black));
        // A picture 460 pixels high instead of 448, used by the last steps below.
        File.WriteAllBytes(Path.Combine(dataPath, "img_save_1.png"), Game.solid(448, 460, Color.white).EncodeToPNG());
        setting("id50=2\nposx50=250\nposy50=260\nrii50=" + Globals.levelStickers[10]);
        string screen = run("open 2", "show");
        Assert.Equal(Color.black, picture.GetPixel(10, 10));
        Assert.Contains("landscape panels", screen);
        Assert.Contains("strip: colours", screen);
        Assert.Contains("stickers: 1 (250,260)", screen);
        Stickers st = rotation.stickerScript_l;
        // Button b of picture n shows levelStickers[4n + b], so picture 2's four buttons use
        // entries 8 to 11.
        Assert.Equal(Enumerable.Range(8, 4).Select(i => st.stickers[Globals.levelStickers[i]]), st.buttonsImage.Select(b => b.sprite));
        Assert.Same(st.stickers[Globals.levelStickers[10]], holder.GetChild(0).GetComponent<Image>().sprite);
        // A picture 460 high lies centred by its own height, so (400, 240) is its pixel (224, 230).
        run("back", "open 0", "tool 6", "press 400 240", "release 400 240");
        Assert.Equal(Globals.selectedColor, picture.GetPixel(224, 230));
    }

    [Fact]
    public void picture20GetsRandomStickerButtons()
    {
        HashSet<Sprite> first = new HashSet<Sprite>();
        for (int i = 0; i < 6; i++)
        {
            run("open 20");
            first.Add(rotation.stickerScript_l.buttonsImage[0].sprite);
        }
        // Over six openings of picture 20, the first button shows more than one sprite, so it is
        // chosen at random.
        Assert.True(first.Count > 1);
    }

    [Fact]
    public void backSavesThePictureAndStickers()
    {
        // Picture 4 is bucket-filled, and the sticker from button 3 at (720, 120) is dropped at
        // (300, 300) before going back.
        run("open 4", "tool 3", "press 300 200", "release 300 200", "sticker 3 720 120", "release 300 300", "back");
        Assert.Equal("main_menu_l", UnityEngine.SceneManagement.SceneManager.sceneName);
        Texture2D saved = new Texture2D(2, 2);
        saved.LoadImage(File.ReadAllBytes(Path.Combine(dataPath, "img_save_5.png")));
        // Screen (300, 200) was picture pixel (124, 184), and the PNG written for picture 4 is
        // img_save_5.png.
        Assert.Equal(Globals.selectedColor, saved.GetPixel(124, 184));
        Assert.Equal(Globals.selectedColor, Globals.loadedImages[4].texture.GetPixel(124, 184));
        // The sticker key for picture 4 is id100 (4 × 25), and it holds button index 3.
        Assert.Contains("id100=3", File.ReadAllLines(Path.Combine(dataPath, "playerprefs.txt")));
        // The drop at (300, 300) is stored 16 higher, at (300, 316), as in the sticker tests.
        Assert.Contains("stickers: 1 (300,316)", run("open 4", "show"));
    }

    [Fact]
    public void settingsAndStickersAreKeptInPlayerPrefs()
    {
        (Globals.rotationIdx, Globals.sfxState, Globals.musicState) = (2, 0, 0);
        Globals.saveGlobals();
        Globals.actualLevelStickers[0, 1] = 123;
        Globals.saveStickers(3);
        (Globals.rotationIdx, Globals.sfxState, Globals.musicState) = (0, 1, 1);
        Globals.actualLevelStickers[0, 1] = 0;
        Globals.loadGlobals();
        Globals.loadStickers(3);
        Assert.Equal((2, 0, 0), (Globals.rotationIdx, Globals.sfxState, Globals.musicState));
        Assert.Equal(123, Globals.actualLevelStickers[0, 1]);
        Globals.removeStickers(3);
        Globals.loadStickers(3);
        // After removeStickers, loading gives −1 for the slot.
        Assert.Equal(-1, Globals.actualLevelStickers[0, 1]);
        Globals.actualLevelStickers[0, 1] = 0;
        Globals.loadStickers(7);
        // A picture never saved also loads as −1, overwriting the 0 set just before.
        Assert.Equal(-1, Globals.actualLevelStickers[0, 1]);
    }

    [Fact]
    public void renderTestDrawsTheBrushAtItsRect()
    {
        RT_test rt = new GameObject().AddComponent<RT_test>();
        rt.sprTes = Sprite.Create(Game.solid(450, 450, Color.black), new Rect(0, 0, 450, 450), Vector3.zero, 100);
        rt.brush = Game.solid(30, 30, Color.white);
        rt.rt = new RenderTexture(450, 450, 0);
        rt.mat = new Material();
        Engine.frame();
        // The pixel matrix counts from the top, so the rect's rows are 360 to 389 from the bottom.
        Assert.Equal(Color.black, rt.rt.pixels[70 * 450 + 70]);
        // Row 375 lies inside rows 360 to 389 and is white, while row 70 stays black.
        Assert.Equal(Color.white, rt.rt.pixels[375 * 450 + 70]);
    }

    [Fact]
    public void testShowsTheFirstPicture()
    {
        // This boots the game, so loadedImages is filled before the component's Start reads it.
        run("show");
        GameObject go = new GameObject();
        go.AddComponent<Image>();
        go.AddComponent<test>();
        Engine.frame();
        Assert.Same(Globals.loadedImages[0], go.GetComponent<Image>().sprite);
    }
}

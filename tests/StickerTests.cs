/*
 * These tests drag stickers from their buttons onto the picture and check which stay, where they
 * lie and the 25-sticker limit.
 */
using UnityEngine.UI;

/// <summary>Job 10: stickers.</summary>
public class StickerTests : GameTest
{
    [Fact]
    public void stickerDroppedOnThePictureStaysAndBesideItIsGone()
    {
        run("open 0", "sticker 1 720 280", "move 300 300");
        RectTransform rt = (RectTransform)holder.GetChild(0);
        // Moving to screen (300, 300) places the sticker 16 units higher, at (300, 316).
        Assert.Equal(new Vector2(300, 316), rt.anchoredPosition);
        Assert.Same(rotation.stickerScript_l.stickers[Globals.levelStickers[1]], rt.GetComponent<Image>().sprite);
        // The second sticker, released at (700, 100) beside the picture, is dropped, so only one
        // remains.
        Assert.Contains("stickers: 1 (300,316)", run("release 300 300", "sticker 2 720 200", "release 700 100", "show"));
        Assert.Contains("stickers: 0", run("undo", "show"));
    }

    [Fact]
    public void the26thStickerIsRefused()
    {
        run("open 0");
        for (int i = 0; i < 25; i++)
        {
            run("sticker 0 720 360", "release 400 240");
        }
        // All 25 stickers lie at (400, 256), the drop point (400, 240) shifted by 16.
        Assert.Contains("stickers: 25 (400,256)", run("show"));
        Assert.Contains("buttons grey", run("show"));
        run("sticker 0 720 360", "release 400 240");
        // The 26th drop adds no child.
        Assert.Equal(25, holder.childCount);
    }
}

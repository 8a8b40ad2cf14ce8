/*
 * These tests cover the painting tools by driving the game with text commands (open, tool, press,
 * move, release, undo) and then reading picture pixels through the base class's screen mapping.
 * Several tests first save a picture with a black vertical outline, so that they can check whether
 * painting stops at a region's border. As the other tests show, "open 0" displays the work saved
 * as img_save_1.png.
 */
using System.Linq;

/// <summary>Jobs 3, 5, 6, 7, 8 and 9: instruments, painting, patterns, eraser, bucket and undo.</summary>
public class PaintTests : GameTest
{
    [Fact]
    public void instrumentButtonChoosesWhatTheNextStrokePaintsWith()
    {
        run("open 0", "tool 6", "press 300 200", "release 300 200");
        Assert.Equal(6, Globals.brush);
        // Of the seven instrument buttons, only button 6 is left white, which marks it as the
        // chosen one.
        Assert.Equal(new[] { 6 }, Enumerable.Range(0, 7).Where(a => rotation.btnScript_l.imgButtons[a].color.Equals(Color.white)));
        Assert.Equal(Globals.selectedColor, at(300, 200));
        // The pencil is 6 pixels wide; the brush would reach 20 from the press.
        Assert.Equal(Color.white, at(300, 210));
        Assert.Contains("strip: patterns", run("tool 1", "show"));
        Assert.Contains("strip: colours", run("tool 0", "show"));
    }

    [Fact]
    public void strokeStaysInsideTheRegionWhereItBegan()
    {
        outline();
        // The stroke starts left of the outline at screen x 400 and crosses it on the way to 450.
        run("open 0", "press 300 200", "move 350 200", "move 450 200", "release 450 200");
        Assert.Equal(Globals.selectedColor, at(300, 200));
        Assert.Equal(Globals.selectedColor, at(399, 200));
        Assert.Equal(Color.black, at(400, 200));
        Assert.Equal(Color.white, at(401, 200));
        Assert.True(rotation.coloringScript.ps.isPlaying);
        Assert.Equal(Globals.selectedColor, rotation.coloringScript.ps.main.startColor);
    }

    [Fact]
    public void pressOnAnOutlinePaintsNothing()
    {
        outline();
        run("open 0");
        Color[] before = picture.GetPixels();
        run("press 400 200", "move 350 200", "move 300 200", "release 300 200");
        // Pressing on the black outline leaves every pixel unchanged, and no undo step is
        // recorded.
        Assert.Equal(before, picture.GetPixels());
        Assert.Contains("undo: dimmed", run("show"));
    }

    [Fact]
    public void patternIsLaidByPosition()
    {
        run("open 0", "tool 1");
        Texture2D tile = Globals.sprSelectedPattern.texture;
        for (int i = 0; i < 150 * 150; i++)
        {
            // Every tile pixel gets its own colour, with red = x/150 and green = y/150. A match
            // therefore identifies exactly which tile pixel was used.
            tile.SetPixel(i % 150, i / 150, new Color(i % 150 / 150f, i / 150 / 150f, 0, 1));
        }
        run("press 300 200", "release 300 200");
        // Screen (300, 200) is picture pixel (124, 184). The tile repeats every 150 pixels, so 184
        // falls on tile row 34.
        Assert.Equal(tile.GetPixel(124, 184 - 150), at(300, 200));
        Assert.Equal(tile.GetPixel(130, 190 - 150), at(306, 206));
    }

    [Fact]
    public void eraserPaintsWhiteAndSendsStickersBack()
    {
        // A saved sticker of picture 1 from its button 3, the one at (720, 120).
        setting("id25=3\nposx25=400\nposy25=256\nrii25=" + Globals.levelStickers[7]);
        // The bucket (tool 3) fills everything first, and then the eraser (tool 2) dabs at (300,
        // 200).
        run("open 1", "tool 3", "press 300 200", "release 300 200", "tool 2", "press 300 200", "release 300 200");
        Assert.Equal(Color.white, at(300, 200));
        Assert.Equal(Globals.selectedColor, at(500, 100));
        Transform sticker = holder.GetChild(0);
        run("tap-sticker 0");
        // The tapped sticker moves right and up, toward its button at (720, 120).
        Assert.True(sticker.position.x > 400 && sticker.position.y < 256);
        run("frames 10");
        // The stub's == operator treats the destroyed sticker as equal to null.
        Assert.True(sticker == null);
        Assert.Equal(0, holder.childCount);
    }

    [Fact]
    public void bucketFillsOnlyTheRegionUnderThePress()
    {
        outline();
        run("open 0", "tool 3", "press 300 200", "release 300 200");
        // Screen (176, 463) is picture pixel (0, 447), the far corner of the left region, so the
        // fill has reached it.
        Assert.Equal(Globals.selectedColor, at(176, 463));
        Assert.Equal(Color.black, at(400, 300));
        Assert.Equal(Color.white, at(401, 200));
    }

    [Fact]
    public void undoTakesBackAtMostFourSteps()
    {
        run("open 0");
        foreach (int x in new[] { 200, 280, 360, 440, 520 })
        {
            run("press " + x + " 200", "release " + x + " 200");
        }
        // Five dabs lie 80 pixels apart. Undo is still available after three of them are taken
        // back.
        Assert.Contains("undo: on", run("undo", "undo", "undo", "show"));
        run("undo", "undo");
        // After five undos the first dab at x 200 is still there and the second at 280 is gone.
        // This shows only four steps were kept.
        Assert.Equal(Globals.selectedColor, at(200, 200));
        Assert.Equal(Color.white, at(280, 200));
        Assert.Contains("undo: dimmed", run("show"));
    }
}

/*
 * These tests cover turning the screen, the tutorial and the localized texts, through settings
 * laid in playerprefs.txt before the first command. Screen turns are made with the "screen"
 * command followed by "frames", so the panels are switched during a frame.
 */
using System.Globalization;

/// <summary>Jobs 12, 13 and 14: turning the screen, the tutorial and the texts.</summary>
public class ScreenTests : GameTest
{
    [Fact]
    public void turnSwitchesPanelsAndShiftsStickersWithThePicture()
    {
        setting("rotation=2\nid0=0\nposx0=240\nposy0=416\nrii0=0");
        Assert.Contains("stickers: 1 (240,416)", run("open 0", "show"));
        string screen = run("screen 800 480", "frames 1", "show");
        Assert.Contains("landscape panels", screen);
        // Turning to 800x480 shifts the saved sticker by (+160, −160), from (240, 416) to (400,
        // 256).
        Assert.Contains("stickers: 1 (400,256)", screen);
        Assert.False(rotation.goColors_p.activeSelf);
        // The landscape colour strip holds 15 cells.
        Assert.Equal(15, rotation.colorScript_l.colorParent.transform.childCount);
    }

    [Fact]
    public void fixedRotationSettingKeepsItsPanels()
    {
        setting("rotation=1");
        // Rotation setting 1 keeps the portrait panels even when the screen is wider than it is
        // high.
        Assert.Contains("portrait panels", run("open 0", "screen 800 480", "frames 1", "show"));
    }

    [Fact]
    public void tutorialDragsTheStripPaintsAStrokeAndGoes()
    {
        Globals.canShowTutorial = true;
        Color before = Globals.selectedColor;
        Assert.Contains("tutorial hand: shown", run("open 0", "show"));
        run("press 300 200", "release 300 200");
        // While the tutorial hand is shown, a press paints nothing.
        Assert.Equal(Color.white, at(300, 200));
        Assert.Contains("tutorial hand: hidden", run("frames 200", "show"));
        Assert.False(Globals.canShowTutorial);
        // The tutorial's own drag of the strip has changed the chosen colour.
        Assert.NotEqual(before, Globals.selectedColor);
        Assert.Equal(Globals.selectedColor, at(480, 240));
        run("undo");
        // The tutorial's stroke is one undo step.
        Assert.Equal(Color.white, at(480, 240));
    }

    [Fact]
    public void tutorialStartsAgainAfterATurn()
    {
        Globals.canShowTutorial = true;
        setting("rotation=2");
        run("open 0", "frames 40", "screen 800 480");
        // A turn after 40 frames does not end the tutorial. It starts again instead, with the hand
        // back at x 40.
        Assert.True(Globals.canShowTutorial);
        Assert.Contains("tutorial hand: shown", run("frames 5", "show"));
        Assert.Equal(40, rotation.ts.goHand.transform.position.x);
        run("frames 200");
        Assert.False(Globals.canShowTutorial);
        Assert.Equal(Globals.selectedColor, at(480, 240));
    }

    [Fact]
    public void textsFollowTheSystemLanguage()
    {
        CultureInfo ui = CultureInfo.CurrentUICulture;
        try
        {
            CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
            Assert.Equal("Pinsel", run("text brush"));
            CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
            // Japanese falls back to the English text, and an unknown key gives an empty string.
            Assert.Equal("Brush", run("text brush"));
            Assert.Equal("", run("text nothing"));
        }
        finally
        {
            // The culture is process-wide state, so it is restored even when an assertion fails.
            CultureInfo.CurrentUICulture = ui;
        }
    }
}

/// <summary>Job 4: the colour strip.</summary>
public class StripTests : GameTest
{
    [Fact]
    public void dragSnapsToACellAndATapMovesTheTappedCellToTheCentre()
    {
        run("open 0");
        Color below = cell(6);
        // A 60-pixel drag is 1.2 cells of 50, so it snaps to one cell below the centre cell 7,
        // which is cell 6. The strip then returns to offset zero.
        run("strip 40 240", "move 40 270", "move 40 300", "release 40 300");
        Assert.Equal(below, Globals.selectedColor);
        Assert.Equal(Vector3.zero, rotation.colorScript_l.colorParent.transform.localPosition);
        Color twoAbove = cell(9);
        // A tap at y 340 is 100 above the centre at 240, which is two cells, so cell 9 is chosen.
        run("strip 40 340", "release 40 340");
        Assert.Equal(twoAbove, Globals.selectedColor);
    }

    [Fact]
    public void stripWrapsAroundBothEnds()
    {
        run("open 0", "strip 40 40", "release 40 40");
        // Tapping 200 below the centre scrolls by four cells past the start, so cell 0 now holds a
        // colour from the other end of the list.
        Assert.Equal(color("#6452CF"), cell(0));
        for (int i = 0; i < 10; i++)
        {
            run("strip 40 440", "release 40 440");
        }
        Assert.Equal(color("#DFD4C8"), cell(13));
        Assert.Equal(color("#C5AC96"), cell(14));
        // Taps of four cells whose offset passes the end of the list.
        for (int i = 0; i < 4; i++)
        {
            Color tapped = cell(11);
            // A tap at y 440 is 200 above the centre, so it moves cell 7 + 4 = 11 to the centre.
            run("strip 40 440", "release 40 440");
            Assert.Equal(tapped, Globals.selectedColor);
        }
    }

    [Fact]
    public void portraitTapMovesTheCellsTappedAtTheCanvasScale()
    {
        setting("rotation=1");
        run("screen 720 1280", "open 0");
        Color right = cell(8);
        // A cell is 50 canvas units, 75 pixels at the scale of 1.5.
        run("strip 435 40", "release 435 40");
        Assert.Equal(right, Globals.selectedColor);
        // A tap at 340 is 20 pixels from the centre, less than half of a 75-pixel cell, so the
        // selection stays.
        run("strip 340 40", "release 340 40");
        Assert.Equal(right, Globals.selectedColor);
    }
}

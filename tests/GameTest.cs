using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

// The game's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays a fresh run of the start (example/) in a data folder of its own; the start boots
/// at the first command, so a test can lay saved pictures and settings there first.
/// </summary>
public abstract class GameTest : IDisposable
{
    static Dictionary<FieldInfo, object> _initial;

    protected readonly string dataPath = Directory.CreateTempSubdirectory().FullName;
    Game _game;

    protected GameTest()
    {
        // A new run: the static fields go back to the values they had before the first test.
        _initial ??= new[] { typeof(Globals), typeof(ColorsScript), typeof(ColoringScript), typeof(Engine), typeof(Screen), typeof(Input) }
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => copy(f.GetValue(null)));
        foreach (KeyValuePair<FieldInfo, object> field in _initial)
        {
            field.Key.SetValue(null, copy(field.Value));
        }
        // As when the tutorial has already shown in this run; its own tests turn it back on.
        Globals.canShowTutorial = false;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
    }

    protected Game game => _game ??= new Game();
    protected Rotation rotation => game.rotation;
    protected Transform holder => rotation.coloringScript.stickersHolder.transform;
    protected Texture2D picture => rotation.coloringScript.GetComponent<Image>().sprite.texture;

    /// <summary>Runs the commands; returns what the last one printed.</summary>
    protected string run(params string[] commands)
    {
        string output = null;
        foreach (string command in commands)
        {
            output = game.run(command);
        }
        return output;
    }

    /// <summary>The picture's pixel under a point of the 800x480 screen, where it lies at (176, 16).</summary>
    protected Color at(int x, int y)
    {
        return picture.GetPixel(x - 176, y - 16);
    }

    /// <summary>The colour of cell i of the active strip.</summary>
    protected Color cell(int i)
    {
        ColorsScript strip = rotation.goColors_l.activeSelf ? rotation.colorScript_l : rotation.colorScript_p;
        return strip.colorParent.transform.GetChild(i).GetChild(0).GetComponent<Image>().color;
    }

    protected static Color color(string html)
    {
        ColorUtility.TryParseHtmlString(html, out Color c);
        return c;
    }

    /// <summary>Saved work for picture n (img_save_n.png): white with what draw adds.</summary>
    protected void savePicture(int n, Action<Texture2D> draw)
    {
        Texture2D t = Game.solid(448, 448, Color.white);
        draw(t);
        File.WriteAllBytes(Path.Combine(dataPath, "img_save_" + n + ".png"), t.EncodeToPNG());
    }

    /// <summary>Picture 1 split by a black outline at x 224 (400 on the screen).</summary>
    protected void outline()
    {
        savePicture(1, t => Enumerable.Range(0, 448).ToList().ForEach(y => t.SetPixel(224, y, Color.black)));
    }

    protected void setting(string line)
    {
        File.AppendAllText(Path.Combine(dataPath, "playerprefs.txt"), line + "\n");
    }

    static object copy(object value)
    {
        return value is Array a ? a.Clone() : value is ICollection ? Activator.CreateInstance(value.GetType(), value) : value;
    }

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }
}

// Stand-in for the Unity engine: the device (screen, input, settings storage, files, language, log).
// The start sets the screen and the input; the one-frame input is cleared after each frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum ScreenOrientation { Portrait, LandscapeLeft }

    public static class Screen
    {
        public static int width { get; private set; } = 800;
        public static int height { get; private set; } = 480;

        /// <summary>The device's screen changes size, as when it is turned.</summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        /// <summary>Turns the screen so that its long side lies as asked.</summary>
        public static ScreenOrientation orientation
        {
            set
            {
                if ((value == ScreenOrientation.Portrait) == (width > height))
                {
                    SetResolution(height, width, true);
                }
            }
        }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool multiTouchEnabled;

        // Stand-in only: what the start sets for one frame.
        public static bool mouseButtonDown, mouseButtonUp;
        public static KeyCode keyDown;

        public static bool GetMouseButtonDown(int button)
        {
            return mouseButtonDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return mouseButtonUp;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return key == keyDown;
        }

        internal static void endFrame()
        {
            mouseButtonDown = mouseButtonUp = false;
            keyDown = KeyCode.None;
        }
    }

    /// <summary>Kept in playerprefs.txt in the data folder, one name=value a line.</summary>
    public static class PlayerPrefs
    {
        static string _strPath;
        static Dictionary<string, string> _values;

        static Dictionary<string, string> values()
        {
            string path = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
            if (path != _strPath)
            {
                _strPath = path;
                _values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
            }
            return _values;
        }

        static void set(string key, IFormattable value)
        {
            values()[key] = value.ToString(null, CultureInfo.InvariantCulture);
            File.WriteAllLines(_strPath, _values.Select(p => p.Key + "=" + p.Value));
        }

        public static void SetInt(string key, int value)
        {
            set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            set(key, value);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return values().TryGetValue(key, out string s) ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return values().TryGetValue(key, out string s) ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        }
    }

    public enum SystemLanguage { English, German, French, Spanish, Portuguese, Italian, Unknown }

    public static class Application
    {
        /// <summary>The folder named by PERSISTENT_DATA_PATH, else data in the working folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The language of the process's UI culture (LANG), Unknown when it has none here.</summary>
        public static SystemLanguage systemLanguage => Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0], out SystemLanguage l) ? l : SystemLanguage.Unknown;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>There is no Java VM here: creating one throws.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className)
        {
            throw new NotSupportedException("no Java VM in the Unity stand-in");
        }

        public T Call<T>(string methodName, params object[] args) => default;
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public T GetStatic<T>(string fieldName) => default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

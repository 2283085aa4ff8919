// Stand-in for the Unity engine (the host, not rebuilt): the player's settings, clock, log, saved values and resources.
namespace UnityEngine
{
	public enum RuntimePlatform { Android, IPhonePlayer, WindowsEditor }

	public static class Application
	{
		// Setting UNITY_PLATFORM names the platform; Android when unset.
		public static RuntimePlatform platform
		{
			get { return Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.Android; }
		}

		public static void Quit() { Debug.Log("Application.Quit"); }
	}

	public static class Time
	{
		public static float deltaTime = 1f / 60;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	// Kept in the file that the setting UNITY_PLAYERPREFS names (PlayerPrefs.txt when unset), so values survive a restart.
	public static class PlayerPrefs
	{
		static string FilePath { get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "PlayerPrefs.txt"; } }

		static Dictionary<string, string> Read()
		{
			return File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Read().TryGetValue(key, out var value) ? int.Parse(value) : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			var values = Read();
			values[key] = value.ToString();
			File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	// Loads the data files shipped in the Resources folder beside the program.
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			var file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*").FirstOrDefault();
			return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) } as T;
		}
	}
}

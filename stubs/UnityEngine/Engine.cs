// Stand-in for the rest of the Unity API that the game calls: values, Debug, Time, PlayerPrefs,
// Resources, Application, Animator, AudioSource, the Android bridge, UI and SceneManager. Written
// from the game's calls; what would be drawn or heard is logged instead.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	/// <summary>
	/// Kept as its Euler angles.
	/// </summary>
	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion Euler(Vector3 euler)
		{
			return new Quaternion { eulerAngles = euler };
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine("[" + Time.time.ToString("0.00") + "] " + message);
		}

		public static void LogError(object message)
		{
			Log("ERROR " + message);
		}
	}

	public static class Time
	{
		public static float time;
		public static readonly float deltaTime = 0.02f;
	}

	public class WaitForSeconds
	{
		public readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Application
	{
		public static readonly string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
		public static readonly string temporaryCachePath = Path.Combine(AppContext.BaseDirectory, "TemporaryCache");
	}

	/// <summary>
	/// Kept in memory; Save writes them to a file in persistentDataPath, read at first use.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null)
				{
					prefs = new Dictionary<string, string>();
					if (File.Exists(FilePath))
					{
						foreach (string[] pair in File.ReadAllLines(FilePath).Select(l => l.Split('\t')))
						{
							prefs[pair[0]] = pair[1];
						}
					}
				}
				return prefs;
			}
		}

		public static bool HasKey(string key)
		{
			return Prefs.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return HasKey(key) ? int.Parse(Prefs[key]) : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return HasKey(key) ? Prefs[key] : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Prefs[key] = value.ToString();
		}

		public static void SetString(string key, string value)
		{
			Prefs[key] = value;
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "\t" + p.Value));
		}

		public static void DeleteAll()
		{
			Prefs.Clear();
		}
	}

	public class TextAsset : Object
	{
		readonly string text;

		public TextAsset(string text)
		{
			this.text = text;
		}

		public override string ToString()
		{
			return text;
		}
	}

	/// <summary>
	/// Loads the XML files of Resources/ beside the program.
	/// </summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
			return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) : null;
		}

		public static void UnloadUnusedAssets()
		{
		}
	}

	/// <summary>
	/// Holds parameters and layer weights; the layout gives the layer names. Triggers, bool changes
	/// and layer weights that start to rise or settle at 0 or 1 are logged.
	/// </summary>
	public class Animator : Component
	{
		static readonly List<string> hashNames = new List<string>();
		public string[] layers = new string[0];
		Dictionary<int, bool> bools = new Dictionary<int, bool>();
		Dictionary<int, float> weights = new Dictionary<int, float>();

		public static int StringToHash(string name)
		{
			if (!hashNames.Contains(name))
			{
				hashNames.Add(name);
			}
			return hashNames.IndexOf(name);
		}

		public void SetTrigger(int id)
		{
			Debug.Log(name + " trigger " + hashNames[id]);
		}

		public void SetTrigger(string name)
		{
			SetTrigger(StringToHash(name));
		}

		public void SetBool(int id, bool value)
		{
			if (GetBool(id) != value)
			{
				Debug.Log(name + " " + hashNames[id] + " = " + value);
			}
			bools[id] = value;
		}

		public void SetBool(string name, bool value)
		{
			SetBool(StringToHash(name), value);
		}

		public bool GetBool(int id)
		{
			return bools.ContainsKey(id) && bools[id];
		}

		public int GetLayerIndex(string layerName)
		{
			return Array.IndexOf(layers, layerName);
		}

		public void SetLayerWeight(int layerIndex, float weight)
		{
			if (layerIndex < 0 || layerIndex >= layers.Length)
			{
				return;
			}
			float old = GetLayerWeight(layerIndex);
			if (weight != old && (weight == 0 || weight == 1 || old == 0))
			{
				Debug.Log(name + " layer " + layers[layerIndex] + " " + weight.ToString("0.##"));
			}
			weights[layerIndex] = weight;
		}

		public float GetLayerWeight(int layerIndex)
		{
			return weights.ContainsKey(layerIndex) ? weights[layerIndex] : 0;
		}

		internal override Component Clone()
		{
			Animator clone = (Animator)base.Clone();
			clone.bools = new Dictionary<int, bool>(bools);
			clone.weights = new Dictionary<int, float>(weights);
			return clone;
		}
	}

	public class AudioSource : Component
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Debug.Log("Sound " + name + " plays");
		}

		public void Stop()
		{
			isPlaying = false;
			Debug.Log("Sound " + name + " stops");
		}
	}

	/// <summary>
	/// The Android device: only UnityPlayer's currentActivity exists; any other class or method
	/// throws, as a missing Java class would.
	/// </summary>
	public class AndroidJavaClass : IDisposable
	{
		public AndroidJavaClass(string className)
		{
			if (className != "com.unity3d.player.UnityPlayer")
			{
				throw new Exception("No Java class " + className);
			}
		}

		public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new()
		{
			if (fieldName != "currentActivity")
			{
				throw new Exception("No Java field " + fieldName);
			}
			return new T();
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// The activity: sendNotification(text, seconds, id) schedules a reminder, cancelNotification(id)
	/// cancels it. The scheduled ones are kept by id.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		public static readonly Dictionary<int, KeyValuePair<string, int>> notifications = new Dictionary<int, KeyValuePair<string, int>>();

		public void Call(string methodName, params object[] args)
		{
			if (methodName == "sendNotification")
			{
				notifications[(int)args[2]] = new KeyValuePair<string, int>((string)args[0], (int)args[1]);
			}
			else if (methodName == "cancelNotification")
			{
				notifications.Remove((int)args[0]);
			}
			else
			{
				throw new Exception("No Java method " + methodName);
			}
			Debug.Log("Android " + methodName + " " + string.Join(", ", args));
		}

		public void Dispose()
		{
		}
	}
}

namespace UnityEngine.UI
{
	public class Button : Component
	{
	}

	public class Text : Component
	{
		string value = string.Empty;

		public string text
		{
			get { return value; }
			set
			{
				this.value = value;
				Debug.Log(name + ": " + value);
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	/// <summary>
	/// LoadScene acts at the frame's end.
	/// </summary>
	public static class SceneManager
	{
		public static Scene GetActiveScene()
		{
			return new Scene { name = Runner.activeScene };
		}

		public static void LoadScene(string sceneName)
		{
			Runner.pendingScene = sceneName;
		}
	}
}

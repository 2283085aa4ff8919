// Stand-in for Unity's Android bridge (a device, not rebuilt): answers what the host registered,
// keeps each Java object made, and hands Java's calls on a proxy to its C# methods.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public static readonly List<AndroidJavaObject> made = new List<AndroidJavaObject>();

		public readonly string className;
		public readonly object[] args;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			this.args = args;
			made.Add(this);
		}
	}

	public class AndroidJavaClass : IDisposable
	{
		static readonly Dictionary<string, object> statics = new Dictionary<string, object>();

		readonly string className;

		public AndroidJavaClass(string className) { this.className = className; }

		// The host registers a static field of a Java class.
		public static void SetStatic(string className, string fieldName, object value) { statics[className + "." + fieldName] = value; }

		public T GetStatic<T>(string fieldName)
		{
			return statics.TryGetValue(className + "." + fieldName, out var value) ? (T)value : default(T);
		}

		public void Dispose() { }
	}

	public class AndroidJavaProxy
	{
		public readonly string javaInterface;

		public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }

		// Java calling a method of the interface.
		public object Invoke(string methodName, object[] args) { return PlayerLoop.Call(this, methodName, args); }
	}
}

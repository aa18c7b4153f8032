/*
 * Keeps a table of the latest value logged under each key: Info pairs a key with a value, and
 * Log4GUI stores each pair, with a later pair replacing an earlier one under the same key.
 */
using System.Collections.Generic;

namespace SuperLibrary
{
}

namespace SuperLibrary.ToolKit
{
}

namespace SuperLibrary.ToolKit.Unity.Tween
{
}

namespace SuperLibrary.ToolKit.Unity
{
	/// <summary>
	/// On-screen debug list: the latest value logged under each key.
	/// </summary>
	public static class SuperDebug
	{
		private static Dictionary<string, object> guiLog = new Dictionary<string, object>();

		public static KeyValuePair<string, object> Info(string key, object value)
		{
			return new KeyValuePair<string, object>(key, value);
		}

		public static void Log4GUI(params KeyValuePair<string, object>[] infos)
		{
			foreach (var info in infos)
				guiLog[info.Key] = info.Value;
		}
	}
}

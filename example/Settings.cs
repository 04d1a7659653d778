using System;
using System.IO;

namespace Example
{
	/// <summary>
	/// What a scene and a device would hold: the server stand-in's port (first argument, else
	/// GAME_SERVER_PORT, else 8090), the data folder (src/Resources), and an optional Facebook user
	/// for the sign-in stand-in (GAME_FB_USER="id:name"; none by default).
	/// </summary>
	public class Settings
	{
		public int port = 8090;
		public string dataDir;
		public string facebookUser;

		public static Settings From(string[] args)
		{
			var settings = new Settings();
			var port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			if (!string.IsNullOrEmpty(port))
			{
				settings.port = int.Parse(port);
			}
			settings.facebookUser = Environment.GetEnvironmentVariable("GAME_FB_USER");
			settings.dataDir = FindData();
			return settings;
		}

		/// <summary>
		/// src/Resources, looked up upwards from the program's folder, the working folder, then the
		/// folder this file was built from.
		/// </summary>
		public static string FindData([System.Runtime.CompilerServices.CallerFilePath] string source = "")
		{
			foreach (var start in new[] { AppDomain.CurrentDomain.BaseDirectory, Environment.CurrentDirectory, Path.GetDirectoryName(source) })
			{
				for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					var data = Path.Combine(dir.FullName, "src", "Resources");
					if (Directory.Exists(data))
					{
						return data;
					}
				}
			}
			throw new DirectoryNotFoundException("src/Resources");
		}
	}
}

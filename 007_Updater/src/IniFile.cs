/*
 * Wraps the kernel32 private-profile calls so callers can read and write values in one INI file,
 * whose path is fixed at construction and passed to every call.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Updater
{
	public class IniFile
	{
		private readonly string _iniPath;


		[DllImport("kernel32")]
		private static extern int WritePrivateProfileString(string section, string key, string val, string filePath);

		[DllImport("kernel32")]
		private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retval, int size, string filePath);

		public IniFile(string inipath)
		{
			_iniPath = inipath;
		}

		public string Path
		{
			get { return _iniPath; }
		}

		public long WriteString(string section, string key, string val)
		{
			return WritePrivateProfileString(section, key, val, _iniPath);
		}

		public string GetString(string section, string key)
		{
			return GetString(section, key, "");
		}

		/// <summary>
		/// Reads through a 255-character buffer, so a longer stored value comes back cut short. A
		/// missing key yields def.
		/// </summary>
		public string GetString(string section, string key, string def)
		{
			var sb = new StringBuilder(255);
			GetPrivateProfileString(section, key, def, sb, 255, _iniPath);
			return sb.ToString();
		}
	}
}

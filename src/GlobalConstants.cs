using System;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

/// for Office
internal static class GlobalConstants
{
	/// <summary>
	/// Holds copyright string.
	/// </summary>
	public const string OfficeCopyright = "© 2005-2019 Northwind Sciences, Inc.  All rights reserved.";

	/// <summary>
	/// Holds version info.
	/// </summary>
	public const int OfficeVersionMajor = 19;
	/// <summary>
	/// Keep in step with OfficeVersionMajor.
	/// </summary>
	public const string OfficeVersionMajorString = "19";

	/// <summary>
	/// Gets assembly fileversion (aka fileversion).
	/// </summary>
	public static string FileVersion
	{
		get
		{
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			// The version is read from the file on disk at the assembly's location.
			System.Diagnostics.FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(executingAssembly.Location);
			return fileVersionInfo.FileVersion;
		}
	}

	/// <summary>
	/// Removes the revision number, and the build number when it is zero, from the file version.
	/// </summary>
	public static string FileVersionForDisplay
	{
		get
		{
			string[] flds = FileVersion.Split('.');

			string ret = null;
			if (flds.Length > 0)
			{
				ret = flds[0];

				if (flds.Length > 1)
				{
					ret += "." + flds[1];

					if ((flds.Length > 2) && (flds[2] != "0"))
					{
						ret += "." + flds[2];
					}
				}
			}

			return ret;
		}
	}

}

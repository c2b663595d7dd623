using System.IO;

/// <summary>
/// Free space on the drive that holds a path.
/// </summary>
public static class CheckDriveSpace
{
	public static long getAvailableSpaceInBytes(string inPath)
	{
		try
		{
			return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(inPath))).AvailableFreeSpace;
		}
		catch (System.Exception)
		{
			return -1;
		}
	}

	public static DriveInfo[] getDrives()
	{
		return DriveInfo.GetDrives();
	}
}

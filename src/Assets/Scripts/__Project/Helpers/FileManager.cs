using System.IO;
using UnityEngine;

public static class FileManager
{
    public static FileStream CreateFile(string path)
    {
        return OpenFile(path, FileMode.Create);
    }

    public static FileStream OpenFile(string path, FileMode mode)
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            return new FileStream(path, mode);
        }
        catch (IOException e)
        {
            Debug.LogError(e);
            return null;
        }
        catch (System.UnauthorizedAccessException e)
        {
            Debug.LogError(e);
            return null;
        }
    }
}

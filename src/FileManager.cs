/*
 * Keeps files in the app's persistent data folder: builds paths there, reads and writes whole
 * files, and downloads a URL to a path as a coroutine.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class FileManager
{
    public string PathForFile(string filename)
    {
        return Path.Combine(Application.persistentDataPath, filename);
    }

    public byte[] ReadFile(string path)
    {
        return File.ReadAllBytes(path);
    }

    public void SaveNativeFile(byte[] data, string path)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
    }

    public IEnumerator DownloadFile(string url, string path)
    {
        WWW www = new WWW(url);
        yield return www;
        // A failed request is only logged; a saved download raises AdsWL's flag that new images
        // are waiting.
        if (null != www.error)
        {
            Debug.Log(www.error);
        }
        else
        {
            SaveNativeFile(www.bytes, path);
            AdsWL.bUpdateImageToBtn = true;
        }
    }
}

using UnityEngine;

public class U3dCallAndroid
{
    public static void OpenDownload(string package)
    {
        // Opens the package's store page through the market scheme.
        Application.OpenURL("market://details?id=" + package);
    }
}

/*
 * Holds one promotion entry: its link, image source and file name, per-screen visibility flags and
 * its loaded texture.
 */
using UnityEngine;

public class GameWL
{
    public string name = string.Empty;
    public string package = string.Empty;
    public string img = string.Empty;
    public string filename = string.Empty;
    public bool bMenuShow = true;
    public bool bStoreShow = false;
    public bool bPlayShow = true;
    public bool bExitShow = false;
    public Texture2D texture = null;
}

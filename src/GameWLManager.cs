/*
 * Keeps the ad list with the list's id and the on-screen position for the menu, store, play and
 * exit screens, holding at most one ad per package. loadTextures reads each ad's image file from
 * FileManager's data folder, decodes it and scales it to the button size.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class GameWLManager
{
    public int id = 0;
    public Vector2 menuShowPos;
    public Vector2 storeShowPos;
    public Vector2 playShowPos;
    public Vector2 exitShowPos;
    public ArrayList gameWLS = new ArrayList();

    public void addGameWL(GameWL gamewl)
    {
        // A later ad with the same package takes the older one's slot, so list order follows first
        // arrival.
        for (int i = 0; i < gameWLS.Count; i++)
        {
            if (((GameWL)gameWLS[i]).package == gamewl.package)
            {
                gameWLS[i] = gamewl;
                return;
            }
        }
        gameWLS.Add(gamewl);
    }

    public void loadTextures()
    {
        FileManager fileManager = new FileManager();
        foreach (GameWL gamewl in gameWLS)
        {
            string path = fileManager.PathForFile(gamewl.filename);
            if (!File.Exists(path))
            {
                continue;
            }
            Texture2D texture = new Texture2D(2, 2);
            if (texture.LoadImage(fileManager.ReadFile(path)))
            {
                // Scaled to 60 units times the screen factors, e.g. 120x120 when both factors are
                // 2; a missing or undecodable file leaves the ad's texture as it was.
                TextureScale.Bilinear(texture, (int)(60f * GameBtnManager.xScale), (int)(60f * GameBtnManager.yScale));
                gamewl.texture = texture;
            }
        }
    }
}

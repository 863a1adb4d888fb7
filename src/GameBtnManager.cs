/*
 * Draws promotion buttons with Unity's immediate-mode GUI and starts loading their data. Start
 * parses the cached XML file into the shared AdsWL state, then starts a fresh fetch and prepares a
 * fallback image scaled to the screen. Each OnGUI call picks a start position from the game state
 * and lays out, left to right, every entry whose flag matches that state. DownloadImg saves each
 * entry's image under its file name and skips names that are not plain relative paths.
 */
using UnityEngine;

public class GameBtnManager : MonoBehaviour {
    public static GameBtnManager gameBtnManager;

    public Texture2D gameImg;
    private Texture2D gameImgTmp;

	/// <summary>
	/// Scale from the 800 by 480 reference layout that the XML positions use; an 1600-pixel-wide
	/// screen gives 2.
	/// </summary>
	public static float xScale;
	public static float yScale;

    public static AdsWL adsWL = new AdsWL();
    // Use this for initialization
    void Start()
    {
		xScale = Screen.width / 800.0f;
		yScale = Screen.height / 480.0f;
		// Both axes then scale by width, so the 60 by 60 fallback stays square.
		yScale = xScale;

        // Set before the fetch starts, because getAdsRet reaches DownloadImg through this static
        // reference.
        gameBtnManager = this;

		FileManager fileManager=new FileManager();
        try
        {
			// A missing or unreadable file throws, is caught and logged, and the fetch below still
			// starts.
			byte[] buffer = fileManager.ReadFile(fileManager.PathForFile("WL.wat"));
            string gameWL_xml_text = System.Text.Encoding.Default.GetString(buffer);

            adsWL.ParseAdsXml(gameWL_xml_text);
			AdsWL.gameWLManager.loadTextures();
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
        }
        
        StartCoroutine(adsWL.getAds());

        // Scaling works on a copy so gameImg keeps its size; with xScale 2 the copy becomes 120 by
        // 120.
        gameImgTmp = (Texture2D)Instantiate(gameImg);
        TextureScale.Bilinear(gameImgTmp, (int)(60f * xScale), (int)(60f * yScale));
    }



    float startx = 20;
    float starty = 10;
    float space = 10f;
    void OnGUI()
    {
        // The reload happens here and the flag is cleared so it runs once for each time it is set.
        if (AdsWL.bUpdateImageToBtn)
        {
            AdsWL.gameWLManager.loadTextures();
            AdsWL.bUpdateImageToBtn = false;
        }

        // Gameplay, quick game over and pause share the play position; any state not listed uses
        // the store position.
        switch (GameR.gameState)
        {
            case GameState.MENU:
                startx = AdsWL.gameWLManager.menuShowPos.x * xScale;
                starty = AdsWL.gameWLManager.menuShowPos.y * yScale;
                break;
            case GameState.EXIT:
                startx = AdsWL.gameWLManager.exitShowPos.x * xScale;
                starty = AdsWL.gameWLManager.exitShowPos.y * yScale;
                break;
            case GameState.GAMEPLAY:
			case GameState.QGAMEOVER:
			case GameState.PAUSE:
                startx = AdsWL.gameWLManager.playShowPos.x * xScale;
                starty = AdsWL.gameWLManager.playShowPos.y * yScale;
                break;
            default:
                startx = AdsWL.gameWLManager.storeShowPos.x * xScale;
                starty = AdsWL.gameWLManager.storeShowPos.y * yScale;
                break;
        }
		space = 5f*xScale;

        for (int i = 0; i < AdsWL.gameWLManager.gameWLS.Count; i++)
        {
            GameWL gamewl = (GameWL)AdsWL.gameWLManager.gameWLS[i];
            switch (GameR.gameState)
            {
                case GameState.MENU:
                    if (gamewl.bMenuShow)
                    {
                        ShowAdsBtn(gamewl);
                    }
                    break;
                case GameState.EXIT:
                    if (gamewl.bExitShow)
                    {
                        ShowAdsBtn(gamewl);
                    }
                    break;
                case GameState.GAMEPLAY:
				case GameState.QGAMEOVER:
				case GameState.PAUSE:
                    if (gamewl.bPlayShow)
                    {
                        ShowAdsBtn(gamewl);
                    }
                    break;
                default:
                    if (gamewl.bStoreShow)
                    {
                        ShowAdsBtn(gamewl);
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Draws an empty-label button and then the texture over the same rectangle at the texture's
    /// pixel size. startx then moves right by width plus space: from 40 with width 120 and space
    /// 10, the next button starts at 170.
    /// </summary>
    void ShowAdsBtn(GameWL gamewl)
    {
        Texture2D texture;
        if (gamewl.texture == null)
        {
            texture = gameImgTmp;
        }
        else
        {
            texture = gamewl.texture;
        }

        if (GUI.Button(new Rect(startx, starty, texture.width, texture.height), string.Empty))
        {
            // A package beginning with "http" is opened as a web link; any other value goes to the
            // Android helper.
            if (gamewl.package.StartsWith("http"))
            {
                Application.OpenURL(gamewl.package);
            }
            else
            {
                U3dCallAndroid.OpenDownload(gamewl.package);
            }
        }
        GUI.DrawTexture(new Rect(startx, starty, texture.width, texture.height), texture);
        startx += texture.width;
        startx += space;
    }

    public void DownloadImg(GameWL gamewl)
    {
        if (!IsRelativeFileName(gamewl.filename))
        {
            return;
        }
		FileManager fileManager=new FileManager();
        StartCoroutine(fileManager.DownloadFile(gamewl.img, fileManager.PathForFile(gamewl.filename)));
    }

    /// <summary>
    /// Splits on both slash kinds, so "img/a.png" passes while "img/../a.png", a rooted path or
    /// null fails.
    /// </summary>
    private static bool IsRelativeFileName(string filename)
    {
        if (filename == null || System.IO.Path.IsPathRooted(filename))
        {
            return false;
        }
        foreach (string part in filename.Split('/', '\\'))
        {
            if (part == "..")
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Starts one coroutine per entry, so the downloads run side by side.
    /// </summary>
    public void DownloadImg()
    {
        for (int i = 0; i < AdsWL.gameWLManager.gameWLS.Count; i++)
        {
            GameWL gamewl = (GameWL)AdsWL.gameWLManager.gameWLS[i];
            if (!IsRelativeFileName(gamewl.filename))
            {
                continue;
            }
			FileManager fileManager=new FileManager();
            StartCoroutine(fileManager.DownloadFile(gamewl.img, fileManager.PathForFile(gamewl.filename)));
        }
    }
}

/*
 * Fetches a promotion list from a remote server and turns it into entries held in shared static
 * state. getAds is a coroutine that posts a JSON body, waits for the reply and hands the text to
 * getAdsRet. getAdsRet wraps the reply through getRMD and records its result code in ret. On code
 * 0 it parses the XML payload, writes that text to a local file and asks the button manager to
 * download the entry images. ParseAdsXml fills gameWLManager's id, four screen positions and entry
 * list; the button manager also calls it with the cached file at startup. Because ret, rmd and
 * gameWLManager are static, every AdsWL instance shares them.
 */
using System;
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Xml;

public class AdsWL
{
    /// <summary>
    /// Endpoint that getAds posts to; the reply is read as JSON with rc, msg and data fields.
    /// </summary>
    public static string Server = "http://game.promo.example/promo/PromoWL";
    /// <summary>
    /// Sent as the Test field in text form, so false goes out as "False".
    /// </summary>
    public static bool bTest = false;
    public static string session = null;

    /// <summary>
    /// Holds -1 while a request is pending or after a network error, because Reset sets it and only
    /// getAdsRet replaces it with the server's rc.
    /// </summary>
    public static int ret = -1;
    private void Reset()
    {
        ret = -1;
    }
    public static RMD rmd = null;
    /// <summary>
    /// Replaces the shared rmd with a fresh object and fills it from the JSON text. If the text is
    /// not JSON or lacks a field, the exception is caught and the partly filled object is still
    /// returned.
    /// </summary>
    private RMD getRMD(string postRet)
    {
        rmd = new RMD();
        try
        {
            Debug.Log(postRet);
            LitJson.JsonData jd = LitJson.JsonMapper.ToObject(postRet);
            // rc is read through ToString and int.Parse, so it must hold an integer such as 0;
            // anything else throws and stops the filling here.
            rmd.setRc(int.Parse(jd["rc"].ToString()));
            rmd.setMsg(jd["msg"].ToString());
            // data stays as raw JsonData; getAdsRet later turns it into the XML text.
            rmd.setData(jd["data"]);
        }
        catch (System.Exception e)
        {
        }
        return rmd;
    }
    /// <summary>
    /// Must be run with StartCoroutine. Reset comes first so that ret reads -1 until this request's
    /// reply is handled.
    /// </summary>
    public IEnumerator getAds()
    {
        Reset();
        Hashtable data = new Hashtable();
        data["ServerVersion"] = "1";
        data["AppVersion"] = "1";
        data["ApiLevel"] = "16";
        data["PackageName"] = "com.shoot.hunter.gun.fire.wlt";
        data["Language"] = Application.systemLanguage;
        data["Platform"] = "Android";
        // Reports the id last parsed by ParseAdsXml, so a list cached on disk and loaded at
        // startup sends its own id.
        data["AdsWLVersion"] = string.Empty + gameWLManager.id;
        data["Test"] = string.Empty + bTest;

        string str_params = LitJson.JsonMapper.ToJson(data);
        byte[] post_data = Encoding.UTF8.GetBytes(str_params);

        // Passing a body makes WWW send a POST request.
        WWW www_instance = new WWW(Server, post_data);

        yield return www_instance;
        // A network error is only logged; ret stays -1 and whatever list is already loaded is
        // kept.
        if (null != www_instance.error)
        {
            Debug.Log(www_instance.error);
        }
        else
        {
            getAdsRet(www_instance.text);
        }
    }
    private void getAdsRet(string postRet)
    {
        try
        {
            rmd = getRMD(postRet);
            Debug.Log(rmd.rc);
            Debug.Log(rmd.msg);
            Debug.Log(rmd.data);
            ret = rmd.rc;
            // Only rc 0 counts as success; any other code is kept in ret, and the loaded list and
            // cached file stay unchanged.
            if (0 == rmd.rc)
            {
                string gameWL_xml_text = rmd.data.ToString();
                ParseAdsXml(gameWL_xml_text);

                
				// The same XML text is cached, and Start decodes it with the same
				// Encoding.Default, so the bytes round-trip to identical text.
				byte[] data = Encoding.Default.GetBytes(gameWL_xml_text);
				FileManager fileManager=new FileManager();
				fileManager.SaveNativeFile(data, fileManager.PathForFile("WL.wat"));

				// Runs after parsing so that the image downloads cover the entries just added.
				GameBtnManager.gameBtnManager.DownloadImg();
            }
        }
        catch (System.Exception e)
        {
        }
    }

    #region  初始化Ads数据
    //初始化Ads数据
    public static GameWLManager gameWLManager = new GameWLManager();
    /// <summary>
    /// OnGUI reloads textures while this is true and then clears it.
    /// </summary>
    public static bool bUpdateImageToBtn= false;
    /// <summary>
    /// XmlResolver is null so that no external DTDs or entities are fetched. Malformed text makes
    /// LoadXml throw, and a missing game root makes root null so ChildNodes throws; both callers
    /// catch. Child elements with other names are ignored.
    /// </summary>
    public void ParseAdsXml(string text)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(text);
        XmlNode root = xmlDoc.SelectSingleNode("game");
        XmlNodeList controls = root.ChildNodes;
        foreach (XmlNode control in controls)
        {
            if ("id".Equals(control.Name))
            {
                Debug.Log(control.InnerText);
                // This parse sits outside any try block, so a non-numeric id throws out of the
                // whole method and the remaining children are not read.
                gameWLManager.id = int.Parse(control.InnerText);
            }
            else if ("MenuShowPos".Equals(control.Name))
            {
                try
                {
                    // The text is "x,y"; for example "120, 40" gives x 120 and y 40 after Trim. A
                    // single value sets only x, extra values are skipped, and a bad second number
                    // leaves the first one set.
                    string[] posandsize = control.InnerText.Split(',');
                    for (int i = 0; i < posandsize.Length; i++)
                    {
                        if (i == 0)
                        {
                            gameWLManager.menuShowPos.x = int.Parse(posandsize[i].Trim());
                        }
                        else if (i == 1)
                        {
                            gameWLManager.menuShowPos.y = int.Parse(posandsize[i].Trim());
                        }
                    }
                    Debug.Log(gameWLManager.menuShowPos);
                }
                catch (System.Exception e)
                {
                }
            }
            else if ("StoreShowPos".Equals(control.Name))
            {
                try
                {
                    string[] posandsize = control.InnerText.Split(',');
                    for (int i = 0; i < posandsize.Length; i++)
                    {
                        if (i == 0)
                        {
                            gameWLManager.storeShowPos.x = int.Parse(posandsize[i].Trim());
                        }
                        else if (i == 1)
                        {
                            gameWLManager.storeShowPos.y = int.Parse(posandsize[i].Trim());
                        }
                    }
                    Debug.Log(gameWLManager.storeShowPos);
                }
                catch (System.Exception e)
                {
                }
            }
            else if ("PlayShowPos".Equals(control.Name))
            {
                try
                {
                    string[] posandsize = control.InnerText.Split(',');
                    for (int i = 0; i < posandsize.Length; i++)
                    {
                        if (i == 0)
                        {
                            gameWLManager.playShowPos.x = int.Parse(posandsize[i].Trim());
                        }
                        else if (i == 1)
                        {
                            gameWLManager.playShowPos.y = int.Parse(posandsize[i].Trim());
                        }
                    }
                    Debug.Log(gameWLManager.playShowPos);
                }
                catch (System.Exception e)
                {
                }
            }
            else if ("ExitShowPos".Equals(control.Name))
            {
                try
                {
                    string[] posandsize = control.InnerText.Split(',');
                    for (int i = 0; i < posandsize.Length; i++)
                    {
                        if (i == 0)
                        {
                            gameWLManager.exitShowPos.x = int.Parse(posandsize[i].Trim());
                        }
                        else if (i == 1)
                        {
                            gameWLManager.exitShowPos.y = int.Parse(posandsize[i].Trim());
                        }
                    }
                    Debug.Log(gameWLManager.exitShowPos);
                }
                catch (System.Exception e)
                {
                }
            }
            else if ("ads".Equals(control.Name))
            {
                // Each ad child becomes a new GameWL that starts with GameWL's defaults; only the
                // tags matched below change it.
                foreach (XmlNode n in control)
                {
                    if ("ad".Equals(n.Name))
                    {
                        GameWL gamewl = new GameWL();
                        foreach (XmlNode control2 in n)
                        {
                            if ("name".Equals(control2.Name))
                            {
                                gamewl.name = control2.InnerText;
                                Debug.Log(gamewl.name);
                            }
                            else if ("package".Equals(control2.Name))
                            {
                                gamewl.package = control2.InnerText;
                                Debug.Log(gamewl.package);
                            }
                            else if ("img".Equals(control2.Name))
                            {
                                gamewl.img = control2.InnerText;
                                Debug.Log(gamewl.img);
                            }
                            else if ("filename".Equals(control2.Name))
                            {
                                gamewl.filename = control2.InnerText;
                                Debug.Log(gamewl.filename);
                            }
                            else if ("MenuShow".Equals(control2.Name))
                            {
                                try
                                {
                                    // bool.Parse accepts true or false in any letter case; any
                                    // other text throws, is caught, and the default stays.
                                    gamewl.bMenuShow = bool.Parse(control2.InnerText);
                                    Debug.Log(gamewl.bMenuShow);
                                }
                                catch (System.Exception e)
                                {
                                }
                            }
                            else if ("StoreShow".Equals(control2.Name))
                            {
                                try
                                {
                                    gamewl.bStoreShow = bool.Parse(control2.InnerText);
                                    Debug.Log(gamewl.bStoreShow);
                                }
                                catch (System.Exception e)
                                {
                                }
                            }
                            else if ("PlayShow".Equals(control2.Name))
                            {
                                try
                                {
                                    gamewl.bPlayShow = bool.Parse(control2.InnerText);
                                    Debug.Log(gamewl.bPlayShow);
                                }
                                catch (System.Exception e)
                                {
                                }
                            }
                            else if ("ExitShow".Equals(control2.Name))
                            {
                                try
                                {
                                    gamewl.bExitShow = bool.Parse(control2.InnerText);
                                    Debug.Log(gamewl.bExitShow);
                                }
                                catch (System.Exception e)
                                {
                                }
                            }
                        }
                        // Added even if some tags were missing, keeping their defaults.
                        gameWLManager.addGameWL(gamewl);
                    }
                }
            }
        }
    }
    #endregion
}

// The start: plays the Unity engine's part and no more. Usage: SERVER STATE [X,Y]
using System;
using UnityEngine;

AdsWL.Server = args[0];
GameR.gameState = Enum.Parse<GameState>(args[1]);
GameBtnManager manager = new GameBtnManager();
manager.gameImg = new Texture2D(60, 60);
manager.SendMessage("Start");
manager.SendMessage("OnGUI");
if (args.Length > 2)
{
    string[] point = args[2].Split(',');
    GUI.tap = new Vector2(float.Parse(point[0]), float.Parse(point[1]));
    manager.SendMessage("OnGUI");
}

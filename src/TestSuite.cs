/*
 * Starts DataCenter for testing. It first sets up map data, then, if no game data is present,
 * loads the GameData asset, clones it, gives the clone to DataCenter and unloads the loaded asset.
 */
using UnityEngine;

public class TestSuite : MonoBehaviour
    {

    // Use this for initialization
    void Start()
        {
        DataCenter.Instance.InitMapData(0);
        if (DataCenter.Instance.GameData == null)
            {
            GameData GameDataResource = Resources.Load("Data/GameData") as GameData;
            GameData gameData = Instantiate(GameDataResource);//that keep our data safe
            DataCenter.Instance.Init("0", gameData);
            Resources.UnloadAsset(GameDataResource);//發出過大記憶體的警告！使用Resources.UnloadAsset解除參照
            }
        }
    }

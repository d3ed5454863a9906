/*
 * Copies the shared game values into PlayerPrefs and back, using cheackKey as a marker that a save
 * exists. LoadGame reads the saved values when the marker is 1; otherwise it writes the current
 * values as the first save.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class SaveGameScr : MonoBehaviour
{
    public string action;
    int uI;
    int numElem;
    /// <summary>
    /// Marker key; changing its text makes LoadGame treat existing saves as absent and overwrite
    /// them with current values.
    /// </summary>
    string cheackKey = "EscapeSaveDataTest6";
    public void SaveGame()
    {
        PlayerPrefs.SetInt(cheackKey, 1);
        // List items are stored one key per index, such as persBougth_0 and persBougth_1.
        for (uI = 0; uI < GD.persBougth.Count; uI++)
        {
            PlayerPrefs.SetInt("persBougth_" + uI, GD.persBougth[uI]);
        }
        for (uI = 0; uI < GD.itemsInShop2Bougth.Count; uI++)
        {
            PlayerPrefs.SetInt("itemsInShop2Bougth_" + uI, GD.itemsInShop2Bougth[uI]);
        }
        PlayerPrefs.SetInt("money", GD.money);
        PlayerPrefs.SetInt("maxPoints", GD.maxPoints);
        PlayerPrefs.SetInt("curPers", GD.curPers);
        PlayerPrefs.SetInt("addOn", GD.addOn);
        PlayerPrefs.SetInt("showRate", GD.showRate);
        PlayerPrefs.SetInt("sndOn", GD.sndOn);
        PlayerPrefs.SetFloat("realManevrCoef", GD.realManevrCoef);
        PlayerPrefs.SetFloat("realSpeedCoef", GD.realSpeedCoef);
        // A thorns value of -1 is replaced by GameControll.basethorns before saving, and GD.thorns
        // itself is updated too.
        if (GD.thorns == -1)
        {
            GD.thorns = Camera.main.GetComponent<GameControll>().basethorns;
        }
        PlayerPrefs.SetInt("thorns", GD.thorns);
        PlayerPrefs.Save();
    }
    public void LoadGame()
    {
        if (PlayerPrefs.GetInt(cheackKey) == 1)
        {
            // The number of entries to read comes from the in-memory list length, not from the
            // save. Extra saved entries are ignored, and missing keys read as 0.
            numElem = GD.persBougth.Count;
            GD.persBougth = new List<int>();
            for (uI = 0; uI < numElem; uI++)
            {
                GD.persBougth.Add(PlayerPrefs.GetInt("persBougth_" + uI));
            }
            numElem = GD.itemsInShop2Bougth.Count;
            GD.itemsInShop2Bougth = new List<int>();
            for (uI = 0; uI < numElem; uI++)
            {
                GD.itemsInShop2Bougth.Add(PlayerPrefs.GetInt("itemsInShop2Bougth_" + uI));
            }
            GD.money = (PlayerPrefs.GetInt("money"));
            GD.maxPoints = PlayerPrefs.GetInt("maxPoints");
            GD.curPers = PlayerPrefs.GetInt("curPers");
            GD.addOn = PlayerPrefs.GetInt("addOn");
            GD.showRate = PlayerPrefs.GetInt("showRate");
            GD.sndOn = PlayerPrefs.GetInt("sndOn");
            GD.realManevrCoef = PlayerPrefs.GetFloat("realManevrCoef");
            GD.realSpeedCoef = PlayerPrefs.GetFloat("realSpeedCoef");
            GD.thorns = PlayerPrefs.GetInt("thorns");
        }
        else
        {
            SaveGame();
        }
    }
    bool _initialized;
    bool _available;
    bool _inAction;
}

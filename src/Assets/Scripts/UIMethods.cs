/*
 * Static helpers that flip GameObjects between active and inactive. The name-based version caches
 * each object it finds so it can still be toggled after being deactivated. The inventory version
 * also flips Player.inventoryOpen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIMethods : MonoBehaviour {
    
    Button inventoryBtn;
    GameObject inventory;
    static Dictionary<string, GameObject> toggled = new Dictionary<string, GameObject>();

	// Use this for initialization
	void Start () {
        
	}

    public static void EnableDisable(GameObject go)
    {
        go.SetActive(!go.activeSelf);
    }

    public static void EnableDisable(string name)
    {
        GameObject go = GameObject.Find(name);
        // Find misses inactive objects, so the cache is used instead, and a name never found while
        // active has no entry.
        if (go == null)
            go = toggled[name];
        toggled[name] = go;
        go.SetActive(!go.activeSelf);
    }

    public static void EnableDisableInv(GameObject go)
    {
        Player.inventoryOpen = !Player.inventoryOpen;
        go.SetActive(!go.activeSelf);
        if (Player.inventoryOpen)
        {
            // The inventory is refreshed only when it opens.
            Player.refreshInventory();
        }
            
    }
}

using UnityEngine;
using UnityEngine.UI;

public class UIMethods : MonoBehaviour {
    
    Button inventoryBtn;
    GameObject inventory;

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
        go.SetActive(!go.activeSelf);
    }

    public static void EnableDisableInv(GameObject go)
    {
        Player.inventoryOpen = !Player.inventoryOpen;
        go.SetActive(!go.activeSelf);
        if (Player.inventoryOpen)
        {
            Player.refreshInventory();
        }
            
    }
}

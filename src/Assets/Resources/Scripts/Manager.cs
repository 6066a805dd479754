/*
 * A scene-wide hub whose static fields other scripts read, such as myPlayerGO, camera, hud,
 * zombies and spawnQueue. Start finds the UI objects, wires the save, respawn-confirm and options
 * buttons, loads saved settings from PlayerPrefs, sets a random player name, calls ItemDef.init
 * and spawns the local player through respawn. respawn relies on fields set in Start, so Start
 * must run first. Manager also tracks which spawns each player holds, so it can free them when
 * that player disconnects.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Manager : MonoBehaviour {

    public static Crosshair crosshair;
    public static Camera camera;
    public static Player player;
    public static Transform body;
    public static FireButton fireButton;

    public static GameObject myPlayerGO;
    public static GameObject hud;
    public static GameObject dieHud;
    public static GameObject inventory;

    public static GameObject ragdoll;

    private static Transform thisTransform;

    public static Button closeButton;
    public static Button sendButton;
    public static Button respawnBtn;

    public static Text currentWeightText;
    public static Text itemWeightText;

    public static Slider sensitivity;
    public static Slider renderDist;

    public static GameObject chatInput;

    public static List<Transform> zombies = new List<Transform>();
    public static List<Transform> spawnQueue = new List<Transform>();
    public static List<UsedSpawns> usedSpawns = new List<UsedSpawns>();
	// Use this for initialization

    public static bool started = false;
	void Start () {
        PhotonNetwork.sendRate = 10;
        PhotonNetwork.sendRateOnSerialize = 5;

        // Stored so the static respawn can reach the Crosshair on this object.
        thisTransform = transform;

        hud = GameObject.Find("HUDStuff");
        dieHud = GameObject.Find("Dead");
        inventory = GameObject.Find("Inventory2");
        
        GameObject.Find("respawnBtn").GetComponent<Button>().onClick.
            AddListener(() => { respawn(); });

        currentWeightText = GameObject.Find("currentWeight").GetComponent<Text>();
        itemWeightText = GameObject.Find("itemWeight").GetComponent<Text>();

        closeButton = GameObject.Find("Close").GetComponent<Button>();
        sendButton = GameObject.Find("sendBtn").GetComponent<Button>();

        chatInput = GameObject.Find("ChatInput");

        GameObject.Find("SaveBtn").GetComponent<Button>().onClick.
                    AddListener(() => GameSave.saveGame(myPlayerGO.transform));

        respawnBtn = GameObject.Find("RespawnConfirm").GetComponent<Button>();

        // Deals 1000 damage to the local player in their own name, which starts the normal death
        // flow and its death screen.
        respawnBtn.onClick.AddListener(() =>
        {
            if (myPlayerGO != null)
            {
                myPlayerGO.GetComponent<Health>().takeDamage(1000, PhotonNetwork.playerName);
                GameObject.Find("Menu").SetActive(false);
            }
        });
        // These panels are hidden only after their buttons are found, because GameObject.Find does
        // not return inactive objects.
        GameObject.Find("RespawnPanel").SetActive(false);
        GameObject.Find("Menu").SetActive(false);
        sensitivity = GameObject.Find("SensitvitySlider").GetComponent<Slider>();
        renderDist = GameObject.Find("RenderSlider").GetComponent<Slider>();
        // Saved values replace the slider defaults only when the key exists.
        if (PlayerPrefs.HasKey("sensitivity"))
        {
            sensitivity.value = PlayerPrefs.GetFloat("sensitivity");
        }
        if (PlayerPrefs.HasKey("renderDist"))
        {
            renderDist.value = PlayerPrefs.GetFloat("renderDist");
        }

        // Saves both sliders and applies them to the live player when one exists.
        GameObject.Find("SaveOptionsBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            PlayerPrefs.SetFloat("sensitivity", sensitivity.value);
            PlayerPrefs.SetFloat("renderDist", renderDist.value);

            if (myPlayerGO != null)
            {
                myPlayerGO.transform.GetComponent<PlayerControls>().sensitivity = sensitivity.value;
                camera.farClipPlane = renderDist.value;
            }
        });

        GameObject.Find("Options").SetActive(false);

        // Range with int bounds gives a number from 1 to 9998.
        PhotonNetwork.playerName = "Test" + UnityEngine.Random.Range(1, 9999);

        ItemDef.init();

        respawn();
        
	}
    /// <summary>
    /// Frees every spawn recorded for the player who left; the record itself stays in usedSpawns.
    /// </summary>
    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        foreach (UsedSpawns used in usedSpawns)
        {
            if (used.playerName.Equals(otherPlayer.name))
            {
                foreach (string spawn in used.spawns)
                {
                    GameObject.Find(spawn).GetComponent<Spawn>().inUse = false;
                }
            }
        }
    }
    /// <summary>
    /// Saves the local player if one exists, then returns to scene 0 with a message.
    /// </summary>
    void OnDisconnectedFromPhoton()
    {
        if (myPlayerGO != null)
        {
            GameSave.saveGame(myPlayerGO.transform);
        }
        MainMenu.displayMessage("Lost connection to server");
        Application.LoadLevel(0);
    }

    /// <summary>
    /// Appends the spawn to every entry that matches the name. A new entry is made only when none
    /// matches.
    /// </summary>
    public static void addUsedSpawn(string name, string spawn)
    {
        bool found = false;
        foreach (UsedSpawns used in usedSpawns)
        {
            if (used.playerName.Equals(name))
            {
                found = true;
                used.spawns.Add(spawn);
            }
        }

        if (found)
            return;

        List<string> spawns = new List<string>();
        spawns.Add(spawn);
        usedSpawns.Add(new UsedSpawns(name, spawns));
    }
    /// <summary>
    /// List.Remove drops only the first matching spawn name in each entry for that player.
    /// </summary>
    public static void removeUsedSpawn(string name, string spawn)
    {
        foreach (UsedSpawns used in usedSpawns)
        {
            if (used.playerName.Equals(name))
            {
                used.spawns.Remove(spawn);
            }
        }
    }
    /// <summary>
    /// Restores the HUD, destroys the previous death's ragdoll, clears click listeners, creates a
    /// "PlayerV4" at a fixed point and refreshes the static references to its camera, Player, body
    /// and fire button.
    /// </summary>
    public static void respawn()
    {
        inventory.SetActive(true);
        if (ragdoll != null)
        {
            Destroy(ragdoll);
        }
        dieHud.SetActive(false);
        hud.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0);
        inventory.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        crosshair = thisTransform.GetComponent<Crosshair>();

        GameObject.Find("Interact").GetComponent<Button>().onClick.RemoveAllListeners();
        sendButton.onClick.RemoveAllListeners();

        // FindObjectsOfType returns only active objects, so this clears listeners on every active
        // Button, including ones wired earlier in Start.
        foreach (Button b in FindObjectsOfType(typeof(Button)))
        {
            b.onClick.RemoveAllListeners();
        }
      
        myPlayerGO = PhotonNetwork.Instantiate("PlayerV4", new Vector3(591.48f, 4.04f, 917.32f), new Quaternion(0, 0, 0, 0), 0);
        myPlayerGO.transform.GetChild(0).gameObject.SetActive(true);
        myPlayerGO.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetChild(0).gameObject.SetActive(true);
        camera = myPlayerGO.transform.FindChild("Camera").GetComponent<Camera>();
        // Player and PlayerControls are switched on only for this client's own instance.
        myPlayerGO.GetComponent<Player>().enabled = true;
        myPlayerGO.GetComponent<PlayerControls>().enabled = true;
        player = myPlayerGO.GetComponent<Player>();

        body = myPlayerGO.transform.FindChild("CharRig_001").FindChild("transform_handle").FindChild("body_lower").FindChild("body_local");

        fireButton = GameObject.Find("Fire").GetComponent<FireButton>();

        // Set after the first spawn and left true afterward.
        started = true;
        
    }

    /// <summary>
    /// Finds the player whose PhotonView owner has this name. Returns null when there is no match,
    /// and also when any exception occurs.
    /// </summary>
    public static Transform getPlayerTransformByName(string name)
    {
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        try
        {
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i].GetComponent<PhotonView>() != null && players[i].GetComponent<PhotonView>().owner != null && players[i].GetComponent<PhotonView>().owner.name.Equals(name))
                {
                    return players[i].transform;
                }
            }
            return null;
        }
        catch
        {
            return null;
        }
    }
    /// <summary>
    /// Keeps unused spawns strictly between min and max. Example: with min 20 and max 50, spawns at
    /// 20 or 50 are left out.
    /// </summary>
    public static GameObject[] getSpawnsInRange(Transform t, int min, int max)
    {
        List<GameObject> array = new List<GameObject>();
        GameObject[] spawns = GameObject.FindGameObjectsWithTag("Spawn");
        for (int i = 0; i < spawns.Length; i++)
        {
            float x = Vector3.Distance(t.position, spawns[i].transform.position);
            if (x < max && x > min && !spawns[i].GetComponent<Spawn>().inUse)
            {
                array.Add(spawns[i]);
            }
        }
        return array.ToArray();
    }
}

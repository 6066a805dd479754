/*
 * Tracks hit points for a player or a zombie and turns lethal damage into a networked death
 * through Photon RPCs. Damage arrives through takeDamage, and only the owning client applies it.
 * When health reaches zero or below, that client runs die. For a player, die hides the HUD,
 * releases item spawns, announces the death in chat, drops the inventory as network objects,
 * broadcasts spawnRagdoll and destroys the player object. For a zombie, die removes it from
 * Manager's list, queues its spawn point and broadcasts a ragdoll carrying the zombie's skin
 * index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class Health : MonoBehaviour {
    public int health = 100;
    public int maxHealth = 100;

    private PhotonView photonView;
    public ZombieAI zombieAI;

    /// <summary>
    /// Selects the branch in Start and takeDamage; die instead branches on the object's "Player"
    /// tag.
    /// </summary>
    public bool isZombie;

    public AudioClip damageSound;
    private AudioSource sound;

    /// <summary>
    /// Materials indexed by the skin index that spawnRagdoll receives. Start fills this for
    /// zombies, and die fills it for players from any zombie found in the scene.
    /// </summary>
    private Material[] zombieSkins;

    private string[] zombieDeathMessages;
    private string[] playerDeathMessages;

    /// <summary>
    /// Set after the first ragdoll, so later spawnRagdoll calls on this component do nothing.
    /// </summary>
    private bool dead = false;

	// Use this for initialization
	void Start () {
        photonView = GetComponent<PhotonView>();
        sound = GetComponent<AudioSource>();
        if (isZombie)
        {
            zombieSkins = GetComponent<NetworkZombie>().skins;
        }
        zombieDeathMessages = new string[] { "mauled", "eaten alive", "killed", "destroyed", "eaten" };
        playerDeathMessages = new string[] { "killed", "destroyed", "wrecked", "obliterated", "owned"};
	}
    /// <summary>
    /// Every client may receive this RPC, but only the owner's copy acts. A zombie with no target
    /// turns toward the shooter's transform, looked up by name, which may come back null. A player
    /// hears the damage sound instead. Example: the respawn confirm button passes 1000, so 100
    /// becomes -900 and die runs.
    /// </summary>
    [RPC]
    public void takeDamage(int damage, string shooter)
    {
        if (photonView.isMine)
        {
            if (isZombie)
            {
                if (zombieAI.target == null)
                {
                    zombieAI.target = Manager.getPlayerTransformByName(shooter);
                }
            }
            else
            {
                sound.PlayOneShot(damageSound);
            }
            health -= damage;
            if (health <= 0)
            {
                die(shooter);
            }
        }
    }
    [RPC]
    public void sendMessage(string message)
    {
        ChatManager.addMessage(message);
    }
    /// <summary>
    /// Runs on every client. On the owner, a player's ragdoll is stored in Manager.ragdoll and its
    /// camera and listener are enabled, so the player watches their own body until Manager.respawn
    /// destroys it. All other ragdolls are destroyed after 20 seconds.
    /// </summary>
    [RPC]
    public void spawnRagdoll(Vector3 position, Quaternion rotation, bool zombie, int skin)
    {
        if (dead)
            return;
        GameObject ragdoll = (GameObject)Instantiate(Resources.Load("rag_player"), position, rotation);
        ragdoll.transform.position = position;
        if (photonView.isMine)
        {
            if (!zombie)
            {
                Manager.ragdoll = ragdoll;
                ragdoll.transform.FindChild("body").FindChild("Camera").GetComponent<Camera>().enabled = true;
                ragdoll.transform.FindChild("body").FindChild("Camera").GetComponent<AudioListener>().enabled = true;
            }
            else
            {
                ragdoll.transform.FindChild("body").FindChild("body_000").GetComponent<SkinnedMeshRenderer>().material = zombieSkins[skin];
                // Pushes the zombie ragdoll's lower body backward so it falls away from its
                // facing.
                ragdoll.transform.FindChild("body").FindChild("CharRig_001").FindChild("transform_handle").FindChild("body_lower").GetComponent<Rigidbody>().AddForce(-ragdoll.transform.forward * 100.0f, ForceMode.Force);
                Destroy(ragdoll, 20);
            }
        }
        else
        {
            Destroy(ragdoll, 20);
        }
        dead = true;
    }
    /// <summary>
    /// Finds the spawn by object name, sets its inUse flag, and records or removes it under
    /// playerName in Manager.usedSpawns, so a disconnect can free it.
    /// </summary>
    [RPC]
    public void spawnInUse(string name, bool value, string playerName)
    {
        print("Not in use: " + name);
        GameObject.Find(name).GetComponent<Spawn>().inUse = value;
        if (value)
            Manager.addUsedSpawn(playerName, name);
        else
            Manager.removeUsedSpawn(playerName, name);
    }
    /// <summary>
    /// Called only from takeDamage on the owning client; pos and rot are read before the networked
    /// object is destroyed.
    /// </summary>
    private void die(string killer)
    {
        if (zombieSkins == null && GameObject.FindGameObjectWithTag("Zombie") != null)
        {
            zombieSkins = GameObject.FindGameObjectWithTag("Zombie").GetComponent<NetworkZombie>().skins;
        }
        if (transform.tag.Equals("Player"))
        {
            
            Manager.dieHud.SetActive(true);
            // Moves the HUD and inventory off screen to x 2000 rather than disabling them;
            // Manager.respawn moves them back to 0.
            Manager.hud.GetComponent<RectTransform>().anchoredPosition = new Vector2(2000f, 0);
            Manager.inventory.GetComponent<RectTransform>().anchoredPosition = new Vector2(2000f, 0);
            GameObject[] items = GameObject.FindGameObjectsWithTag("ItemSpawn");
            // Each item spawn whose lastPlayer is this player is released: a buffered itemSpawn
            // false goes out, its player count drops, and its spawned item is destroyed.
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].GetComponent<ItemSpawn>().lastPlayer == transform)
                {
                    GetComponent<PhotonView>().RPC("itemSpawn", PhotonTargets.AllBuffered, items[i].name, false);
                    items[i].GetComponent<ItemSpawn>().players--;
                    if (items[i].GetComponent<ItemSpawn>().item != null)
                    {
                        PhotonNetwork.Destroy(items[i].GetComponent<ItemSpawn>().item);
                    }
                }
            }

            GameObject.Find("killedBy").GetComponent<Text>().text = "Killed by " + killer;
            if (killer.Equals("Zombie"))
            {
                // The killer name "Zombie" picks a zombie phrase. Random.Range with int bounds
                // excludes the maximum, so any of the five indices can be chosen.
                photonView.RPC("sendMessage", PhotonTargets.All, new object[] { PhotonNetwork.playerName + " was "
                    + zombieDeathMessages[UnityEngine.Random.Range(0, zombieDeathMessages.Length)] + " by a Zombie" });
            }
            else
            {
                photonView.RPC("sendMessage", PhotonTargets.All, new object[] { PhotonNetwork.playerName + " was "
                    + playerDeathMessages[UnityEngine.Random.Range(0, playerDeathMessages.Length)] + " by " + killer});
            }
            Vector3 pos = Manager.myPlayerGO.transform.position;
            Quaternion rot = Manager.myPlayerGO.transform.rotation;
            // Each item name becomes a prefab name, such as "Med Kit" becoming "Med_Kit_obj". All
            // items appear at one point, one unit up and two units ahead.
            for (int i = 0; i < Player.inventory.Count; i++)
            {
                String name = Player.inventory[i].name;
                name = name.Replace(" ", "_") + "_obj";
                Vector3 dropLocation = transform.position + transform.up + transform.forward * 2;
                PhotonNetwork.Instantiate(name, dropLocation, Quaternion.identity, 0);
            }
            
            // Clears this player's buffered RPCs on the server. The ragdoll RPC that follows is
            // sent to All but not buffered.
            PhotonNetwork.RemoveRPCs(PhotonNetwork.player);
            photonView.RPC("spawnRagdoll", PhotonTargets.All, pos, rot, false, 0);
            PhotonNetwork.Destroy(Manager.myPlayerGO.GetComponent<PhotonView>());
            // Cleared only after the loop above has dropped every item.
            Player.inventory.Clear();
        }
        else
        {
            Vector3 pos = transform.position;
            Quaternion rot = transform.rotation;
            // Takes the zombie out of Manager.zombies and queues its spawn point. The skin index
            // goes with the ragdoll RPC so every client textures the body the same way.
            Manager.zombies.Remove(transform);
            int index = GetComponent<NetworkZombie>().skinIndex;
            zombieSkins = GetComponent<NetworkZombie>().skins;
            Manager.spawnQueue.Add(GetComponent<ZombieAI>().spawn);
            photonView.RPC("spawnRagdoll", PhotonTargets.All, pos, rot, true, index);
            PhotonNetwork.Destroy(transform.GetComponent<PhotonView>());
        }
    }
}

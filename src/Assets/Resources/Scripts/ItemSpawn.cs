/*
 * Item pairs a name with an amount. ItemSpawn is a trigger zone that counts players inside it. On
 * the client that owns the last player to enter, it periodically rolls to spawn a networked pickup
 * at its own position. It reports its state through buffered itemSpawn RPCs on that player's
 * PhotonView. Update runs two countdowns: timer, a long cooldown, and checks, a 5 second poll.
 */
using UnityEngine;

public class Item
{
    public string name;
    public int amount;
    public Item(string name, int amount)
    {
        this.name = name;
        this.amount = amount;
    }
}
public class ItemSpawn : MonoBehaviour {
	// Use this for initialization
    public bool spawnWeapons;
	void Start () {
	
	}
    /// <summary>
    /// Changed by the trigger callbacks below; Health.die also decrements it.
    /// </summary>
    public int players;
    public GameObject item;
    public bool isActive;
    /// <summary>
    /// The most recent player to enter. Only that player's owner runs the spawn roll. Leaving does
    /// not clear it; only the empty-zone branch does.
    /// </summary>
    public Transform lastPlayer;
    /// <summary>
    /// While zero or above, Update only counts this down. A failed roll sets it to 180.
    /// </summary>
    public float timer;
    private float checks;
	// Update is called once per frame
	void Update () {
        // Example: after a failed roll, timer takes 180 seconds to pass, then the next check comes
        // within 5 more seconds.
        if (timer < 0.0f)
        {
            if (checks < 0)
            {
                if (players > 0)
                {
                    if (!isActive)
                    {
                        if (lastPlayer != null && lastPlayer.GetComponent<PhotonView>().isMine)
                        {
                            // With int bounds this returns 1 or 2, so half of all rolls back off
                            // for 180 seconds.
                            int rand = Random.Range(1, 3);
                            if (rand == 1)
                            {
                                timer = 180f;
                                return;
                            }
                            else
                            {
                                // Gives 1 to 99, so values above 90 (91 to 99) give a weapon about
                                // 9% of the time, and spawnWeapons forces one every time.
                                int chance = Random.Range(1, 100);
                                if (chance > 90 || spawnWeapons)
                                {
                                    ItemDef weapon = ItemDef.getRandomWeapon();
                                    // The prefab name is built the same way Health.die names
                                    // dropped items: spaces become underscores, plus "_obj".
                                    item = PhotonNetwork.Instantiate(weapon.name.Replace(" ", "_") + "_obj", transform.position, Quaternion.identity, 0);
                                }
                                else
                                {
                                    ItemDef nonLethal = ItemDef.getRandomNonLethal();
                                    item = PhotonNetwork.Instantiate(nonLethal.name
                                        .Replace(" ", "_") + "_obj", transform.position, Quaternion.identity, 0);                           
                                }
                                lastPlayer.GetComponent<PhotonView>().RPC("itemSpawn", PhotonTargets.AllBuffered, transform.name, true);
                                isActive = true;
                            }
                        }
                    }
                    else if (item == null && lastPlayer.GetComponent<PhotonView>().isMine)
                    {
                        lastPlayer.GetComponent<PhotonView>().RPC("itemSpawn", PhotonTargets.AllBuffered, transform.name, false);
                    }
                }
                else
                {
                    // Nobody is inside: announce the spawn as free, destroy any item left, and
                    // forget lastPlayer.
                    if (isActive && lastPlayer != null)
                    {
                        lastPlayer.GetComponent<PhotonView>().RPC("itemSpawn", PhotonTargets.AllBuffered, transform.name, false);

                        if (item != null)
                        {
                            PhotonNetwork.Destroy(item);
                        }
                        lastPlayer = null;
                    }
                }
                // Resets the poll, so the checks above run about every 5 seconds.
                checks = 5f;
            }
            else
            {
                checks -= Time.deltaTime;
            }
        }
        else
        {
            timer -= Time.deltaTime;
        }
	}
    void OnTriggerEnter(Collider other)
    {
        // Only colliders tagged "Player" change the count.
        if (other.tag.Equals("Player"))
        {
            players++;
            lastPlayer = other.transform;
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            players--;
        }
    }
}

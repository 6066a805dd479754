/*
 * A spawn point that, after spawn is called with a creator, network-instantiates one zombie once
 * it is in use and off cooldown. It enables the zombie's navigation and AI, links the creator and
 * this spawn, and registers it in Manager.zombies.
 */
using UnityEngine;

public class Spawn : MonoBehaviour {

    public GameObject zombie;
    public bool inUse;
    float cooldown;
    public bool needsToSpawn = false;
    public Transform creator;

	// Update is called once per frame
	void Update () {
        if (cooldown > 0)
        {
            cooldown -= Time.deltaTime;
        }
        else if (inUse && needsToSpawn)
        {
            if (creator == null)
                return;

            zombie = PhotonNetwork.Instantiate("Zombie", transform.position, new Quaternion(0, 0, 0, 0), 0);
            zombie.GetComponent<NavMeshAgent>().enabled = true;
            zombie.GetComponent<ZombieAI>().enabled = true;

            zombie.GetComponent<ZombieAI>().creator = creator;
            zombie.GetComponent<ZombieAI>().spawn = transform;
            Manager.zombies.Add(zombie.transform);

            needsToSpawn = false;
            // Integer Random.Range excludes its upper bound, so the cooldown is 46 to 94 seconds.
            cooldown = 45 + UnityEngine.Random.Range(1, 50);
        }
	}

    public void spawn(Transform t)
    {
        this.creator = t;
        needsToSpawn = true;
    }
}

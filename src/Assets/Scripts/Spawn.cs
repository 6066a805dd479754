using UnityEngine;

public class Spawn : MonoBehaviour {

    public GameObject zombie;
    public bool inUse;
    float cooldown;
    public bool needsToSpawn = false;
    public Transform t2;

	// Update is called once per frame
	void Update () {
        if (cooldown > 0)
        {
            cooldown -= Time.deltaTime;
        }
        else if (inUse && needsToSpawn)
        {
            if (t2 == null)
                return;

            zombie = (GameObject)PhotonNetwork.Instantiate("Zombie", transform.position, new Quaternion(0, 0, 0, 0), 0);
            zombie.GetComponent<NavMeshAgent>().enabled = true;
            zombie.GetComponent<ZombieAI>().enabled = true;

            zombie.GetComponent<ZombieAI>().creator = t2;
            zombie.GetComponent<ZombieAI>().spawn = transform;
            Manager.zombies.Add(zombie.transform);

            needsToSpawn = false;
            cooldown = 45 + UnityEngine.Random.Range(1, 50);
        }
	}

    public void spawn(Transform t)
    {
        this.t2 = t;
        needsToSpawn = true;
    }
}

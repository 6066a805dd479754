/*
 * Chases and hits a target with a NavMeshAgent. With no target it adopts creator once creator is
 * within sight metres. It walks toward the target while farther away than reach; otherwise it
 * stops, faces the target and, every interval seconds, sends a takeDamage RPC with damage and
 * "Zombie" to the owner of the target's PhotonView.
 */
using UnityEngine;

public class ZombieAI : MonoBehaviour {

	public Transform target;
	public Transform creator;
	public Transform spawn;

	public int damage = 10;
	public float reach = 2f;
	public float sight = 40f;
	public float interval = 1.5f;

	private NavMeshAgent agent;
	private Animator anim;
	private Footsteps footsteps;
	private float cooldown;

	// Use this for initialization
	void Start () {
		agent = GetComponent<NavMeshAgent>();
		anim = GetComponent<Animator>();
		footsteps = GetComponent<Footsteps>();
	}

	// Update is called once per frame
	void Update () {
		if (cooldown > 0) {
			cooldown -= Time.deltaTime;
		}
		if (target == null && creator != null && Vector3.Distance(transform.position, creator.position) <= sight) {
			target = creator;
		}
		if (target == null) {
			agent.Stop();
			anim.SetBool("walking", false);
		}
		else if (Vector3.Distance(transform.position, target.position) > reach) {
			agent.Resume();
			agent.SetDestination(target.position);
			anim.SetBool("walking", true);
			// This is refreshed every chasing frame, so steps stop about 0.3 s after the chase
			// ends.
			footsteps.walk = 0.3f;
		}
		else {
			agent.Stop();
			anim.SetBool("walking", false);
			transform.LookAt(new Vector3(target.position.x, transform.position.y, target.position.z));
			if (cooldown <= 0) {
				cooldown = interval;
				PhotonView targetView = target.GetComponent<PhotonView>();
				targetView.RPC("takeDamage", targetView.owner, damage, "Zombie");
			}
		}
	}
}

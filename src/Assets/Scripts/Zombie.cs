/*
 * Each frame, applies a small downward move while the zombie is airborne. kill rotates the body,
 * sets the dead animation, and disables the controller, box collider and this script so that
 * Update stops running.
 */
using UnityEngine;

public class Zombie : MonoBehaviour {

    CharacterController cc;
    Animator anim;
    public bool alive = true;

	// Use this for initialization
	void Start () {
        cc = GetComponent<CharacterController>();
        anim = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
        Vector3 curVelocity = Vector3.zero;

        if (!cc.isGrounded)
        {
            curVelocity.y -= 10 * Time.deltaTime;
        }

        cc.Move(curVelocity);
	}

    public void kill()
    {
        transform.eulerAngles = new Vector3(360, 180, 0);
        anim.SetBool("dead", true);
        cc.enabled = false;
        GetComponent<BoxCollider>().enabled = false;
        enabled = false;
    }
}

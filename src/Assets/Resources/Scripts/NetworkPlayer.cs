/*
 * Syncs a player avatar over Photon. The owner writes position, rotation, upper-body rotation,
 * footstep values, the walking flag and the firing flag. Remote copies store these and, in
 * FixedUpdate, ease toward them. The first packet a remote copy receives snaps to it directly.
 */
using UnityEngine;

public class NetworkPlayer : Photon.MonoBehaviour {

    private bool realWalking;
    private Vector3 realPosition = Vector3.zero;
    private Quaternion realRotation = Quaternion.identity;


    private Transform body;
    private Quaternion bodyRotation = Quaternion.identity;

    private Animator legAnim;

    private GunControl gunControl;
    private bool realIsFiring;

    private Footsteps footsteps;

    private float realWalk;
    private int realTexture;

    /// <summary>
    /// Makes the first received packet snap into place instead of easing.
    /// </summary>
    private bool gotFirstUpdate = false;
    void Start()
    {
        body = this.transform.FindChild("CharRig_001").FindChild("transform_handle").FindChild("body_lower").FindChild("body_local");
        bodyRotation = body.rotation;

        footsteps = GetComponent<Footsteps>();
        legAnim = GetComponent<Animator>();
        gunControl = GetComponent<GunControl>();

    }

    void FixedUpdate()
    {
        if (!photonView.isMine)
        {
            // Each physics step closes 10% of the remaining gap. Example: a 1 m gap becomes 0.9 m
            // after one step and about 0.35 m after ten.
            transform.position = Vector3.Lerp(transform.position, realPosition, 0.1f);
            transform.rotation = Quaternion.Lerp(transform.rotation, realRotation, 0.1f);



            body.rotation = Quaternion.Lerp(body.rotation, bodyRotation, 0.1f);

            footsteps.walk = realWalk;
            footsteps.texture = realTexture;

            legAnim.SetBool("walking", realWalking);
            gunControl.isFiring = realIsFiring;




        }
        else if (body == null)
        {
            body = this.transform.FindChild("CharRig_001").FindChild("transform_handle").FindChild("body_lower").FindChild("body_local");
        }
    }
  
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Write and read order and types must match value for value, or the casts below fail or
        // land in the wrong fields.
        if (stream.isWriting)
        {
            //We own this player: send the others our data
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            stream.SendNext(body.rotation);

            stream.SendNext(footsteps.walk);
            stream.SendNext(footsteps.texture);

            stream.SendNext(legAnim.GetBool("walking"));
            stream.SendNext(gunControl.isFiring);
            
        }
        else
        {
            //Network player, receive data
            realPosition = (Vector3)stream.ReceiveNext();
            realRotation = (Quaternion)stream.ReceiveNext();
            bodyRotation = (Quaternion)stream.ReceiveNext();

            realWalk = (float)stream.ReceiveNext();
            realTexture = (int)stream.ReceiveNext();

            realWalking = (bool)stream.ReceiveNext();
            realIsFiring = (bool)stream.ReceiveNext();

            if (!gotFirstUpdate)
            {
                transform.position = realPosition;
                transform.rotation = realRotation;

                // Skips the body snap if the body has not been looked up yet.
                if (body != null)
                {
                    body.rotation = bodyRotation;
                }

                gotFirstUpdate = true;
            }


        }
    }
}

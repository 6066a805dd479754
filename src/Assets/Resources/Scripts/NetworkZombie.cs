/*
 * Syncs a zombie over Photon the same way the player sync works, without body rotation or firing.
 * The owner writes position, rotation, footstep values and the walking flag; remote copies ease
 * toward them and snap on the first packet. The owner also picks a random skin and sends it with
 * setSkin. Health later reads skinIndex and skins to texture the zombie's ragdoll.
 */
using UnityEngine;

public class NetworkZombie : Photon.MonoBehaviour {

    private bool realWalking;
    private Vector3 realPosition = Vector3.zero;
    private Quaternion realRotation = Quaternion.identity;


    private Transform body;

    private Animator legAnim;

    private Footsteps footsteps;

    private float realWalk;
    private int realTexture;

    private bool gotFirstUpdate = false;
    private PhotonView photonView;

    /// <summary>
    /// Set only on the owner; Health.die reads it to pass to spawnRagdoll.
    /// </summary>
    public int skinIndex;
    public Material[] skins;
    void Start()
    {
        body = this.transform.FindChild("CharRig_001").FindChild("transform_handle").FindChild("body_lower").FindChild("body_local");

        footsteps = GetComponent<Footsteps>();
        legAnim = GetComponent<Animator>();
        photonView = GetComponent<PhotonView>();
        if (photonView.isMine)
        {
            // Int bounds exclude the maximum, so the index runs from 0 to skins.Length - 1.
            skinIndex = UnityEngine.Random.Range(0, skins.Length);
            // Sent to All, including this client, so the owner applies its own skin through the
            // same RPC.
            GetComponent<PhotonView>().RPC("setSkin", PhotonTargets.All, skinIndex);
        }
    }
    [RPC]
    public void setSkin(int index)
    {
        transform.FindChild("body_000").GetComponent<SkinnedMeshRenderer>().material = skins[index];
    }
    void FixedUpdate()
    {
        // Each step moves 10% of the way toward the last received values.
        if (!photonView.isMine)
        {
            transform.position = Vector3.Lerp(transform.position, realPosition, 0.1f);
            transform.rotation = Quaternion.Lerp(transform.rotation, realRotation, 0.1f);


            footsteps.walk = realWalk;
            footsteps.texture = realTexture;

            legAnim.SetBool("walking", realWalking);




        }
        else if (body == null)
        {
            body = this.transform.FindChild("CharRig_001").FindChild("transform_handle").FindChild("body_lower").FindChild("body_local");
        }
    }

    /// <summary>
    /// These writes and reads must stay in the same order with the same types.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            //We own this player: send the others our data
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);


            stream.SendNext(footsteps.walk);
            stream.SendNext(footsteps.texture);

            stream.SendNext(legAnim.GetBool("walking"));

        }
        else
        {
            //Network player, receive data
            realPosition = (Vector3)stream.ReceiveNext();
            realRotation = (Quaternion)stream.ReceiveNext();

            realWalk = (float)stream.ReceiveNext();
            realTexture = (int)stream.ReceiveNext();

            realWalking = (bool)stream.ReceiveNext();

            if (!gotFirstUpdate)
            {
                transform.position = realPosition;
                transform.rotation = realRotation;


                gotFirstUpdate = true;
            }


        }
    }
}

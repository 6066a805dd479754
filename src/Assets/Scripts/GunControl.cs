/*
 * Handles one player's weapons for both the local owner and remote Photon copies. The owner's Fire
 * and Ammo buttons call fire and reload. On the owner, fire raycasts from the main camera, sends
 * damage by RPC and spends ammo; remote copies replay only the animation, sound and muzzle flash
 * while isFiring is set. switchWeapon, called as an RPC, swaps the active child under the Weapons
 * bone and the gun whose stats the other methods read. A cooldown counted down in Update limits
 * how often either path fires.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GunControl : MonoBehaviour {

	public string currentGun = "Ak-47";
	
	public Texture[] muzzleFlashes;
	Animation anim;
	Animator animator;
	AudioSource sound;
	PhotonView photonView;
	
	/// <summary>
	/// This is the number of seconds until the next shot is allowed. It is set from gun.cooldown
	/// after each attempt, empty clicks included.
	/// </summary>
	float cooldown;
	
	Transform gunTransform;
	Gun gun;

	public bool isFiring;
	/// <summary>
	/// This stays true while the reload coroutine runs, and it blocks both firing and a second
	/// reload.
	/// </summary>
	bool reloading;

	public AudioClip reloadSound;
	public AudioClip emptySound;
	public AudioClip meleeSound;

	Text magAmmo;
	Text totalAmmo;

	// Use this for initialization
	void Start () {
		photonView = GetComponent<PhotonView>();
		if(photonView.isMine){
			GameObject.Find("Fire").GetComponent<Button>().onClick.AddListener(() => {fire ();});
			GameObject.Find("Ammo").GetComponent<Button>().onClick.AddListener(() => {reload ();});
		}
		gunTransform = transform.FindChild("CharRig_001").FindChild("transform_handle").FindChild("body_lower").FindChild("body_local").FindChild("Arms").FindChild("r_arm").FindChild("Weapons").FindChild(currentGun);
		gun = gunTransform.GetComponent<Gun>();
		anim = transform.FindChild("CharRig_001").FindChild("transform_handle").FindChild("body_lower").FindChild("body_local").GetComponent<Animation>();
		animator = transform.FindChild("CharRig_001").FindChild("transform_handle").FindChild("body_lower").FindChild("body_local").GetComponent<Animator>();
		sound = transform.FindChild("CharRig_001").FindChild("transform_handle").FindChild("body_lower").FindChild("body_local").GetComponent<AudioSource>();
		magAmmo = GameObject.Find("magAmmo").GetComponent<Text>();
		totalAmmo = GameObject.Find("totalAmmo").GetComponent<Text>();
		magAmmo.text = string.Empty + gun.magAmmo;
		totalAmmo.text = "/" + gun.totalAmmo;
	}

	void Update () {
		if(cooldown > 0){
			cooldown -= Time.deltaTime;
		}
		if(photonView.isMine){
			// The owner's isFiring is true only while the on-screen fire button is held and the
			// magazine is not empty.
			isFiring = Manager.fireButton.isFiring  && gun.magAmmo > 0;
		}
		if(!photonView.isMine){
			// Remote copies call fire every frame that isFiring is true, and the cooldown limits
			// this to the gun's rate.
			if(isFiring){
				fire();
			}
		}
	}

	[RPC]
	public void switchWeapon(string weapon){
		// The old weapon is hidden before the new one is shown.
		gunTransform.gameObject.SetActive(false);
		gunTransform = transform.FindChild("CharRig_001").FindChild("transform_handle").FindChild("body_lower").FindChild("body_local").FindChild("Arms").FindChild("r_arm").FindChild("Weapons").FindChild(weapon);
		gunTransform.gameObject.SetActive(true);
		gun = gunTransform.GetComponent<Gun>();
		animator.SetInteger("weaponType", gun.type);
		currentGun = weapon;
		// Only the owner's labels change, and melee weapons show dashes in place of ammo counts.
		if(photonView.isMine){
			if(gun.melee){
				magAmmo.text = "-";
				totalAmmo.text = "/-";
			}else{
				magAmmo.text = string.Empty + gun.magAmmo;
				totalAmmo.text = "/" + gun.totalAmmo;
			}
		}
	}

	public void reload(){
		if(reloading)
			return;
		if(gun.melee)
			return;
		if(gun.magAmmo == gun.magSize)
			return;
		if(gun.totalAmmo < 1)
			return;
		StartCoroutine(reloadWeapon());
	}
	
	public void fire(){
		if(gunTransform == null)
			return;
		if(gunTransform.name.Equals("None"))
			return;
		if(photonView.isMine){
			if(reloading)
				return;
			if(cooldown <= 0){
				// An empty ranged gun only plays the click but still starts the cooldown, so
				// holding fire clicks at the gun's rate.
				if(gun.magAmmo < 1 && !gun.melee){
					sound.PlayOneShot(emptySound);
					cooldown = gun.cooldown;
					return;
				}
				Vector3 camDir = Manager.camera.transform.forward;
				Ray camRay = new Ray(Manager.camera.transform.position, camDir);
				Vector3 hitPos;
				Transform hit = FindClosestHitObject(camRay, out hitPos, gun.range);
				if(hit != null){
					if(hit.tag.Equals("Player") || hit.tag.Equals("Zombie")){
						// The damage RPC runs on the owner of the hit object and carries the
						// shooter's network name.
						hit.GetComponent<PhotonView>().RPC("takeDamage", hit.GetComponent<PhotonView>().owner, gun.damage, PhotonNetwork.player.name);
						if(gun.melee){
							sound.PlayOneShot(meleeSound);
						}
					}
				}
				anim.Stop();
				if(!gun.melee){
					anim.Play("2HandFire");
					sound.Stop();
					sound.PlayOneShot(gun.soundEffect);
					StartCoroutine(muzzleFlash());
					gun.magAmmo--;
					magAmmo.text = string.Empty + gun.magAmmo;
				}else{
					if(gun.type == 2){
						anim.Play("1HandMelee");
					}else{
						anim.Play(currentGun);
					}
				}
				cooldown = gun.cooldown;
			}
		}else{
			// This path only plays effects: it changes no ammo and sends no damage.
			if(cooldown <= 0){
				anim.Stop();
				if(!gun.melee){
					anim.Play("2HandFire");
					sound.Stop();
					sound.Play();
					StartCoroutine(muzzleFlash());
				}else{
					if(gun.type == 2){
						anim.Play("1HandMelee");
					}else{
						anim.Play(currentGun);
					}
				}
				cooldown = gun.cooldown;
			}
		}
	}

	public void updateLabels(){
		magAmmo.text = string.Empty + gun.magAmmo;
		totalAmmo.text = "/" + gun.totalAmmo;
	}

	IEnumerator muzzleFlash(){
		gunTransform.FindChild("MuzzleFlash").FindChild("Cube").GetComponent<MeshRenderer>().material.mainTexture = muzzleFlashes[Random.Range(0, muzzleFlashes.Length)];
		gunTransform.FindChild("MuzzleFlash").FindChild("Cube").GetComponent<MeshRenderer>().enabled = true;
		gunTransform.FindChild("MuzzleFlash").FindChild("Light").GetComponent<Light>().enabled = true;
		yield return new WaitForSeconds(0.08f);
		gunTransform.FindChild("MuzzleFlash").FindChild("Cube").GetComponent<MeshRenderer>().enabled = false;
		gunTransform.FindChild("MuzzleFlash").FindChild("Light").GetComponent<Light>().enabled = false;
	}

	IEnumerator reloadWeapon(){
		reloading = true;
		animator.SetBool("reloading", true);
		sound.PlayOneShot(reloadSound);
		yield return new WaitForSeconds(2.3f);
		// Refills up to magSize from the spare pool. With magSize 30, 10 loaded and 50 spare, the
		// result is 30 loaded and 30 spare; with only 15 spare it is 25 and 0.
		int diff = gun.magSize - gun.magAmmo;
		if(gun.totalAmmo - diff >= 0){
			gun.totalAmmo -= diff;
			gun.magAmmo += diff;
		}else{
			gun.magAmmo += gun.totalAmmo;
			gun.totalAmmo = 0;
		}
		magAmmo.text = string.Empty + gun.magAmmo;
		totalAmmo.text = "/" + gun.totalAmmo;
		reloading = false;
		animator.SetBool("reloading", false);
	}
	
	/// <summary>
	/// Returns the nearest hit within dist units along the ray, skipping this object's own
	/// transform, or null if nothing qualifies. hitPoint stays Vector3.zero when nothing qualifies.
	/// </summary>
	Transform FindClosestHitObject(Ray ray, out Vector3 hitPoint, int dist)
    {
        RaycastHit[] hits = Physics.RaycastAll(ray);
 
        Transform closestHit = null;
        float distance = 0;
        hitPoint = Vector3.zero;

        foreach (RaycastHit hit in hits)
        {
            // RaycastAll returns hits in no set order, so the loop keeps the smallest distance
            // seen.
            if (hit.transform != this.transform && (closestHit == null || hit.distance < distance))
            {
                if(hit.distance <= dist){
	                closestHit = hit.transform;
	                distance = hit.distance;
	                hitPoint = hit.point;
                }
            }
        }
 
        return closestHit;
    }
}

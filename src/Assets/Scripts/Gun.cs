/*
 * Holds one weapon's stats and firing sound, which GunControl and GameSave read.
 */
using UnityEngine;

public class Gun : MonoBehaviour {

	public int damage;
	public int magAmmo;
	public int totalAmmo;
	public int magSize;
	public float cooldown;
	public int range;
	public bool melee;
	public int type;

	public AudioClip soundEffect;

}

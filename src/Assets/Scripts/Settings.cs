/*
 * Global constants; ZOMBIES_PER_PLAYER caps live zombies before Player spawns more.
 */
using UnityEngine;

public class Settings : MonoBehaviour {

	public static double VERSION = 0.01;
	public static int ZOMBIES_PER_PLAYER = 6;
	
}

/*
 * Saves and restores one player through PlayerPrefs: pose, health, food, water, energy, per-gun
 * ammo, current weapon, inventory and the day-night time. The presence of the x key marks a save;
 * without it, loadGame hands out three starter items instead. Lists are stored as colon-terminated
 * records of comma-separated fields, so each split ends with an empty piece that the loops skip.
 */
using UnityEngine;

public class GameSave : MonoBehaviour {

	public static void loadGame(Transform player){
		if(PlayerPrefs.HasKey("x")){
			player.position = new Vector3(PlayerPrefs.GetFloat("x"), PlayerPrefs.GetFloat("y"), PlayerPrefs.GetFloat("z"));
			player.eulerAngles = new Vector3(PlayerPrefs.GetFloat("rx"), PlayerPrefs.GetFloat("ry"), PlayerPrefs.GetFloat("rz"));
			player.GetComponent<Health>().health = PlayerPrefs.GetInt("health");
			player.GetComponent<Player>().food = PlayerPrefs.GetFloat("food");
			player.GetComponent<Player>().water = PlayerPrefs.GetFloat("water");
			player.GetComponent<Player>().energy = PlayerPrefs.GetFloat("energy");
			string guns = PlayerPrefs.GetString("guns");
			string[] gunsarr = guns.Split(":".ToCharArray());
			foreach(string str in gunsarr){
				if(str.Equals(string.Empty)){
					continue;
				}
				// Each record reads name,magAmmo,totalAmmo and is matched by name against the
				// children of the Weapons bone. A name with no matching child is skipped.
				string[] strarr = str.Split(",".ToCharArray());
				if(player.FindChild("CharRig_001").FindChild("transform_handle").FindChild("body_lower").FindChild("body_local").FindChild("Arms").FindChild("r_arm").FindChild("Weapons").FindChild(strarr[0]) != null){
					Gun gun = player.FindChild("CharRig_001").FindChild("transform_handle").FindChild("body_lower").FindChild("body_local").FindChild("Arms").FindChild("r_arm").FindChild("Weapons").FindChild(strarr[0]).GetComponent<Gun>();
					// Melee weapons keep their current values, and saved ammo is applied only to
					// ranged guns.
					if(!gun.melee){
						gun.magAmmo = int.Parse(strarr[1]);
						gun.totalAmmo = int.Parse(strarr[2]);
					}
				}
			}
			// The labels are refreshed once, after all ammo is restored, so the shown counts match
			// the loaded gun.
			player.GetComponent<GunControl>().updateLabels();
			if(PlayerPrefs.HasKey("currentGun")){
				player.GetComponent<GunControl>().currentGun = PlayerPrefs.GetString("currentGun");
				// AllBuffered sends the switch to every client and keeps it for players who join
				// later. With no saved gun, the player switches to the None child.
				player.GetComponent<PhotonView>().RPC("switchWeapon", PhotonTargets.AllBuffered, player.GetComponent<GunControl>().currentGun);
			}else{
				player.GetComponent<PhotonView>().RPC("switchWeapon", PhotonTargets.AllBuffered, "None");
			}
			string items = PlayerPrefs.GetString("inventory");
			string[] itemsarr = items.Split(":".ToCharArray());
			foreach(string str in itemsarr){
				if(str.Equals(string.Empty)){
					continue;
				}
				string[] elements = str.Split(",".ToCharArray());
				// Each inventory record reads name,amount and is rebuilt into an Item through
				// Player.addItem.
				player.GetComponent<Player>().addItem(new Item(elements[0], int.Parse(elements[1])));
			}
		}else{
			player.GetComponent<Player>().addItem(new Item("Flashlight", 1));
			player.GetComponent<Player>().addItem(new Item("Juice Box", 1));
			player.GetComponent<Player>().addItem(new Item("Chocolate Bar", 1));
		}
		if(PlayerPrefs.HasKey("sensitivity")){
			// Sensitivity is restored whether or not a full save exists.
			player.GetComponent<PlayerControls>().sensitivity = PlayerPrefs.GetFloat("sensitivity");
		}
	}

	public static void saveGame(Transform player){
		// With no player, the method writes nothing at all.
		if(player == null){
			return;
		}
		PlayerPrefs.SetFloat("x", player.position.x);
		PlayerPrefs.SetFloat("y", player.position.y);
		PlayerPrefs.SetFloat("z", player.position.z);
		PlayerPrefs.SetFloat("rx", player.eulerAngles.x);
		PlayerPrefs.SetFloat("ry", player.eulerAngles.y);
		PlayerPrefs.SetFloat("rz", player.eulerAngles.z);
		PlayerPrefs.SetInt("health", player.GetComponent<Health>().health);
		PlayerPrefs.SetFloat("food", player.GetComponent<Player>().food);
		PlayerPrefs.SetFloat("water", player.GetComponent<Player>().water);
		PlayerPrefs.SetFloat("energy", player.GetComponent<Player>().energy);
		string res = string.Empty;
		Transform guns = player.FindChild("CharRig_001").FindChild("transform_handle").FindChild("body_lower").FindChild("body_local").FindChild("Arms").FindChild("r_arm").FindChild("Weapons");
		for(int i = 0; i < guns.childCount; i++){
			Gun gun = guns.GetChild(i).GetComponent<Gun>();
			// For example, a gun named M16 with 20 in the magazine and 60 spare is written as
			// M16,20,60:.
			res += gun.name + "," + gun.magAmmo + "," + gun.totalAmmo + ":";
		}
		PlayerPrefs.SetString("guns", res);
		PlayerPrefs.SetString("currentGun", player.GetComponent<GunControl>().currentGun);
		string items = string.Empty;
		foreach(Item item in Player.inventory){
			items += item.name + "," + item.amount + ":";
		}
		PlayerPrefs.SetString("inventory", items);
		// This lets DayNightController.Start resume the cycle from this point.
		PlayerPrefs.SetFloat("time", FindObjectOfType<DayNightController>().currentTimeOfDay);
	}

}

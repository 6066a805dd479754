/*
 * Runs the local player: Start looks up UI objects by name and wires the buttons, and Update runs
 * the run-energy, water and food meters, starvation damage and timed zombie spawning over Photon
 * RPCs. The static inventory list is shared with refreshInventory, which rebuilds the slot UI from
 * it. addItem and removeItem keep currentWeight in step. While the inventory is open they either
 * patch one slot label or rebuild the list. The selected slot is matched back to an item by
 * parsing its "Name (n)" label, which is how useItem and dropSlot find what to act on.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
	/// <summary>
	/// Static, so the inventory and selection state are shared with the static refreshInventory.
	/// Start resets them so a new Player begins empty.
	/// </summary>
	public static List<Item> inventory = new List<Item>();
	public static string selectedItem = string.Empty;
	public static Transform selectedSlot;
	public static bool inventoryOpen = false;

	public static bool firstPerson = false;
	public static int maxWeight = 20;
	/// <summary>
	/// Sum of ItemDef weight times amount over held items; addItem and removeItem keep it current
	/// and compare it against maxWeight.
	/// </summary>
	public static int currentWeight = 0;
	/// <summary>
	/// Stays true for the rest of the process once the first Start has loaded the save, so later
	/// Start calls take the starter-items branch instead.
	/// </summary>
	public static bool started = false;

	private PlayerControls controls;
	private Animator animator;
	private Health healthObj;

	private GameObject inventoryGO;

	private RectTransform runBar;
	private RectTransform healthBar;
	private RectTransform waterBar;
	private RectTransform foodBar;

	private Text healthText;
	private Text waterText;
	private Text foodText;

	/// <summary>
	/// Mirrors the run bar width: 72 units of width equal 100 energy, recomputed each Update.
	/// </summary>
	public float energy = 100f;
	public float water = 100f;
	public float food = 100f;

	private int curSlot;

	private Transform thirdPersonCamera;
	private Transform firstPersonCamera;

	private PhotonView photonView;

	private Text descText;

	private Button runButton;

	public AudioSource sound;
	public AudioClip eatSound;
	public AudioClip drinkSound;

	/// <summary>
	/// Counts down; when negative, Update refreshes the water and food bars and runs spawn logic,
	/// then resets it to 4 seconds.
	/// </summary>
	private float spawnTimer = 0f;
	/// <summary>
	/// Starts at 0 so the first starvation hit lands immediately, then limits hits to one every 60
	/// seconds.
	/// </summary>
	private float damageDelay = 0f;

	// Use this for initialization
	void Start ()
	{
		currentWeight=0;
		inventory = new List<Item>();
		firstPerson = false;
		inventoryOpen = false;
		// Every lookup below is by object name, so each named UI object must exist in the scene
		// when Start runs, or the matching call fails.
		controls = GetComponent<PlayerControls> ();
		animator = GetComponent<Animator> ();
		healthObj = GetComponent<Health> ();
		descText = GameObject.Find ("Desc").GetComponent<Text> ();

		thirdPersonCamera = transform.FindChild ("Camera");
		firstPersonCamera = GameObject.Find ("FPCamera").transform;
		firstPersonCamera.gameObject.SetActive(false);
		photonView = GetComponent<PhotonView>();

        GameObject.Find("Drop").GetComponent<Button>().onClick.AddListener(() => { dropSlot(); });
        GameObject.Find("Use").GetComponent<Button>().onClick.AddListener(() => { useItem(); });
        GameObject.Find("Interact").GetComponent<Button>().onClick.AddListener(() => { interact(); });
        runButton = GameObject.Find("Run").GetComponent<Button>();
        GameObject.Find("Run").GetComponent<Button>().onClick.AddListener(() => { run(); });

		// Chat messages go to every client, including this one, through the sendMessage RPC,
		// prefixed with the Photon player name. The input is then cleared and its panel hidden.
		Manager.sendButton.onClick.AddListener(() => {
			photonView.RPC("sendMessage", PhotonTargets.All, "<"+PhotonNetwork.playerName+"> "+Manager.chatInput.GetComponent<InputField>().text);
			Manager.chatInput.GetComponent<InputField>().text = string.Empty;
			Manager.chatInput.transform.parent.gameObject.SetActive(false);
		});
		if(Manager.chatInput.transform.parent != null) {
			Manager.chatInput.transform.parent.gameObject.SetActive(false);
		}

		inventoryGO = GameObject.Find("Inventory2");
		Button invButton = GameObject.Find("InventoryBtn").GetComponent<Button>();
        invButton.onClick.AddListener(() => { UIMethods.EnableDisableInv(inventoryGO);});
		Manager.closeButton.onClick.AddListener (() => {UIMethods.EnableDisableInv(inventoryGO);});

		runBar = GameObject.Find ("RunBar").GetComponent<RectTransform>();
		healthBar = GameObject.Find ("Health").GetComponent<RectTransform>();
		waterBar = GameObject.Find ("Water").GetComponent<RectTransform>();
		foodBar = GameObject.Find ("Food").GetComponent<RectTransform>();

		healthText = GameObject.Find ("Health").transform.parent.FindChild ("Text").GetComponent<Text>();
		waterText = GameObject.Find ("Water").transform.parent.FindChild ("Text").GetComponent<Text>();
		foodText = GameObject.Find ("Food").transform.parent.FindChild ("Text").GetComponent<Text>();

		// On the first Start the saved state is loaded and the run bar is sized from energy, e.g.
		// 50 energy gives a width of 36. Any later Start gives three starter items and writes a
		// save.
		if (!started) {
			GameSave.loadGame(transform);
			runBar.sizeDelta = new Vector2 (energy/100*72f, runBar.sizeDelta.y);
			started=true;
		} else {
			addItem (new Item("Flashlight",1));
			addItem (new Item("Juice Box",1));
			addItem (new Item("Chocolate Bar",1));
			GameSave.saveGame(transform);
		}

		refreshInventory ();
		// switchView flips firstPerson, which Start just reset to false, so the player always
		// begins in first-person view.
		UIMethods.EnableDisable(inventoryGO);
		switchView ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Energy is read back from the bar width, e.g. width 54 gives 75. Walking at speed 4
		// regrows the bar 0.5 units per second (about 0.7 energy). Running at 6 shrinks it 1 unit
		// per second (about 1.4 energy).
		energy = (runBar.sizeDelta.x/72f)*100;
		if(energy<100 && controls.moveSpeed == 4f) {
			runBar.sizeDelta = new Vector2 (runBar.sizeDelta.x+0.5f*Time.deltaTime, runBar.sizeDelta.y);
		}
		if (energy > 1 && controls.moveSpeed == 6f) {
			runBar.sizeDelta = new Vector2 (runBar.sizeDelta.x-1f*Time.deltaTime, runBar.sizeDelta.y);
		}
		// Running stops and the Run button is dimmed when energy falls to 1 or less.
		if (energy <= 1) {
			controls.moveSpeed = 4f;
			animator.SetBool("run",false);
			runButton.image.color = new Color(1f,1f,1f,0.12f);
		}

		// Water drains 0.09 per second and food 0.08 per second, so a full meter lasts roughly
		// 1100 and 1240 seconds.
		if(water>0) {
			water-=0.09f*Time.deltaTime;
		}
		if (food > 0) {
			food -= 0.08f*Time.deltaTime;
		}
		if(food <1 || water<1) {
			if(damageDelay<0) {
				healthObj.takeDamage(1,PhotonNetwork.playerName);
				damageDelay = 60f;
			}
		}

		// The health bar is 110 units wide at 100 health and updates every frame. The water and
		// food bars update only on the 4-second spawn tick.
		healthBar.sizeDelta = new Vector2 ((healthObj.health/100f)*110f, healthBar.sizeDelta.y);
		healthText.text = healthObj.health+"%";
		if (spawnTimer < 0) {
			waterBar.sizeDelta = new Vector2 ((water/100f)*110f, waterBar.sizeDelta.y);
			waterText.text = ((int)water)+"%";
			
			foodBar.sizeDelta = new Vector2 ((food/100f)*110f, foodBar.sizeDelta.y);
			foodText.text = ((int)food)+"%";
	
			// While fewer zombies exist than the per-player limit, every spawn returned by
			// getSpawnsInRange is triggered. Each one is then announced as in use, buffered for
			// clients that join later.
			if (Manager.zombies.Count < Settings.ZOMBIES_PER_PLAYER) {
				GameObject[] spawns = Manager.getSpawnsInRange(transform,15,75);
				if(spawns.Length>0) {
					for(int i =0;i<spawns.Length;i++) {
						spawns[i].GetComponent<Spawn>().spawn(transform);
						photonView.RPC("spawnInUse",PhotonTargets.AllBuffered,spawns[i].name,true,PhotonNetwork.playerName);
					}
				}

			}

			// At most one queued spawn is released per 4-second tick. The release is announced the
			// same buffered way before it is removed from the queue.
			if (Manager.spawnQueue.Count > 0) {
				photonView.RPC("spawnInUse",PhotonTargets.AllBuffered,Manager.spawnQueue[0].name,false,PhotonNetwork.playerName);
				Manager.spawnQueue.Remove(Manager.spawnQueue[0]);
				
			}
			spawnTimer = 4f;
		}
		damageDelay -= Time.deltaTime;
		spawnTimer -= Time.deltaTime;

	}
	
	/// <summary>
	/// Swaps which camera is active and points Manager.camera at it. interact casts its ray from
	/// Manager.camera.
	/// </summary>
	void switchView() {
		if (firstPerson) {
			thirdPersonCamera.gameObject.SetActive(true);
			Manager.camera = thirdPersonCamera.GetComponent<Camera>();
			firstPersonCamera.gameObject.SetActive(false);
			firstPerson = false;
		} else {
			thirdPersonCamera.gameObject.SetActive(false);
			firstPersonCamera.gameObject.SetActive(true); 
			Manager.camera = firstPersonCamera.GetComponent<Camera>();
			firstPerson = true;
		}
	
	}

	/// <summary>
	/// Toggles between walk speed 4 and run speed 6. It does nothing when walking with energy at 1
	/// or below.
	/// </summary>
	void run() {
		if (energy > 1 && controls.moveSpeed == 4f) {
			controls.moveSpeed = 6f;
			animator.SetBool("run",true);
			runButton.image.color = new Color(1f,0.85f,0.05f,0.56f);
		} else if (controls.moveSpeed == 6f) {
			controls.moveSpeed = 4f;
			animator.SetBool("run",false);
			runButton.image.color = new Color(1f,1f,1f,0.12f);
		}

	}

	void clickedSlot(int slot) {
		curSlot = slot;
	}

	void refreshSlot(int slot) {
		Item item = inventory [slot];
		GameObject.Find ("ItemName").GetComponent<Text>().text = item.name;
	}

    /// <summary>
    /// The ItemDef is looked up from selectedItem, while the Item to consume comes from the
    /// selected slot's label text. Only the text before "(" counts, so "Juice Box (2)" matches
    /// "Juice Box", and the last match in the list wins.
    /// </summary>
    void useItem()
    {
		if (selectedSlot == null) {
			return;
		}
		ItemDef def = ItemDef.getDef (selectedItem);
		Item item= null;
		foreach(Item i in inventory) {
			if(i.name.Equals(selectedSlot.FindChild("Text").GetComponent<Text>().text.Split("(".ToCharArray())[0].Trim())) {
				item=i;
			}
		}

		// Meter values are clamped to 0..100. Drink, food and health items consume one unit.
		// Weapon selection is broadcast and buffered. Ammo tops up a gun without calling
		// removeItem.
		switch (def.type) {
		case ItemDef.ItemType.Drink:
			water=Mathf.Clamp (water+def.value,0,100);
			sound.PlayOneShot(drinkSound);
			removeItem(item,1);
			break;
		case ItemDef.ItemType.Food:
			food=Mathf.Clamp (food+def.value,0,100);
			healthObj.health=Mathf.Clamp(healthObj.health+def.value,0,100);
			sound.PlayOneShot(eatSound);
			removeItem(item,1);
			break;
		case ItemDef.ItemType.FoodAndDrink:
			food=Mathf.Clamp (food+def.value,0,100);
			water=Mathf.Clamp (water+def.value,0,100);
			healthObj.health=Mathf.Clamp(healthObj.health+def.value,0,100);
			sound.PlayOneShot(drinkSound);
			removeItem(item,1);
			break;
		case ItemDef.ItemType.Health:
			healthObj.health=Mathf.Clamp(healthObj.health+def.value,0,100);
			removeItem(item,1);
			break;
		case ItemDef.ItemType.Weapon:
			photonView.RPC("switchWeapon",PhotonTargets.AllBuffered,def.name);
			break;
		case ItemDef.ItemType.Ammo:
			int index = -1;
			Transform wParent= transform.FindChild("CharRig_001").FindChild("transform_handle").FindChild("body_lower").FindChild("body_local").FindChild("Arms").FindChild("r_arm").FindChild("Weapons");
		
			// Picks random children under the Weapons node until it lands on one whose Gun is not
			// melee, then adds one magazine to that gun's total ammo.
			while(index==-1) {
				int i = Random.Range(0,wParent.childCount);
				if(!wParent.GetChild(i).GetComponent<Gun>().melee) {
					index=i;
				}
			}
			wParent.GetChild(index).GetComponent<Gun>().totalAmmo+=wParent.GetChild(index).GetComponent<Gun>().magSize;
			Message.showMessage(wParent.GetChild(index).name+" ammunition added");
			break;
		}
	}

	/// <summary>
	/// Removes one unit and spawns the matching network prefab one unit up and two units ahead of
	/// the player. "Juice Box" becomes the prefab "Juice_Box_obj".
	/// </summary>
	void dropSlot() {
		Item item=null;
		if (selectedSlot == null) {
			return;
		}
		foreach(Item i in inventory) {
			if(i.name.Equals(selectedSlot.FindChild("Text").GetComponent<Text>().text.Split("(".ToCharArray())[0].Trim())) {
				item=i;
			}
		}
		if (item == null) {
			return;
		}

		ItemDef def = ItemDef.getDef (item.name);
		// If the dropped weapon is the one held, every client switches this player to "None"
		// first.
		if (def.type == ItemDef.ItemType.Weapon && GetComponent<GunControl>().currentGun.Equals(item.name)) {
			photonView.RPC("switchWeapon",PhotonTargets.AllBuffered,"None");
		}

		removeItem(item,1);

		string toDrop = item.name;
		toDrop = toDrop.Replace(" ","_")+"_obj";
		Vector3 dropLocation = transform.position+transform.up+(transform.forward*2f);
		PhotonNetwork.Instantiate(toDrop,dropLocation,Quaternion.identity,0);
	}

	/// <summary>
	/// Toggles an item spawn point by object name. Deactivating sets its timer to 180 seconds, and
	/// activating zeroes it.
	/// </summary>
	[RPC]
	public void itemSpawn(string name, bool value) {
		GameObject.Find(name).GetComponent<ItemSpawn> ().isActive = value;
		if (!value) {
			GameObject.Find(name).GetComponent<ItemSpawn>().timer = 180F;
		} else {
			GameObject.Find(name).GetComponent<ItemSpawn>().timer = 0F;
		}
	}
	
	[RPC]
	public void dropItem(string name, Vector3 position) {
		Instantiate(Resources.Load(name), position, new Quaternion(0,0,0,0));
	}
    [RPC]
    public void dropItem(GameObject go, string name, Vector3 position)
    {
        Instantiate(go, position, new Quaternion(0, 0, 0, 0));
    }
	/// <summary>
	/// Casts a 5-unit ray from the active camera and picks up each hit tagged "Item". Hitting the
	/// weight limit returns at once, so later hits are skipped and the item is not destroyed.
	/// </summary>
	void interact() {
		RaycastHit[] hits = Physics.RaycastAll(Manager.camera.transform.position,Manager.camera.transform.forward,5f);
		foreach (RaycastHit hit in hits) {
			if (hit.transform != null) {
				print ("hit "+ hit.transform.name);
				if (hit.transform.tag.Equals("Item")) {

					// Reverses the prefab naming, e.g. "Juice_Box_obj(Clone)" becomes "Juice Box
					// obj(Clone)", then "Juice Box obj", then "Juice Box " and finally "Juice
					// Box".
					Item item = new Item( hit.transform.name.Replace("_"," ").Replace("(Clone)",string.Empty).Replace("obj",string.Empty).Trim(),1);
					ItemDef def = ItemDef.getDef(item.name);
					if(def.type == ItemDef.ItemType.Ammo) {
						int index = -1;
						Transform wParent= transform.FindChild("CharRig_001").FindChild("transform_handle").FindChild("body_lower").FindChild("body_local").FindChild("Arms").FindChild("r_arm").FindChild("Weapons");
						
						while(index==-1) {
							int i = Random.Range(0,wParent.childCount);
							if(!wParent.GetChild(i).GetComponent<Gun>().melee) {
								index=i;
							}
						}
						wParent.GetChild(index).GetComponent<Gun>().totalAmmo+=wParent.GetChild(index).GetComponent<Gun>().magSize;
						Message.showMessage(wParent.GetChild(index).name+" ammunition added");
						GetComponent<GunControl>().updateLabels();
					} else {
						if(currentWeight+def.weight>maxWeight) {
							Message.showMessage("Inventory is full");
							return;
						}
						addItem(item);
					}

					// The picked-up object is destroyed over Photon, so it disappears for all
					// players.
					PhotonNetwork.Destroy(hit.transform.gameObject);

				}
			}
		}
	}

	/// <summary>
	/// Both branches swap the two entries. An entry with an empty name in fromSlot blocks the move,
	/// and the UI is rebuilt afterwards.
	/// </summary>
	public void switchItem(int fromSlot, int toSlot) {
		Item fromItem = inventory[fromSlot];
		Item toItem = inventory[toSlot];
		if (fromItem.name.Equals (string.Empty)) {
			print ("from is empty");
			return;
		} 

		if (toItem.name.Equals (string.Empty)) {
			inventory[fromSlot] = toItem;
			inventory[toSlot] = fromItem;
			print ("moving to "+toSlot);
		} else {
			inventory[fromSlot] = toItem;
			inventory[toSlot] = fromItem;

			print ("moving to "+toSlot+" and to "+fromSlot);
		}
		refreshInventory ();
	}

	void updateLabels() {
		if (Manager.currentWeightText != null) {
			Manager.currentWeightText.text = "Current Weight: "+currentWeight+"/"+maxWeight;
		}
	}

	/// <summary>
	/// Subtracts weight for the requested amount before searching. A larger stack is decremented
	/// and its open slot label patched in place. Otherwise the whole entry is removed, and the loop
	/// breaks because the list was modified. A null item returns false; any other item returns
	/// true, whether or not it was found.
	/// </summary>
	bool removeItem(Item item, int amount) {
		if (item == null) {
			return false;
		}
		ItemDef def = ItemDef.getDef (item.name);
		currentWeight -= def.weight*amount;
		updateLabels ();

		foreach (Item i in inventory) {
			if (i.name.Equals(item.name)) {
				if(i.amount > amount) {
					i.amount-=amount;
					if(inventoryOpen) {
						getItemTransform(item.name).FindChild ("Text").GetComponent<Text>().text = item.name+" ("+item.amount+")";
					}
					return true;
				} else {
					inventory.Remove(i);
					break;
				}

			}
		}

		if (inventoryOpen) {
		refreshInventory ();
	}

		return true;
	}

	/// <summary>
	/// The capacity check uses one unit's weight, while the added weight is weight times amount. An
	/// item whose name is already held merges into that stack; a new name is appended.
	/// </summary>
	public bool addItem(Item item) {
		ItemDef def = ItemDef.getDef (item.name);
		if(currentWeight+def.weight > maxWeight) {
			Message.showMessage("Inventory is full");
			return false;
		}


		currentWeight += def.weight*item.amount;
		updateLabels ();

		foreach (Item i in inventory) {
			if(i.name.Equals(item.name)) {
				i.amount+=item.amount;
				if(inventoryOpen) {
				getItemTransform(item.name).FindChild ("Text").GetComponent<Text>().text = item.name+" ("+i.amount+")";
				}
				return true;
			}
		}
			inventory.Add (item);
		if (inventoryOpen) {
		refreshInventory ();
	}
		print ("added a "+item.name);
		return true;
	}

	/// <summary>
	/// Returns the first slot under the inventory content whose label, up to "(", equals the name,
	/// or null.
	/// </summary>
	Transform getItemTransform(string itemName) {
		GameObject content = GameObject.Find ("Inventory2").transform.FindChild("ScrollView").FindChild("Content").gameObject;
		for(int i =0;i<content.transform.childCount;i++) {
			if(content.transform.GetChild(i) != null) {
				if(content.transform.GetChild(i).FindChild ("Text").GetComponent<Text>().text.Split("(".ToCharArray())[0].Trim().Equals(itemName)) {
					return content.transform.GetChild(i);
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Clears all existing slots (Unity destroys them at end of frame) and creates one slot per
	/// item at y = -36 - 74i. A slot matching selectedItem becomes selectedSlot and is tinted. The
	/// content height ends at 36 + 74(n-1), e.g. 184 for three items, and stays 66 when the
	/// inventory is empty.
	/// </summary>
	public static void refreshInventory() {
		GameObject content = GameObject.Find ("Inventory2").transform.FindChild("ScrollView").FindChild("Content").gameObject;
		for (int i = 0; i < content.transform.childCount; i++) {
			if(content.transform.GetChild(i) != null) {
				Destroy(content.transform.GetChild(i).gameObject);		
			}
		}

		int height = 66;
		for(int i = 0; i < inventory.Count; i++) {
			Item item = inventory[i];
			Transform newSlot = ((GameObject) Instantiate(Resources.Load("InventorySlot"),new Vector3(0,(-36+(-74*i)),0),new Quaternion(0,0,0,0))).transform;
			newSlot.SetParent(content.transform,false);

			newSlot.FindChild("Text").GetComponent<Text>().text = item.name+" ("+item.amount+")";
			newSlot.GetComponent<RectTransform>().anchoredPosition = new Vector3(0,(-36+(-74*i)), 0);

			if(selectedItem.Equals(item.name)) {
				selectedSlot = newSlot;
				newSlot.GetComponent<Image>().color = new Color(255f, 244f, 0f);
			}
			height = Mathf.Abs(-36+(-74*i));

		}

		GameObject.Find ("Inventory2").transform.FindChild ("ScrollView").FindChild ("Content").GetComponent<RectTransform> ().sizeDelta = new Vector3 (380, height);
		GameObject.Find ("Inventory2").transform.FindChild ("ScrollView").FindChild ("Content").GetComponent<RectTransform> ().anchoredPosition = new Vector3 (0, -height, 0);
	}


	/// <summary>
	/// Returns the nearest hit within dist along the ray, ignoring this player's own transform, and
	/// sets hitPoint to that hit. With no qualifying hit it returns null and hitPoint stays
	/// Vector3.zero.
	/// </summary>
	Transform FindClosestHitObject(Ray ray, out Vector3 hitPoint,int dist)
	{
		RaycastHit[] hits = Physics.RaycastAll (ray);
		Transform closestHit = null;
		float distance = 0;
		hitPoint = Vector3.zero;

		foreach (RaycastHit hit in hits) {
			if (hit.transform != transform) {
				if (closestHit == null || hit.distance < distance) {
					if(hit.distance<=dist) {
						closestHit = hit.transform;
						distance = hit.distance;
						hitPoint = hit.point;
					}
				}
			}
		}
		
		return closestHit;
	}
}

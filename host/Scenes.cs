/*
 * Builds the game's scenes and prefabs in code. Register adds a builder for each of the four scene
 * names to Engine and stores the player, zombie, ragdoll, inventory slot, room slot and item
 * objects in Resources by name; the done flag makes it run once. Each builder makes a tree of
 * objects through Go, UI, T, B, In and S, and B wires buttons so that a click toggles the listed
 * objects through UIMethods.EnableDisable.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	static bool done;
	static readonly Vector3 start = new Vector3(591.48f, 4.04f, 917.32f);
	/// <summary>
	/// Entries split on ';' and fields on ','. PlayerV4 reads the name, then damage, magazine size,
	/// total ammo, cooldown, range and type, and a magazine size of 0 marks a melee weapon.
	/// </summary>
	const string Guns = "Ak-47,25,30,90,.1,100,1;AUG,22,30,90,.1,100,1;M16,20,30,90,.08,100,1;Glock,15,15,45,.25,50,3;UMP45,18,25,75,.1,60,1;MP5,15,30,90,.07,60,1;" +
		"Flashlight,10,0,0,.5,3,2;Axe,40,0,0,.8,3,4;Hammer,30,0,0,.7,3,2;Bat,25,0,0,.6,3,4;Tactical Knife,20,0,0,.4,2,2;None,0,0,0,0,0,0";

	public static void Register()
	{
		if (done) return;
		done = true;
		Engine.AddScene("MainMenu", MainMenuScene);
		Engine.AddScene("Main", MainScene);
		Engine.AddScene("Multiplayer", MultiplayerScene);
		Engine.AddScene("SaveGame", SaveGameScene);
		Prefab(PlayerV4());
		// The stored Zombie prefab gets NavMeshAgent, ZombieAI and Health, while the zombie placed
		// in Main gets CharacterController and Zombie instead.
		GameObject z = Zed(typeof(NavMeshAgent), typeof(ZombieAI), typeof(Health));
		Health h = z.GetComponent<Health>();
		h.isZombie = true;
		h.zombieAI = z.GetComponent<ZombieAI>();
		h.damageSound = new AudioClip("hurt");
		z.GetComponent<NavMeshAgent>().enabled = h.zombieAI.enabled = false;
		Prefab(z);
		GameObject r = Go("rag_player", null);
		Transform b = Go("body", r.transform).transform;
		GameObject rc = Go("Camera", b, typeof(Camera), typeof(AudioListener));
		rc.GetComponent<Camera>().enabled = rc.GetComponent<AudioListener>().enabled = false;
		Go("body_000", b, typeof(SkinnedMeshRenderer));
		// Path makes the missing CharRig_001 and transform_handle links, so the Rigidbody sits on
		// a new body_lower two levels down.
		Path(b, "CharRig_001/transform_handle/body_lower").gameObject.AddComponent<Rigidbody>();
		Prefab(r);
		// The slot's button is an InventorySlot2, with the Image and "Text" label that B adds,
		// plus an InventorySlot and a child Image.
		GameObject s = B<InventorySlot2>("InventorySlot", null).gameObject;
		s.AddComponent<InventorySlot>();
		UI("Image", s.transform, typeof(Image));
		Prefab(s);
		Prefab(B<RoomSlot>("RoomSlot", null).gameObject);
		// ItemDef.init appends definitions; only the ones added now become item prefabs, and
		// afterwards the list is cut back to its old length. An item named "Tactical Knife" would
		// give "Tactical_Knife_obj".
		int had = ItemDef.definitions.Count;
		ItemDef.init();
		foreach (ItemDef d in ItemDef.definitions.Skip(had))
		{
			GameObject i = Go(d.name.Replace(" ", "_") + "_obj", null, typeof(BoxCollider), typeof(PhotonView));
			i.tag = "Item";
			i.GetComponent<BoxCollider>().size = new Vector3(1, 4, 1);
			Prefab(i);
		}
		ItemDef.definitions.RemoveRange(had, ItemDef.definitions.Count - had);
	}

	// MainMenu: main panel, multiplayer panel (MainMenu.Start hides it), MessageBox, Connecting (shown while connecting)
	static void MainMenuScene()
	{
		Transform c = UI("Canvas", null).transform;
		GameObject m = UI("MainPanel", c), mp = UI("MultiplayerPanel", c), con = UI("Connecting", c, typeof(Animator));
		// Connecting starts hidden; MultiplayerBtn and BackBtn toggle it together with the panels.
		con.SetActive(false);
		Box(c);
		MainMenu mm = Go("MainMenu", null, typeof(MainMenu)).GetComponent<MainMenu>();
		mm.main = m;
		mm.multiplayer = mp;
		B("Singleplayer", m.transform);
		B("MultiplayerBtn", m.transform, m, con);
		B("TwitterBtn", m.transform);
		In("Username", mp.transform);
		B("CreateGame", mp.transform);
		In("Creator", mp.transform);
		B("JoinGame", mp.transform);
		B("BackBtn", mp.transform, mp, m, con);
	}

	// Main: the HUD canvas, Manager (spawns PlayerV4), sun, zombie spawn points, item spawns and a placed zombie
	static void MainScene()
	{
		// Entering Main outside a room switches to offline mode and joins a room, so inRoom is
		// true while the scene builds.
		if (!PhotonNetwork.inRoom)
		{
			PhotonNetwork.offlineMode = true;
			PhotonNetwork.JoinRandomRoom();
		}
		Transform c = UI("Canvas", null).transform, hud = UI("HUDStuff", c).transform;
		B<FireButton>("Fire", hud);
		foreach (string n in new[] { "Ammo", "Interact", "Run", "InventoryBtn" }) B(n, hud);
		T("magAmmo", hud);
		T("totalAmmo", hud);
		UI("RunBar", hud, typeof(Image)).GetComponent<RectTransform>().sizeDelta = new Vector2(72, 10);
		foreach (string n in new[] { "Health", "Water", "Food" })
		{
			Transform g = UI(n + "Stat", hud).transform;
			UI(n, g, typeof(Image)).GetComponent<RectTransform>().sizeDelta = new Vector2(110, 10);
			T("Text", g);
		}
		for (int i = 0; i < 4; i++) UI("L" + i, hud, typeof(Image));
		GameObject chat = UI("ChatPanel", hud), menu = UI("Menu", c), opt = UI("Options", c), rp = UI("RespawnPanel", menu.transform);
		In("ChatInput", chat.transform);
		B("sendBtn", chat.transform);
		B("ChatBtn", hud, chat);
		B("MenuBtn", hud, menu);
		Transform inv = UI("Inventory2", c).transform;
		UI("Content", UI("ScrollView", inv).transform);
		foreach (string n in new[] { "Close", "Drop", "Use" }) B(n, inv);
		foreach (string n in new[] { "Desc", "itemWeight", "currentWeight" }) T(n, inv);
		Transform dead = UI("Dead", c).transform;
		T("killedBy", dead);
		B("respawnBtn", dead);
		B("SaveBtn", menu.transform);
		B("OptionsBtn", menu.transform, opt);
		B("RespawnBtn", menu.transform, rp);
		B("RespawnConfirm", rp.transform);
		S("SensitvitySlider", opt.transform, .1f, 5, 1);
		S("RenderSlider", opt.transform, 50, 1000, 500);
		B("SaveOptionsBtn", opt.transform);
		Transform lines = UI("Chat", c).transform;
		for (int i = 0; i < 4; i++) T("Line" + i, lines);
		// Message starts fully transparent.
		T("Message", c).color = new Color(1, 1, 1, 0);
		T("FPS", c).gameObject.AddComponent<HUDFPS>();
		Go("Manager", null, typeof(Manager), typeof(Crosshair), typeof(ChatManager), typeof(Message));
		DayNightController dn = Go("DayNight", null, typeof(AudioSource), typeof(DayNightController)).GetComponent<DayNightController>();
		dn.sun = Go("Sun", null, typeof(Light)).GetComponent<Light>();
		dn.sound = dn.GetComponent<AudioSource>();
		dn.day = new AudioClip("day");
		dn.night = new AudioClip("night");
		int k = 0;
		// Spawn1 to Spawn5: odd k sits 4 to the right of start and even k on it, each at the
		// listed distance ahead; Spawn1 lands at (595.48, 0, 937.32).
		foreach (float d in new[] { 20, 40, 60, 5, 100 })
		{
			GameObject s = Go("Spawn" + ++k, null, typeof(Spawn));
			s.tag = "Spawn";
			s.transform.position = new Vector3(start.x + k % 2 * 4, 0, start.z + d);
		}
		for (k = 1; k < 3; k++)
		{
			GameObject s = Go("ItemSpawn" + k, null, typeof(BoxCollider), typeof(ItemSpawn));
			s.tag = "ItemSpawn";
			// Layer 2 keeps these triggers out of Physics.RaycastAll. ItemSpawn1 sits at (589.48,
			// 1, 919.32) and ItemSpawn2 at (621.48, 1, 919.32), and only the second spawns
			// weapons.
			s.layer = 2;
			s.transform.position = new Vector3(start.x + k * 32 - 34, 1, start.z + 2);
			s.GetComponent<BoxCollider>().isTrigger = true;
			s.GetComponent<BoxCollider>().size = Vector3.one * 6;
			s.GetComponent<ItemSpawn>().spawnWeapons = k == 2;
		}
		GameObject z = Zed(typeof(CharacterController), typeof(Zombie));
		Body(z.GetComponent<CharacterController>());
		z.transform.position = new Vector3(100, 2, 100);
	}

	// Multiplayer: lobby panel Main (Content1, noRooms), CreateRoom panel (MultiplayerMenu.Start hides it), Connecting, MessageBox
	static void MultiplayerScene()
	{
		Transform c = UI("Canvas", null).transform;
		MultiplayerMenu mm = Go("MultiplayerMenu", null, typeof(MultiplayerMenu)).GetComponent<MultiplayerMenu>();
		GameObject m = UI("Main", c), cr = UI("CreateRoom", c);
		UI("Content1", UI("ScrollView", m.transform).transform);
		T("noRooms", m.transform);
		B("NewRoomBtn", m.transform, cr);
		B("JoinRoomBtn", m.transform).onClick.AddPersistentListener(mm.joinRoom);
		B("createRoomBtn", cr.transform);
		T("maxPlayersText", cr.transform, "Max Players [4]");
		Slider s = S("MaxPlayers", cr.transform, 2, 8, 4);
		// The listener ignores v and hands over the slider itself; the label's starting "[4]"
		// matches the slider's start value.
		s.onValueChanged.AddPersistentListener(v => mm.updateMaxPlayers(s));
		UI("Connecting", c, typeof(Animator));
		Box(c);
	}

	// SaveGame: the SaveGame script, its Button and Output
	static void SaveGameScene()
	{
		Go("SaveGame", null, typeof(SaveGame));
		Transform c = UI("Canvas", null).transform;
		B("Button", c);
		T("Output", c);
	}

	/// <summary>
	/// Builds the PlayerV4 prefab: a third-person camera 2 up and 3 back, a rig chain down to
	/// body_local that holds the guns and a head with the first-person camera, plus the sounds on
	/// Player, GunControl and Health.
	/// </summary>
	static GameObject PlayerV4()
	{
		GameObject p = Go("PlayerV4", null, typeof(Animator), typeof(AudioSource), typeof(CharacterController), typeof(PhotonView), typeof(GunControl),
			typeof(Player), typeof(PlayerControls), typeof(Health), typeof(NetworkPlayer), typeof(Footsteps));
		p.tag = "Player";
		Body(p.GetComponent<CharacterController>());
		Cam("Camera", p.transform).transform.localPosition = new Vector3(0, 2, -3);
		Go("body_000", p.transform, typeof(SkinnedMeshRenderer));
		Transform body = Path(p.transform, "CharRig_001/transform_handle/body_lower/body_local"), weapons = Path(body, "Arms/r_arm/Weapons");
		foreach (Type t in new[] { typeof(Animation), typeof(Animator), typeof(AudioSource) }) body.gameObject.AddComponent(t);
		body.localPosition = new Vector3(0, 1.4f, 0);
		// The body is turned -90° about z and head +90° back, so head's axes line up with the
		// player root again.
		body.localRotation = Quaternion.Euler(0, 0, -90);
		foreach (string s in Guns.Split(';'))
		{
			string[] v = s.Split(',');
			// Parsed with the invariant culture so ".1" reads the same in any locale.
			float[] n = v.Skip(1).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
			Gun g = Go(v[0], weapons, typeof(Gun)).GetComponent<Gun>();
			g.damage = (int)n[0];
			g.magAmmo = g.magSize = (int)n[1];
			g.totalAmmo = (int)n[2];
			g.cooldown = n[3];
			g.range = (int)n[4];
			g.type = (int)n[5];
			g.melee = g.magSize == 0;
			g.soundEffect = new AudioClip(v[0]);
			g.gameObject.SetActive(v[0] == "Ak-47");
			Transform f = Go("MuzzleFlash", g.transform).transform;
			Go("Cube", f, typeof(MeshRenderer)).GetComponent<MeshRenderer>().material = new Material("flash");
			Go("Light", f, typeof(Light));
			f.GetComponentInChildren<MeshRenderer>().enabled = f.GetComponentInChildren<Light>().enabled = false;
		}
		Transform head = Go("head", body).transform;
		head.localPosition = new Vector3(-.2f, 0, 0);
		head.localRotation = Quaternion.Euler(0, 0, 90);
		Cam("FPCamera", head);
		Player pl = p.GetComponent<Player>();
		PlayerControls pc = p.GetComponent<PlayerControls>();
		GunControl gc = p.GetComponent<GunControl>();
		pl.enabled = pc.enabled = false;
		pc.head = head;
		pl.sound = p.GetComponent<AudioSource>();
		pl.eatSound = new AudioClip("eat");
		pl.drinkSound = new AudioClip("drink");
		gc.muzzleFlashes = new Texture[] { new Texture2D(1, 1), new Texture2D(1, 1) };
		gc.reloadSound = new AudioClip("reload");
		gc.emptySound = new AudioClip("empty");
		gc.meleeSound = new AudioClip("melee");
		p.GetComponent<Health>().damageSound = new AudioClip("hurt");
		Steps(p);
		return p;
	}

	static GameObject Zed(params Type[] c)
	{
		// The fixed parts come first, the caller's types sit in the middle and the network parts
		// come last, in the order they are added.
		GameObject z = Go("Zombie", null, new[] { typeof(Animator), typeof(AudioSource), typeof(BoxCollider) }.Concat(c)
			.Concat(new[] { typeof(NetworkZombie), typeof(PhotonView), typeof(Footsteps) }).ToArray());
		z.tag = "Zombie";
		Body(z.GetComponent<BoxCollider>());
		z.GetComponent<NetworkZombie>().skins = new[] { new Material("skin0"), new Material("skin1"), new Material("skin2") };
		Go("body_000", z.transform, typeof(SkinnedMeshRenderer));
		// Called only to create the rig chain; its result is not needed.
		Path(z.transform, "CharRig_001/transform_handle/body_lower/body_local");
		Steps(z);
		return z;
	}

	/// <summary>
	/// There are two clips, so Footsteps.texture must stay 0 or 1.
	/// </summary>
	static void Steps(GameObject g) => g.GetComponent<Footsteps>().clips = new[] { new AudioClip("step0"), new AudioClip("step1") };

	/// <summary>
	/// Stored under the object's name, which is what PhotonNetwork.Instantiate passes to
	/// Resources.Load.
	/// </summary>
	static void Prefab(GameObject g) => Resources.Add(g.name, g);

	static void Body(Collider c)
	{
		// A center one unit up with height 2 spans the box from the object's origin to 2 above it,
		// for unscaled objects.
		c.center = Vector3.up;
		c.size = new Vector3(1, 2, 1);
	}

	static GameObject Cam(string n, Transform p)
	{
		GameObject c = Go(n, p, typeof(Camera), typeof(Animator));
		c.tag = "MainCamera";
		c.SetActive(false);
		return c;
	}

	static Transform Path(Transform t, string path)
	{
		// Reuses a child found by Find and creates any missing link, so calling it twice with the
		// same path adds nothing.
		foreach (string n in path.Split('/')) t = t.Find(n) ?? Go(n, t).transform;
		return t;
	}

	static GameObject Go(string n, Transform p, params Type[] c)
	{
		GameObject g = new GameObject(n, c);
		// With worldPositionStays false the new object's zero position becomes local, which puts
		// it at its parent's origin.
		if (p != null) g.transform.SetParent(p, false);
		return g;
	}

	static GameObject UI(string n, Transform p, params Type[] c) => Go(n, p, c.Prepend(typeof(RectTransform)).ToArray());

	static Text T(string n, Transform p, string s = "")
	{
		Text t = UI(n, p, typeof(Text)).GetComponent<Text>();
		t.text = s;
		return t;
	}

	static void In(string n, Transform p) => UI(n, p, typeof(Image), typeof(InputField));

	static Button B(string n, Transform p, params GameObject[] toggles) => B<Button>(n, p, toggles);

	static K B<K>(string n, Transform p, params GameObject[] toggles) where K : Button
	{
		K b = UI(n, p, typeof(Image), typeof(K)).GetComponent<K>();
		// Each button carries a child "Text" showing its name, which Host.Press also matches.
		T("Text", b.transform, n);
		// One listener per toggle; foreach gives each lambda its own g.
		foreach (GameObject g in toggles) b.onClick.AddPersistentListener(() => UIMethods.EnableDisable(g));
		return b;
	}

	static Slider S(string n, Transform p, float min, float max, float v)
	{
		Slider s = UI(n, p, typeof(Image), typeof(Slider)).GetComponent<Slider>();
		s.minValue = min;
		s.maxValue = max;
		s.value = v;
		return s;
	}

	static void Box(Transform c)
	{
		GameObject m = UI("MessageBox", c);
		T("Text", m.transform);
		// OkBtn toggles its own MessageBox.
		B("OkBtn", m.transform, m);
	}
}

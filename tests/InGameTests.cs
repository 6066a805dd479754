/*
 * Runs single-player sessions through Game and the host and checks chat, the inventory panel, item
 * use, dropping and picking up, the weight limit, firing, reloading, zombie deaths and spawn
 * handling. Each test starts with Game.Single, then mixes host lines such as "click", "type",
 * "hold" and "wait" with direct calls on Manager, Player, ChatManager and the player's components.
 * Results are read from UI text, component fields and the Animator's reloading flag. The helpers
 * reach the guns in the player's arms, the inventory slot labels and the four chat lines.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InGameTests
{
	static Player P => Manager.player;
	static GunControl GC => Game.Me.GetComponent<GunControl>();
	/// <summary>
	/// Collects every Gun under the body's Arms/r_arm/Weapons. G uses Single, so a missing or
	/// repeated name throws.
	/// </summary>
	static Gun[] Guns => Manager.body.Find("Arms/r_arm/Weapons").GetComponentsInChildren<Gun>();
	static Gun G(string n) => Guns.Single(g => g.name == n);
	/// <summary>
	/// Sums totalAmmo only, leaving out the rounds in each magazine.
	/// </summary>
	static int Ammo => Guns.Sum(g => g.totalAmmo);
	/// <summary>
	/// Transform enumerates its children, so Cast yields the inventory slots in order, each label
	/// reading like "Juice Box (1)".
	/// </summary>
	static string[] Slots() => Manager.inventory.transform.Find("ScrollView/Content").Cast<Transform>().Select(s => s.Find("Text").GetComponent<Text>().text).ToArray();
	/// <summary>
	/// Joins Line0 to Line3 with commas and keeps empty lines, so three lines read "d,c,b,".
	/// </summary>
	static string Lines() => string.Join(",", Enumerable.Range(0, 4).Select(i => Game.Text("Line" + i)));
	/// <summary>
	/// Math.Round rounds halves to even, so 54.5 gives 54 and 55.5 gives 56.
	/// </summary>
	static int R(float f) => (int)System.Math.Round(f);
	static bool Has(string n) => Player.inventory.Any(i => i.name == n);

	[Fact]
	public void ChatSendShowsNamedLineAndClosesInput()
	{
		Game.Single();
		Game.Do("click ChatBtn", "type ChatInput hi all", "click sendBtn");
		// A sent line shows as "<name> text", and the chat input closes.
		Assert.Equal("<" + PhotonNetwork.playerName + "> hi all", Game.Text("Line0"));
		Assert.False(Manager.chatInput.activeInHierarchy);
		// After a menu respawn and a new message, the lines read newest first: the new message,
		// the death line naming the player as killer, the first message, and then an empty fourth
		// line.
		Game.Do("click MenuBtn", "click RespawnBtn", "click RespawnConfirm", "click respawnBtn", "wait 0.1");
		Game.Do("click ChatBtn", "type ChatInput after respawn", "click sendBtn");
		string me = PhotonNetwork.playerName;
		Assert.Matches("^<" + me + "> after respawn," + me + " was \\w+ by " + me + ",<" + me + "> hi all,$", Lines());
	}

	[Fact]
	public void ChatKeepsFourNewestFirstEachForFiveSeconds()
	{
		Game.Single();
		// Each line lives five seconds from its own arrival. "a" comes two seconds before b, c and
		// d, so after 3.1 s more only "a" is gone.
		ChatManager.addMessage("a");
		Game.Do("wait 2");
		foreach (char m in "bcd") ChatManager.addMessage(m + "");
		Assert.Equal("d,c,b,a", Lines());
		Game.Do("wait 3.1");
		Assert.Equal("d,c,b,", Lines());
		// Two more messages push out "b", the oldest of the four, leaving "f,e,d,c". After 5.1 s
		// more every line has expired.
		ChatManager.addMessage("e");
		ChatManager.addMessage("f");
		Assert.Equal("f,e,d,c", Lines());
		Game.Do("wait 5.1");
		Assert.Equal(",,,", Lines());
	}

	[Fact]
	public void InventoryListsSlotsShowsSelectedItemAndCloses()
	{
		Game.Single();
		// The selected Juice Box shows its weight of 2 and its description. These stay shown after
		// switchItem(0, 2) swaps the first and third items.
		Game.Do("click InventoryBtn", "click Juice Box (1)");
		Assert.Equal(new[] { "Flashlight (1)", "Juice Box (1)", "Chocolate Bar (1)" }, Slots());
		P.switchItem(0, 2);
		Assert.Equal(new[] { "Chocolate Bar", "Juice Box", "Flashlight" }, Player.inventory.Select(i => i.name));
		// The total of 5 is the Juice Box's 2 plus 3 for the Flashlight and Chocolate Bar, as the
		// stacking test also shows, against a limit of 20.
		Assert.Equal(5, Player.currentWeight);
		Assert.Equal("Weight: 2", Game.Text("itemWeight"));
		Assert.Equal("Current Weight: 5/20", Game.Text("currentWeight"));
		Assert.Equal("Made with real fruit!", Game.Text("Desc"));
		Game.Do("click Close");
		Assert.False(Manager.inventory.activeSelf);
	}

	[Fact]
	public void DrinkFoodAndSoupRaiseStatsCappedAndAreUsedUp()
	{
		Game.Single();
		Health h = Game.Me.GetComponent<Health>();
		P.addItem(new Item("Can of Soup", 1));
		P.water = h.health = 50;
		P.food = 98;
		// Pressing Use before any slot is picked must print no exception, judged by the text
		// MenuTests.Printed collects for those two lines.
		Assert.DoesNotContain("Exception", MenuTests.Printed("click InventoryBtn", "click Use"));
		// Together the Juice Box and Chocolate Bar take water and health from 50 to 55 and food
		// from 98 to its cap of 100. The soup then adds 5 to water and health, with food held at
		// 100. Each used item leaves the inventory.
		Game.Do("click Juice Box (1)", "click Use", "click Chocolate Bar (1)", "click Use");
		Assert.Equal(new[] { 55, 100, 55 }, new[] { R(P.water), R(P.food), h.health });
		Game.Do("click Can of Soup (1)", "click Use");
		Assert.Equal(new[] { 60, 100, 60 }, new[] { R(P.water), R(P.food), h.health });
		Assert.Equal(new[] { "Flashlight (1)" }, Slots());
	}

	[Fact]
	public void UsingAWeaponHoldsItAndMeleeShowsDashes()
	{
		Game.Single();
		Game.Do("click InventoryBtn", "click Flashlight (1)", "click Use");
		Assert.Equal("Flashlight", GC.currentGun);
		// Using a weapon from the inventory makes it the current gun and shows only its model. A
		// melee weapon's ammo labels read "-" and "/-".
		Assert.True(G("Flashlight").gameObject.activeSelf && !G("Ak-47").gameObject.activeSelf);
		Assert.Equal("- /-", Game.Text("magAmmo") + " " + Game.Text("totalAmmo"));
	}

	[Fact]
	public void AmmoBoxAddsAMagazineToAGunAndHealthPackHealsCapped()
	{
		Game.Single();
		P.addItem(new Item("Ammo Box", 1));
		P.addItem(new Item("Health Pack", 2));
		Game.Me.GetComponent<Health>().health = 30;
		Game.Do("click InventoryBtn", "click Ammo Box (1)", "click Use");
		// Exactly one gun with a magazine must end with four magazines in reserve. For the Ak-47,
		// which the reload test implies starts at 90 behind a 30-round magazine, one more magazine
		// makes 120. The message names that gun.
		Gun g = Guns.Single(x => x.magSize > 0 && x.totalAmmo == 4 * x.magSize);
		Assert.Equal(g.name + " ammunition added", Game.Text("Message"));
		// Each Health Pack heals 50, taking 30 to 80, and the second use is capped at 100. Using
		// both empties the stack.
		Game.Do("click Health Pack (2)", "click Use");
		Assert.Equal(80, Game.Me.GetComponent<Health>().health);
		Game.Do("click Use");
		Assert.Equal(100, Game.Me.GetComponent<Health>().health);
		Assert.False(Has("Health Pack"));
	}

	[Fact]
	public void DropPutsOneItemTwoUnitsAheadAndDroppingHeldWeaponSwitchesToNone()
	{
		Game.Single();
		Game.Do("click InventoryBtn", "click Juice Box (1)", "click Drop");
		Assert.False(Has("Juice Box"));
		Transform me = Game.Me.transform;
		// The dropped clone lies at the player's position plus one unit up and two units forward.
		// Dropping the held flashlight then sets the current gun to "None".
		Assert.Contains(Engine.Roots, g => g.name == "Juice_Box_obj(Clone)" && g.transform.position == me.position + me.up + me.forward * 2);
		Game.Do("click Flashlight (1)", "click Use", "click Drop");
		Assert.Equal("None", GC.currentGun);
	}

	[Fact]
	public void InteractPicksUpItemsAheadAndAmmoBoxGivesAmmo()
	{
		Game.Single();
		int ammo = Ammo;
		// One Interact collects both items, placed two and four units ahead. The ammo box is not
		// kept; instead it adds 15, 25 or 30 rounds to the guns' total.
		GameObject apple = Game.Place("Apple_obj", 2), box = Game.Place("Ammo_Box_obj", 4);
		Game.Do("click Interact");
		Assert.True(Has("Apple") && !Has("Ammo Box") && apple == null && box == null);
		Assert.Contains(Ammo - ammo, new[] { 15, 25, 30 });
	}

	[Fact]
	public void WeightLimitIsTwentyAndPickupPastItSaysInventoryIsFull()
	{
		Game.Single();
		// Two Axes, a Hammer and a Bag of Chips are each accepted and reach exactly the limit of
		// 20. A further Apple is refused with a message and stays in the world.
		foreach (string n in new[] { "Axe", "Axe", "Hammer", "Bag of Chips" }) Assert.True(P.addItem(new Item(n, 1)));
		Assert.Equal(20, Player.currentWeight);
		GameObject apple = Game.Place("Apple_obj", 2);
		Game.Do("click Interact");
		Assert.Equal("Inventory is full", Game.Text("Message"));
		Assert.True(apple != null && !Has("Apple"));
	}

	[Fact]
	public void SameItemsStackAndDropRemovesOneAtATime()
	{
		Game.Single();
		Game.Do("click InventoryBtn");
		// Stacking two more Juice Boxes gives one slot, "(3)", and a weight of 9, so a Juice Box
		// weighs 2. Each Drop removes one, the slot vanishes at zero, and the weight falls to 3.
		P.addItem(new Item("Juice Box", 2));
		Assert.Equal("Juice Box (3) 9", Slots()[1] + " " + Player.currentWeight);
		Game.Do("click Juice Box (3)", "click Drop");
		Assert.Equal("Juice Box (2) 7", Slots()[1] + " " + Player.currentWeight);
		Game.Do("click Drop", "click Drop");
		Assert.Equal(new[] { "Flashlight (1)", "Chocolate Bar (1)" }, Slots());
		Assert.Equal("Current Weight: 3/20", Game.Text("currentWeight"));
	}

	[Fact]
	public void FireHitsZombieAheadPerShotAtCooldownEmptyClicksMeleeHasRange()
	{
		Game.Single();
		Health z = Game.Place("Zombie", 5).GetComponent<Health>();
		z.health = 1000;
		// Holding Fire for a second fires 9 to 11 rounds from the Ak-47's 30, each taking 25, so
		// 10 shots leave 750.
		Game.Do("hold Fire 1");
		int shots = 30 - G("Ak-47").magAmmo;
		Assert.InRange(shots, 9, 11);
		Assert.Equal(1000 - 25 * shots, z.health);
		Assert.Equal(G("Ak-47").magAmmo + "", Game.Text("magAmmo"));
		G("Ak-47").magAmmo = 0;
		// The 0.2 s wait lets the shot cooldown pass, so the click with an empty magazine plays
		// the gun's empty sound.
		Game.Do("wait 0.2", "click Fire");
		Assert.Equal(GC.emptySound, Manager.body.GetComponent<AudioSource>().lastPlayed);
		GC.switchWeapon("Axe");
		// The Axe cannot reach the zombie five units away. A zombie two units away ends at 60.
		Game.Do("click Fire", "wait 1");
		Assert.Equal(1000 - 25 * shots, z.health);
		Health near = Game.Place("Zombie", 2).GetComponent<Health>();
		Game.Do("click Fire");
		Assert.Equal(60, near.health);
	}

	[Fact]
	public void ReloadFillsTheMagazineFromTheTotalAfter2Point3Seconds()
	{
		Game.Single();
		G("Ak-47").magAmmo = 10;
		// Reload takes about 2.3 s. After 2.1 s the magazine still holds 10; by 2.4 s it holds 30,
		// and the 20 rounds moved from the reserve leave 70.
		Game.Do("click Ammo", "wait 2.1");
		Assert.Equal(10, G("Ak-47").magAmmo);
		Game.Do("wait 0.3");
		Assert.Equal("30/70", Game.Text("magAmmo") + Game.Text("totalAmmo"));
		Assert.Equal(70, G("Ak-47").totalAmmo);
	}

	[Fact]
	public void ReloadTakesWhatIsLeftAndSkipsFullEmptyOrMelee()
	{
		Game.Single();
		Gun g = G("Ak-47");
		Animator a = Manager.body.GetComponent<Animator>();
		// Reload does nothing with a full magazine or an empty reserve, and a melee weapon never
		// reloads. With 10 loaded and 5 in reserve it moves all 5, giving 15 and 0.
		Game.Do("click Ammo");
		Assert.False(a.GetBool("reloading"));
		g.magAmmo = 10;
		g.totalAmmo = 0;
		Game.Do("click Ammo");
		Assert.False(a.GetBool("reloading"));
		g.totalAmmo = 5;
		Game.Do("click Ammo", "wait 2.4");
		Assert.Equal(new[] { 15, 0 }, new[] { g.magAmmo, g.totalAmmo });
		GC.switchWeapon("Axe");
		Game.Do("click Ammo");
		Assert.False(a.GetBool("reloading"));
	}

	[Fact]
	public void ShotZombieGoesLeavesRagdollFor20SecondsAndFreesItsSpawn()
	{
		Game.Single();
		Transform z = Manager.zombies[0];
		Spawn s = z.GetComponent<ZombieAI>().spawn.GetComponent<Spawn>();
		z.position = Game.Me.transform.position + Vector3.forward * 5;
		// At 25 health, one shot kills the zombie placed five units ahead, leaving a ragdoll and
		// removing the zombie from Manager.zombies.
		z.GetComponent<Health>().health = 25;
		Game.Do("click Fire");
		GameObject rag = GameObject.Find("rag_player(Clone)");
		Assert.True(z == null && rag != null && !Manager.zombies.Contains(z));
		float t = Time.time;
		while (s.inUse && Time.time < t + 4) Engine.Step();
		Assert.False(s.inUse);
		Host.Run(19.5f - (Time.time - t));
		Assert.True(rag != null);
		Game.Do("wait 0.6");
		Assert.True(rag == null);
	}

	[Fact]
	public void ZombiesSpawnInRangeChaseAndHitTheirCreatorOrTheirShooter()
	{
		Game.Single();
		// The opening three zombies come from Spawn1 to Spawn3 in that order, each with the player
		// as creator, and within six seconds the player has taken damage.
		Assert.Equal(new[] { "Spawn1", "Spawn2", "Spawn3" }, Manager.zombies.Select(z => z.GetComponent<ZombieAI>().spawn.name));
		Assert.All(Manager.zombies, z => Assert.Equal(Game.Me.transform, z.GetComponent<ZombieAI>().creator));
		Game.Do("wait 6");
		Assert.True(Game.Me.GetComponent<Health>().health < 100);
		// The third zombie has no target until damage under the player's name reaches it, after
		// which it targets the player.
		ZombieAI far = Manager.zombies[2].GetComponent<ZombieAI>();
		Assert.Null(far.target);
		far.GetComponent<Health>().takeDamage(10, PhotonNetwork.playerName);
		Assert.Equal(Game.Me.transform, far.target);
	}

	[Fact]
	public void SpawnsInRangeAreThoseBetween15And75NotInUse()
	{
		Game.Single();
		Spawn[] s = Object.FindObjectsOfType<Spawn>();
		// With every spawn free except Spawn2, only Spawn1 and Spawn3 are returned for the range
		// 15 to 75.
		foreach (Spawn x in s) x.inUse = false;
		Game.Get<Spawn>("Spawn2").inUse = true;
		Assert.Equal("Spawn1 Spawn3", string.Join(" ", Manager.getSpawnsInRange(Game.Me.transform, 15, 75).Select(g => g.name)));
	}

	[Fact]
	public void NoSpawnIsTakenWhileSixZombiesLive()
	{
		Game.Single();
		// Three placed zombies join the three from the start to make six, so the freed Spawn1
		// stays unused. Removing one leaves five, and within 4.1 s the spawn is taken.
		for (int i = 0; i < 3; i++) Manager.zombies.Add(Game.Place("Zombie", 200).transform);
		Spawn s = Game.Get<Spawn>("Spawn1");
		s.inUse = false;
		Game.Do("wait 4.1");
		Assert.False(s.inUse);
		Manager.zombies.RemoveAt(5);
		Game.Do("wait 4.1");
		Assert.True(s.inUse);
	}
}

/*
 * Plays single-player sessions through Game and the host and checks what the player sees of death
 * and respawn, hunger and thirst, running, touch controls, saving, options, item spawns, day and
 * night, the crosshair, the FPS readout and messages. Each test starts with Game.Single, which
 * wipes prefs, the save file and the statics Game names, then clicks Singleplayer and waits a
 * second. From there time moves only through host lines such as "wait" or "touch", and results are
 * read from UI text and component fields. The helpers reach the current player object through
 * Game.Me, so they follow it across respawns and restarts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InGameSurvivalAndWorldTests
{
	static Player P => Game.Me.GetComponent<Player>();
	/// <summary>
	/// Stat("Water") finds the object named WaterStat and reads its Text child, which holds a
	/// percentage such as "50%".
	/// </summary>
	static string Stat(string n) => Game.Get<Transform>(n + "Stat").Find("Text").GetComponent<Text>().text;
	/// <summary>
	/// Joins name and amount with nothing between, so one flashlight reads "Flashlight1" and two
	/// apples read "Apple2".
	/// </summary>
	static string[] Inv => Player.inventory.Select(i => i.name + i.amount).ToArray();
	/// <summary>
	/// Object.Destroy only queues each object in Engine.doomed and does not set the flag that makes
	/// it compare equal to null, so right after this loop the objects still compare unequal to
	/// null.
	/// </summary>
	internal static void NoZombies() { foreach (GameObject g in GameObject.FindGameObjectsWithTag("Spawn").Concat(GameObject.FindGameObjectsWithTag("Zombie"))) Object.Destroy(g); }

	[Fact]
	public void DeathShowsKillerAndDropsInventoryThenRespawnGivesNewPlayer()
	{
		Game.Single();
		// The name passed with the lethal 100 damage is the killer that the death screen and the
		// chat line must report.
		Game.Me.GetComponent<Health>().takeDamage(100, "Bob");
		Game.Do("wait 0.1");
		Assert.Equal("Killed by Bob", Game.Text("killedBy"));
		Assert.Matches("^" + PhotonNetwork.playerName + " was \\w+ by Bob$", Game.Text("Line0"));
		// Each starting item must lie in the world as a clone whose name swaps spaces for
		// underscores, so Juice Box becomes "Juice_Box_obj(Clone)".
		Assert.All(new[] { "Flashlight", "Juice_Box", "Chocolate_Bar" }, n => Assert.NotNull(GameObject.Find(n + "_obj(Clone)")));
		GameObject rag = Manager.ragdoll;
		// The player object is gone, since a destroyed Object compares equal to null, and the view
		// has passed to the camera inside the ragdoll's body.
		Assert.True(Game.Me == null && rag.transform.Find("body/Camera").GetComponent<Camera>().enabled);
		// A zombie is killed while no player exists, and respawning afterwards must still work.
		Manager.zombies[0].GetComponent<Health>().takeDamage(100, "Bob");
		Game.Do("click respawnBtn", "wait 0.5");
		// Respawn removes the ragdoll and any object named Dead, and the new player again holds
		// one of each starting item at full health.
		Assert.True(rag == null);
		Assert.Null(GameObject.Find("Dead"));
		Assert.Equal(new[] { "Flashlight1", "Juice Box1", "Chocolate Bar1" }, Inv);
		Assert.Equal("100%", Stat("Health"));
		Assert.Equal(Vector2.zero, Manager.hud.GetComponent<RectTransform>().anchoredPosition);
	}

	[Fact]
	public void RespawnFromMenuKillsPlayerByOwnNameAndClosesMenu()
	{
		Game.Single();
		NoZombies();
		// Respawning from the menu counts as a death whose killer is the player's own name, and
		// the Menu object must be gone afterwards.
		Game.Do("wait 0.1", "click MenuBtn", "click RespawnBtn", "click RespawnConfirm");
		Assert.Equal("Killed by " + PhotonNetwork.playerName, Game.Text("killedBy"));
		Assert.Null(GameObject.Find("Menu"));
	}

	[Fact]
	public void WaterAndFoodFallAndBelowOneCostOneHealthAMinute()
	{
		Game.Single();
		NoZombies();
		Health h = Game.Me.GetComponent<Health>();
		float w = P.water, f = P.food;
		// Ten seconds take 0.9 water and 0.8 food, which is 0.09 and 0.08 a second, checked to two
		// decimals.
		Game.Do("wait 10");
		Assert.Equal(w - .9f, P.water, 2);
		Assert.Equal(f - .8f, P.food, 2);
		P.water = 50.5f;
		// Over 4.1 s water falls by about 0.37, from 50.5 to about 50.13, which the HUD shows as
		// "50%".
		Game.Do("wait 4.1");
		Assert.Equal("50%", Stat("Water"));
		// With food below one, the first point of health goes within 0.1 s and the next only a
		// minute later: health is still 99 at 59.1 s and 98 at 60.1 s.
		P.food = .5f;
		Game.Do("wait 0.1");
		Assert.Equal(99, h.health);
		Game.Do("wait 59");
		Assert.Equal(99, h.health);
		Game.Do("wait 1");
		Assert.Equal(98, h.health);
	}

	[Fact]
	public void RunDrainsRunBarAndStopsOnClickOrOutOfEnergy()
	{
		Game.Single();
		PlayerControls c = Game.Me.GetComponent<PlayerControls>();
		RectTransform bar = Game.Get<RectTransform>("RunBar");
		// Running for two seconds raises moveSpeed from the walking 4 to 6 and shrinks the RunBar
		// width to about 70. A second click stops the run.
		Game.Do("click Run", "wait 2");
		Assert.Equal(6f, c.moveSpeed);
		Assert.InRange(bar.sizeDelta.x, 69.5f, 70.5f);
		Game.Do("click Run");
		Assert.Equal(4f, c.moveSpeed);
		Game.Do("click Run");
		// With the run on again, a bar width of 0.5 counts as out of energy, and within 0.1 s the
		// speed is back to 4.
		bar.sizeDelta = new Vector2(.5f, 10);
		Game.Do("wait 0.1");
		Assert.Equal(4f, c.moveSpeed);
	}

	[Fact]
	public void TouchLeftMovesRightTurnsAndPitchesInFirstPerson()
	{
		Game.Single();
		Transform me = Game.Me.transform;
		Vector3 at = me.position;
		Quaternion body = Manager.body.localRotation;
		// The first touch must carry the player more than one unit along +z and advance the
		// footsteps. The second must turn the yaw to between 1 and 179 degrees. The third must
		// change the body's local rotation, which is the pitch in first person.
		Game.Do("touch 100 100 0 200 1");
		Assert.True(me.position.z - at.z > 1 && Game.Me.GetComponent<Footsteps>().walk > 0);
		Game.Do("touch 900 300 200 0 1");
		Assert.InRange(me.eulerAngles.y, 1, 179);
		Game.Do("touch 900 300 0 200 1");
		Assert.NotEqual(body, Manager.body.localRotation);
	}

	[Fact]
	public void SaveBringsBackPlayerGunsInventoryAndTimeAfterRestart()
	{
		Game.Single();
		Transform me = Game.Me.transform;
		// Every value set here differs from a fresh game, so each assertion after the restart
		// shows the value came back from the save.
		me.position = new Vector3(700, 0, 700);
		me.eulerAngles = new Vector3(0, 90, 0);
		me.GetComponent<Health>().health = 70;
		P.food = 40;
		P.water = 30;
		Game.Get<RectTransform>("RunBar").sizeDelta = new Vector2(36, 10);
		P.addItem(new Item("Apple", 2));
		// The weapon switch goes through the player's PhotonView as an RPC to all targets, the
		// same path a networked switch takes.
		me.GetComponent<PhotonView>().RPC("switchWeapon", PhotonTargets.All, "Glock");
		Gun g = Game.Get<Gun>("Glock");
		g.magAmmo = 7;
		g.totalAmmo = 3;
		Object.FindObjectOfType<DayNightController>().currentTimeOfDay = .6f;
		Game.Do("click MenuBtn", "click SaveBtn");
		// Restart, unlike Start, keeps the prefs and the save file, so clicking Singleplayer loads
		// the saved game.
		Game.Restart();
		Game.Do("click Singleplayer", "wait 1");
		me = Game.Me.transform;
		Assert.Equal(new Vector3(700, 0, 700), me.position);
		// Position and rotation compare with the stub's tolerances: a squared distance below 1e-10
		// for vectors, and a dot product whose size is above 0.999999 for rotations.
		Assert.Equal(Quaternion.Euler(0, 90, 0), me.rotation);
		Assert.Equal(70, me.GetComponent<Health>().health);
		Assert.Equal(40, P.food, 0);
		Assert.Equal(30, P.water, 0);
		// The RunBar width of 36 set before saving must come back as an energy between 50 and 51.
		Assert.InRange(P.energy, 50, 51);
		// The two labels are joined with nothing between, and the melee test's "- /-" shows that
		// the slash belongs to the totalAmmo text, so "7/3" is "7" followed by "/3".
		Assert.Equal("7/3", Game.Text("magAmmo") + Game.Text("totalAmmo"));
		Assert.Equal("Glock", me.GetComponent<GunControl>().currentGun);
		Assert.Equal(new[] { "Flashlight1", "Juice Box1", "Chocolate Bar1", "Apple2" }, Inv);
		// Time of day is compared to one decimal.
		Assert.Equal(.6f, Object.FindObjectOfType<DayNightController>().currentTimeOfDay, 1);
	}

	[Fact]
	public void OptionsAreSavedAppliedAndBackOnNextStart()
	{
		Game.Single();
		// Saving the options applies the sensitivity to the player's controls and the render
		// distance to the main camera's far clip plane.
		Game.Do("click MenuBtn", "click OptionsBtn", "slide SensitvitySlider 2.5", "slide RenderSlider 300", "click SaveOptionsBtn");
		Assert.Equal(2.5f, Game.Me.GetComponent<PlayerControls>().sensitivity);
		Assert.Equal(300f, Manager.camera.farClipPlane);
		Game.Restart();
		Game.Do("click Singleplayer", "wait 1");
		// After a restart the sliders must show the saved values, and the new player must get the
		// saved sensitivity.
		Assert.Equal(new[] { 2.5f, 300 }, new[] { Manager.sensitivity.value, Manager.renderDist.value });
		Assert.Equal(2.5f, Game.Me.GetComponent<PlayerControls>().sensitivity);
	}

	/// <summary>
	/// Waits at most 100 steps of 0.1 s, ten seconds of game time, for s.item to be set, and puts a
	/// timer above 100 back to 0 after each step. It returns quietly even if nothing spawned, so a
	/// null item shows up only in the caller's later use of it.
	/// </summary>
	static void Spawned(ItemSpawn s)
	{
		for (int i = 0; i < 100 && s.item == null; i++)
		{
			Game.Do("wait 0.1");
			if (s.timer > 100) s.timer = 0;
		}
	}

	[Fact]
	public void ItemSpawnsWhileStandingInItGoesOnLeavingAndWaitsWhenTaken()
	{
		Game.Single();
		NoZombies();
		ItemSpawn a = Game.Get<ItemSpawn>("ItemSpawn1"), b = Game.Get<ItemSpawn>("ItemSpawn2");
		Spawned(a);
		GameObject item = a.item;
		Assert.Equal(a.transform.position, item.transform.position);
		// The player is moved to stand one unit below spawn b, and b must still spawn an item.
		Game.Me.transform.position = b.transform.position - Vector3.up;
		Spawned(b);
		// Turns a clone name back into an item name, so "Ammo_Box_obj(Clone)" becomes "Ammo Box"
		// and ItemDef can say whether it is a weapon or ammo.
		string name = b.item.name.Replace("_obj(Clone)", "").Replace("_", " ");
		Assert.Contains(ItemDef.getDef(name).type, new[] { ItemDef.ItemType.Weapon, ItemDef.ItemType.Ammo });
		Object.Destroy(b.item);
		// After b's item is taken, spawn a's item must be gone 5.1 s later, the player having
		// moved away from a, and b must be inactive with its timer above 170.
		Game.Do("wait 5.1");
		Assert.True(item == null && !b.isActive && b.timer > 170);
	}

	[Fact]
	public void SunAndAmbientClipFollowTimeOfDay()
	{
		Game.Single();
		DayNightController dn = Object.FindObjectOfType<DayNightController>();
		// A new game starts at night, with the night clip playing.
		Assert.Equal(dn.night, dn.sound.clip);
		// At 0.5 the sun is at full intensity and points almost straight down, with the day clip
		// playing. At 0.9 the sun is dark and points upward, and the night clip is back.
		dn.currentTimeOfDay = .5f;
		Game.Do("wait 0.1");
		Assert.True(dn.sun.intensity == 1 && dn.sun.transform.forward.y < -.9f && dn.sound.clip == dn.day);
		dn.currentTimeOfDay = .9f;
		Game.Do("wait 0.1");
		Assert.True(dn.sun.intensity == 0 && dn.sun.transform.forward.y > 0 && dn.sound.clip == dn.night);
	}

	[Fact]
	public void CrosshairSpreadsOnTouchMoveThenCloses()
	{
		Game.Single();
		Game.TouchCharacter();
		Transform l0 = Game.Get<Transform>("L0"), l3 = Game.Get<Transform>("L3");
		Game.Do("touch 100 100 0 200 0.5");
		float y = l0.localPosition.y;
		// While the touch moves, L0 sits above 16 and L3 mirrors it on the x axis, so L0 at y 20
		// puts L3 at x -20. After the touch ends the lines close again, reaching 16 or less within
		// five seconds.
		Assert.True(y > 16 && l3.localPosition.x == -y);
		Game.Do("wait 0.2");
		Assert.True(l0.localPosition.y < y);
		Game.Do("wait 5");
		Assert.True(l0.localPosition.y <= 16);
	}

	[Fact]
	public void FpsTextShowsRateColouredByIt()
	{
		Game.Single();
		Text fps = Game.Get<Text>("FPS");
		// Time.deltaTime is a static shared by every test, so the finally puts it back to 1/30
		// even when an assertion fails. The assembly-level CollectionBehavior stops other tests
		// from running at the same time.
		try
		{
			// Each step is held for a full second of waiting, and the text must show its
			// reciprocal with two decimals: a step of 1/20 reads "20.00 FPS" in yellow, 1/8 reads
			// "8.00 FPS" in red, and 1/40 reads "40.00 FPS" in green.
			foreach (var (dt, s, c) in new[] { (1 / 20f, "20.00", Color.yellow), (1 / 8f, "8.00", Color.red), (1 / 40f, "40.00", Color.green) })
			{
				Time.deltaTime = dt;
				Game.Do("wait 1");
				Assert.Equal(s + " FPS", fps.text);
				Assert.Equal(c, fps.color);
			}
		}
		finally { Time.deltaTime = 1 / 30f; }
	}

	[Fact]
	public void MessageFadesInStaysAndFadesOut()
	{
		Game.Single();
		Text m = Game.Get<Text>("Message");
		// The message fades in, with alpha between 0.3 and 0.7 after 0.5 s. It is fully opaque by
		// 3 s and fully gone by 5 s.
		Message.showMessage("Hi");
		Game.Do("wait 0.5");
		Assert.Equal("Hi", m.text);
		Assert.InRange(m.color.a, .3f, .7f);
		Game.Do("wait 2.5");
		Assert.True(m.color.a >= 1);
		Game.Do("wait 2");
		Assert.True(m.color.a <= 0);
	}
}

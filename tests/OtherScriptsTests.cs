/*
 * Checks the in-game helper scripts: touch movement, turning, camera pitch and jumping, smoothed
 * mouse look, a zombie's fall and death, dragging an inventory slot image, and the save file. Each
 * test loads the scene it needs through Game.Start, Game.Single or Game.Restart before acting.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class OtherScriptsTests
{
	[Fact]
	public void TouchesMoveTurnAndJumpLiftsByJumpAmount()
	{
		Game.Start("Main");
		GameObject g = Game.TouchCharacter();
		Game.Do("touch 100 100 0 200 1");
		Assert.True(g.transform.position.z > 1);
		Game.Do("touch 1000 300 200 0 .5");
		Assert.InRange(g.transform.eulerAngles.y, 5, 180);
		Transform cam = g.transform.Find("Camera");
		cam.localPosition = new Vector3(0, 2, -3);
		Game.Do("touch 1000 300 0 200 1");
		// The camera stays centred on x and rises as it pitches.
		Assert.True(Math.Abs(cam.localPosition.x) < 1e-3 && cam.localPosition.y > 2);
		// Starting from (0, 2, -3) the pitch is atan2(2, 3), about 33.7°, so the drag must add
		// between 40° and 48° to that.
		Assert.InRange((Math.Atan2(cam.localPosition.y, -cam.localPosition.z) - Math.Atan2(2, 3)) * 180 / Math.PI, 40, 48);
		TouchControls t = g.GetComponent<TouchControls>();
		t.jump();
		float top = 0;
		// Sixty steps are enough for a full jump. The loop keeps the highest y reached.
		for (int i = 0; i < 60; i++, top = Math.Max(top, g.transform.position.y)) Engine.Step();
		Assert.InRange(top, t.jumpAmount, t.jumpAmount + .1f);
		Assert.Equal(0, g.transform.position.y);
	}

	[Fact]
	public void MouseLookTurnsBodyAndPitchesCameraSmoothedAndClamped()
	{
		Game.Start("Main");
		GameObject body = new GameObject("B"), cam = new GameObject("C", typeof(SimpleSmoothMouseLook));
		cam.GetComponent<SimpleSmoothMouseLook>().characterBody = body;
		Input.mousePosition = Vector3.zero;
		Game.Do("mouse 10 0");
		// One mouse command turns the body 20° at once. Smoothing carries it on to 60° over the
		// following second.
		Assert.Equal(20, body.transform.eulerAngles.y, 2);
		Game.Do("wait 1");
		Assert.Equal(60, body.transform.eulerAngles.y, 2);
		Game.Do("mouse 10 1000", "wait 2");
		// A large vertical move pitches the camera until it clamps at 270° on x.
		Assert.Equal(270, cam.transform.eulerAngles.x, 2);
	}

	[Fact]
	public void PlacedZombieFallsToGroundAndKillLaysItDeadAndStopsIt()
	{
		Game.Start("Main");
		GameObject z = GameObject.Find("Zombie");
		Game.Do("wait 1");
		Assert.Equal(0, z.transform.position.y);
		z.GetComponent<Zombie>().kill();
		z.transform.position = Vector3.up;
		Game.Do("wait 1");
		// After kill the zombie no longer falls, so it stays where it was put.
		Assert.Equal(Vector3.up, z.transform.position);
		Assert.Equal(180, z.transform.eulerAngles.y, 2);
		Assert.True(z.GetComponent<Animator>().GetBool("dead"));
		Assert.False(z.GetComponent<BoxCollider>().enabled || z.GetComponent<CharacterController>().enabled);
	}

	[Fact]
	public void HeldSlotImageFollowsMouseAndOnReleasePrintsWhatIsUnderItAndGoesBack()
	{
		Game.Single();
		Game.Do("click InventoryBtn");
		Game.Place("Axe_obj", 1);
		InventorySlot s = Game.Get<Transform>("Content").GetComponentInChildren<InventorySlot>();
		Transform img = s.transform.Find("Image");
		Vector3 back = img.position;
		Input.mousePosition = new Vector3(640, 360, 0);
		s.pressed = true;
		// The slot image follows the mouse only after it has been held for over a second.
		Host.Run(1.1f);
		Assert.Equal(Input.mousePosition, img.position);
		TextWriter w = Console.Out, o = new StringWriter();
		Console.SetOut(o);
		Game.Do("hold Flashlight (1) 1.5");
		Console.SetOut(w);
		// Releasing over the Flashlight slot prints the name of the placed axe's clone, and the
		// image returns to its start.
		Assert.Equal("Axe_obj(Clone)", o.ToString().Trim());
		Assert.Equal(back, img.position);
	}

	[Fact]
	public void SaveGameCreatesSaveWritesValuesBase64AndSecondStartFindsIt()
	{
		Game.Start("SaveGame");
		string f = Application.persistentDataPath + "/game.save";
		// The first start creates an empty save file.
		Assert.Equal("", File.ReadAllText(f));
		Game.Do("click Button");
		string b = File.ReadAllText(f);
		Assert.StartsWith("health=100/hunger=100/thirst=100/energy=100/position=", System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(b)));
		Assert.Equal(b, Game.Text("Output"));
		Game.Restart("SaveGame");
		// A second start finds the existing file and leaves its contents unchanged.
		Assert.Equal(b, File.ReadAllText(f));
	}
}

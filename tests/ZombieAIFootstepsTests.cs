/*
 * Checks a zombie's melee attack on the player, its kill message, and footstep sounds while the
 * player walks.
 */
using UnityEngine;
using Xunit;

public class ZombieAIFootstepsTests
{
	[Fact]
	public void ZombieWithinReachHitsItsTargetAndKillsAsZombie()
	{
		Game.Single();
		GameObject zombie = Game.Place("Zombie", 1);
		zombie.GetComponent<ZombieAI>().enabled = true;
		zombie.GetComponent<ZombieAI>().target = Game.Me.transform;
		Health health = Game.Me.GetComponent<Health>();
		Game.Do("wait 0.2");
		// One hit within 0.2 seconds takes 10 health off the starting 100.
		Assert.Equal(90, health.health);
		health.health = 1;
		Game.Do("wait 2");
		Assert.Equal("Killed by Zombie", Game.Text("killedBy"));
	}

	[Fact]
	public void FootstepsPlayWhileWalkingAndStopAtZero()
	{
		Game.Single();
		// Zombies are removed so that only the player's own steps play the sound.
		InGameSurvivalAndWorldTests.NoZombies();
		Footsteps steps = Game.Me.GetComponent<Footsteps>();
		AudioSource sound = Game.Me.GetComponent<AudioSource>();
		Game.Do("touch 100 100 0 200 1");
		Assert.Equal(steps.clips[0], sound.lastPlayed);
		Game.Do("wait 1");
		int plays = sound.plays;
		Game.Do("wait 1");
		Assert.Equal(0f, steps.walk);
		// Once walk reaches zero, no further sounds play.
		Assert.Equal(plays, sound.plays);
	}
}

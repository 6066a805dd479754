using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game through the host as a fresh process would: no save, no prefs, no rooms, statics as at start.
public static class Game
{
	/// <summary>
	/// Prefs and the save file are wiped before loading, so no test sees another's progress. Saves
	/// go under the system temp folder.
	/// </summary>
	public static void Start(string scene = "MainMenu")
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "pixel-apocalypse-tests");
		PlayerPrefs.DeleteAll();
		File.Delete(Path.Combine(Application.persistentDataPath, "game.save"));
		Restart(scene);
	}

	// A new process on the same machine: what was saved stays.
	public static void Restart(string scene = "MainMenu")
	{
		// Statics outlive a scene load, so each one is reset here by hand. Because tests share
		// them, the assembly runs tests one at a time.
		PhotonNetwork.Reset();
		Player.started = false;
		SaveGame.values.Clear();
		Player.selectedItem = string.Empty;
		Manager.zombies.Clear();
		Manager.spawnQueue.Clear();
		Manager.usedSpawns.Clear();
		ItemDef.definitions.Clear();
		MainMenu.messageToShow = MultiplayerMenu.messageToShow = string.Empty;
		MultiplayerMenu.selectedRoom = null;
		Host.Load(scene);
	}

	public static void Single() { Start(); Do("click Singleplayer", "wait 1"); }

	public static void Do(params string[] lines) { foreach (string l in lines) Host.Do(l); }

	public static GameObject Me => Manager.myPlayerGO;
	public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
	public static string Text(string name) => Get<Text>(name).text;

	// A character with TouchControls, its Footsteps with an AudioSource and clips as the game's have.
	public static GameObject TouchCharacter()
	{
		GameObject t = new GameObject("Touch", typeof(CharacterController), typeof(Animator), typeof(AudioSource), typeof(Footsteps), typeof(TouchControls));
		t.GetComponent<Footsteps>().clips = new[] { new AudioClip("step") };
		new GameObject("Camera").transform.SetParent(t.transform);
		new GameObject("Arms", typeof(Animator)).transform.SetParent(t.transform);
		return t;
	}

	// Puts a prefab's copy in front of the player, as the scene or the network would.
	public static GameObject Place(string prefab, float ahead)
	{
		Transform me = Me.transform;
		// Ahead is in world units along the player's facing, and the copy takes the player's
		// rotation.
		return PhotonNetwork.Instantiate(prefab, me.position + me.forward * ahead, me.rotation, 0);
	}
}

/*
 * Drives the main menu through Game's scripted commands such as "click", "type", "wait" and
 * "drop", then checks Photon's connection and room state, the loaded level and on-screen text.
 * Every test starts its own session with Game.Start or Game.Single before scripting anything. Box
 * reads the message box text for the error cases, and Printed captures console output so menu
 * actions that only print, such as opening a URL, can be checked.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void SinglePlayerLoadsMainWithHudAndStarterItems()
	{
		Game.Single();
		Assert.True(PhotonNetwork.inRoom);
		Assert.Equal(1, Engine.loadedLevel);
		Assert.NotNull(Game.Me);
		// The percentage label is a sibling named "Text" under the Health object's parent, not a
		// child of Health itself.
		Assert.Equal("100%", Game.Get<Transform>("Health").parent.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal("30", Game.Text("magAmmo"));
		Game.Do("click InventoryBtn");
		// Assert.Equal compares sequences in order, so the starter items must also appear in this
		// order.
		Assert.Equal(new[] { "Flashlight", "Juice Box", "Chocolate Bar" }, Player.inventory.Select(i => i.name));
		// A scroll view entry whose label shows the item with its count in brackets is enough; its
		// position in the list is not checked.
		Assert.NotNull(GameObject.Find("Inventory2").transform.Find("ScrollView/Content").Cast<Transform>().FirstOrDefault(s => s.Find("Text").GetComponent<UnityEngine.UI.Text>().text == "Juice Box (1)"));
	}

	static string Box => GameObject.Find("MessageBox").transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text;

	[Fact]
	public void MultiplayerConnectsAndShowsTheMultiplayerPanel()
	{
		Game.Start();
		Game.Do("click MultiplayerBtn");
		Assert.True(PhotonNetwork.connected);
		Assert.NotNull(GameObject.Find("MultiplayerPanel"));
	}

	[Fact]
	public void CreateGameMakesARoomOfFourNamedAfterTheUserAndLoadsMain()
	{
		Game.Start();
		// The "wait 1" lets room creation finish before the room's name and size are read.
		Game.Do("click MultiplayerBtn", "type Username Alice", "click CreateGame", "wait 1");
		Assert.Equal("Alice", PhotonNetwork.room.name);
		Assert.Equal(4, PhotonNetwork.room.maxPlayers);
		Assert.Equal(1, Engine.loadedLevel);
	}

	[Fact]
	public void JoinGameJoinsTheCreatorsRoomAndLoadsMain()
	{
		Game.Start();
		// Ending with "drop" leaves Alice's room in place but disconnects, so the second script
		// joins it as a fresh client.
		Game.Do("click MultiplayerBtn", "type Username Alice", "click CreateGame", "wait 1", "drop");
		Game.Do("click MultiplayerBtn", "type Creator Alice", "click JoinGame", "wait 1");
		Assert.Equal("Alice", PhotonNetwork.room.name);
		// A single room in the list shows that joining reused Alice's room rather than creating
		// another.
		Assert.Single(PhotonNetwork.GetRoomList());
		Assert.Equal(1, Engine.loadedLevel);
	}

	[Fact]
	public void BlankNamesAndAMissingRoomShowAMessageAndJoinNothing()
	{
		Game.Start();
		Game.Do("click MultiplayerBtn", "click CreateGame");
		Assert.Equal("Name cannot be blank", Box);
		Game.Do("click OkBtn", "click JoinGame");
		Assert.Equal("Name cannot be blank", Box);
		// No room is named "Nobody", so the join fails after the wait and level 0, the menu, stays
		// loaded.
		Game.Do("click OkBtn", "type Creator Nobody", "click JoinGame", "wait 1");
		Assert.Equal("Failed to join room", Box);
		Assert.Empty(PhotonNetwork.GetRoomList());
		Assert.False(PhotonNetwork.inRoom);
		Assert.Equal(0, Engine.loadedLevel);
	}

	[Fact]
	public void BackDisconnects()
	{
		Game.Start();
		Game.Do("click MultiplayerBtn", "click BackBtn");
		Assert.False(PhotonNetwork.connected);
	}

	[Fact]
	public void TwitterOpensItsUrl()
	{
		Game.Start();
		Assert.Contains("OpenURL: https://twitter.com/", Printed("click TwitterBtn"));
	}

	// What the lines print, as the host shows it.
	internal static string Printed(params string[] lines)
	{
		TextWriter was = Console.Out;
		StringWriter o = new StringWriter();
		Console.SetOut(o);
		Game.Do(lines);
		Console.SetOut(was);
		return o.ToString();
	}

	[Fact]
	public void LostConnectionSavesAndShowsItsMessageInMainMenu()
	{
		Game.Single();
		Game.Do("drop");
		Assert.Equal(0, Engine.loadedLevel);
		Assert.Equal("Lost connection to server", Box);
		// The save is checked only through the presence of the "x" key.
		Assert.True(PlayerPrefs.HasKey("x"));
	}
}

/*
 * Exercises the lobby scene: its room list, creating and joining rooms, the max players slider,
 * state sync from owners to remote copies and freeing spawn points. The lobby list shows rooms
 * that already exist, so the helpers make a room, drop the connection and reload "Multiplayer" to
 * get a fresh lobby that lists it. Sync copies one component's state into another by running
 * OnPhotonSerializeView twice, first writing and then reading the same bytes. Slots reads the
 * labels in that list.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NetworkTests
{
	// Makes "Room N" in the lobby, loses the connection, then starts the lobby again.
	static void LobbyAfterNewRoom()
	{
		Game.Do("click NewRoomBtn", "click createRoomBtn", "wait 1", "drop");
		Host.Load("Multiplayer");
	}

	// Makes room NAME through the main menu's Create Game, loses the connection, then starts the lobby again.
	static void LobbyAfterUserRoom(string name)
	{
		// The leading "drop" leaves the current lobby first, since Create Game is reached only
		// through the main menu.
		Game.Do("drop", "click MultiplayerBtn", "type Username " + name, "click CreateGame", "wait 1", "drop");
		Host.Load("Multiplayer");
	}

	/// <summary>
	/// Labels come back in hierarchy order of Content1's children, so tests can compare whole
	/// arrays.
	/// </summary>
	static string[] Slots() => GameObject.Find("Content1").transform.Cast<Transform>().Select(s => s.Find("Text").GetComponent<Text>().text).ToArray();

	[Fact]
	public void RoomListShowsASlotPerRoomOrNoRooms()
	{
		Game.Start("Multiplayer");
		Assert.True(PhotonNetwork.connected);
		Assert.Empty(Slots());
		Assert.Equal("No Rooms Available", Game.Text("noRooms"));
		LobbyAfterNewRoom();
		LobbyAfterNewRoom();
		Assert.Equal(new[] { "Room 1 - 0/0", "Room 2 - 0/0" }, Slots());
		Assert.Equal("", Game.Text("noRooms"));
	}

	[Fact]
	public void CreateRoomJoinsRoomNAndLoadsMain()
	{
		Game.Start("Multiplayer");
		Game.Do("click NewRoomBtn", "click createRoomBtn", "wait 1");
		Assert.Equal("Room 1", PhotonNetwork.room.name);
		// With Room 1 and a user room named "Room 3" in the list, the next lobby room is expected
		// as "Room 4".
		LobbyAfterUserRoom("Room 3");
		UIMethods.EnableDisable("noRooms");
		UIMethods.EnableDisable("noRooms");
		Assert.NotNull(GameObject.Find("noRooms"));
		Game.Do("click NewRoomBtn", "click createRoomBtn", "wait 1");
		Assert.Equal("Room 4", PhotonNetwork.room.name);
		Assert.Equal(1, Engine.loadedLevel);
		Assert.NotNull(Game.Me);
	}

	[Fact]
	public void JoinRoomJoinsTheSelectedSlotsRoomAndNothingWhenNoneIsSelected()
	{
		Game.Start("Multiplayer");
		LobbyAfterNewRoom();
		// With no slot selected, joining must print no exception and leave the client outside any
		// room.
		Assert.DoesNotContain("Exception", MenuTests.Printed("click JoinRoomBtn", "wait 1"));
		Assert.False(PhotonNetwork.inRoom);
		Game.Do("click Room 1 - 0/0");
		// Selecting a slot tints its Image away from white.
		Assert.NotEqual(Color.white, MultiplayerMenu.selectedRoom.GetComponent<Image>().color);
		Game.Do("click JoinRoomBtn", "wait 1");
		Assert.Equal("Room 1", PhotonNetwork.room.name);
		Assert.Equal(1, Engine.loadedLevel);
		LobbyAfterUserRoom("Ann-Marie");
		Game.Do("click Ann-Marie - 0/4", "click JoinRoomBtn", "wait 1");
		Assert.Equal("Ann-Marie", PhotonNetwork.room.name);
	}

	[Fact]
	public void MaxPlayersSliderSetsItsLabel()
	{
		Game.Start("Multiplayer");
		Game.Do("click NewRoomBtn", "slide MaxPlayers 6");
		Assert.Equal("Max Players [6]", Game.Text("maxPlayersText"));
	}

	static void Sync(Component from, Component to)
	{
		// The first stream writes. Its bytes then seed a reading stream for the receiving
		// component.
		PhotonStream s = new PhotonStream(true);
		Engine.Send(from, "OnPhotonSerializeView", s, null);
		Engine.Send(to, "OnPhotonSerializeView", new PhotonStream(false, s.ToArray()), null);
	}

	[Fact]
	public void CopiesOwnedElsewhereSnapToTheFirstUpdateEaseToLaterOnesAndFireWithTheirOwner()
	{
		Game.Single();
		GameObject z = Game.Place("Zombie", 3);
		foreach (GameObject owner in new[] { Game.Me, z })
		{
			GameObject copy = Game.Place(owner == z ? "Zombie" : "PlayerV4", 10);
			// Giving the copy another owner makes it a remote view that receives state rather than
			// sending it.
			copy.GetComponent<PhotonView>().owner = new PhotonPlayer("Bob");
			Engine.Step();
			Component a = owner.GetComponent<NetworkPlayer>() ?? (Component)owner.GetComponent<NetworkZombie>(), b = copy.GetComponent(a.GetType());
			Sync(a, b);
			// The first update snaps the copy straight onto the owner's position.
			Assert.Equal(owner.transform.position, copy.transform.position);
			Vector3 to = owner.transform.position += Vector3.right * 10;
			owner.GetComponent<Animator>().SetBool("walking", true);
			if (owner == Game.Me) owner.GetComponent<GunControl>().isFiring = true;
			Sync(a, b);
			Engine.Step();
			// After the owner moves 10 units, one step leaves the copy 9 units short, to three
			// decimal places, so later updates ease rather than snap.
			Assert.Equal(9, Vector3.Distance(copy.transform.position, to), 3);
			Assert.True(copy.GetComponent<Animator>().GetBool("walking"));
			// Only the player copy fires, playing "2HandFire". The zombie copy has no Animation
			// child, so the ?. yields null.
			Assert.Equal(owner == z ? null : "2HandFire", copy.GetComponentInChildren<Animation>()?.lastPlayed);
		}
	}

	[Fact]
	public void SpawnPointsHeldByALeavingPlayerAreFreed()
	{
		Game.Single();
		Game.Me.GetComponent<PhotonView>().RPC("spawnInUse", PhotonTargets.All, "Spawn4", true, "Bob");
		Game.Me.GetComponent<PhotonView>().RPC("spawnInUse", PhotonTargets.All, "Spawn5", true, "Bob");
		Engine.Send(Game.Get<Manager>("Manager"), "OnPhotonPlayerDisconnected", new PhotonPlayer("Bob"));
		Assert.False(Game.Get<Spawn>("Spawn4").inUse || Game.Get<Spawn>("Spawn5").inUse);
		// Spawn1 was not claimed for Bob here and must stay in use.
		Assert.True(Game.Get<Spawn>("Spawn1").inUse);
	}
}

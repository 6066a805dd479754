// Stand-in for Photon PUN classic and the Photon Cloud (not PUN), written from the game's calls: one player per process, rooms kept in the process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public enum PhotonTargets { All, AllBuffered }
public enum DisconnectCause { MaxCcuReached }

public class RoomInfo
{
	public string name;
	public int playerCount, maxPlayers;
}
public class Room : RoomInfo { }

public static class PhotonNetwork
{
	public static bool offlineMode, autoJoinLobby = true;
	public static int sendRate, sendRateOnSerialize;
	public static PhotonPlayer player = new PhotonPlayer("");
	public static string playerName { get => player.name; set => player.name = value; }
	public static Room room;
	public static bool inRoom => room != null;
	public static bool connected => offlineMode || online;
	static bool online;
	static readonly List<Room> rooms = new List<Room>();

	public static void Reset() { Leave(); rooms.Clear(); online = offlineMode = false; }

	/// <summary>
	/// Connects and fires the lobby callbacks within this call, ignoring gameVersion; PUN connects
	/// asynchronously.
	/// </summary>
	public static bool ConnectUsingSettings(string gameVersion)
	{
		Leave();
		offlineMode = false;
		online = true;
		Send("OnConnectedToPhoton");
		if (autoJoinLobby) { Send("OnJoinedLobby"); Send("OnReceivedRoomListUpdate"); }
		return true;
	}

	public static void Disconnect()
	{
		Leave();
		online = offlineMode = false;
		Send("OnDisconnectedFromPhoton");
	}

	/// <summary>
	/// Always 0 here, unlike PUN's measured round trip.
	/// </summary>
	public static int GetPing() => 0;
	public static RoomInfo[] GetRoomList() => rooms.ToArray();

	public static bool CreateRoom(string roomName, bool isVisible = true, bool isOpen = true, int maxPlayers = 0)
	{
		Room room = new Room { name = roomName, maxPlayers = maxPlayers };
		if (!offlineMode) rooms.Add(room);
		return Enter(room);
	}

	public static bool JoinRoom(string roomName)
	{
		Room r = rooms.FirstOrDefault(x => x.name == roomName);
		if (r != null) return Enter(r);
		Send("OnPhotonJoinRoomFailed");
		return false;
	}
	/// <summary>
	/// Always makes a fresh "offline room" instead of joining an existing one, so it never fails as
	/// PUN's can.
	/// </summary>
	public static bool JoinRandomRoom() => Enter(new Room { name = "offline room" });

	static bool Enter(Room r)
	{
		Leave();
		r.playerCount++;
		room = r;
		Send("OnJoinedRoom");
		return true;
	}
	static void Leave()
	{
		if (room != null) room.playerCount--;
		room = null;
	}

	public static void LoadLevel(string levelName) => Application.LoadLevel(levelName);

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefabName), position, rotation);
		foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>()) view.owner = player;
		return go;
	}
	public static void Destroy(GameObject go) => UnityEngine.Object.Destroy(go);
	public static void Destroy(PhotonView view) => UnityEngine.Object.Destroy(view.gameObject);
	/// <summary>
	/// Does nothing here; PUN removes that player's buffered RPCs.
	/// </summary>
	public static void RemoveRPCs(PhotonPlayer player) { }

	// PUN's callbacks go to every active MonoBehaviour with a method of that name; one that throws is printed.
	static void Send(string name, params object[] args)
	{
		foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()) Engine.Send(b, name, args);
	}
	internal static IEnumerable<MethodInfo> Methods(object o, string name)
	{
		for (Type t = o.GetType(); t.Assembly != typeof(Component).Assembly; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == name) yield return m;
	}
	internal static void Invoke(object o, MethodInfo m, object[] args)
	{
		try { m.Invoke(o, m.GetParameters().Length == 0 ? null : args); }
		catch (Exception e) { Console.WriteLine(e.InnerException ?? e); }
	}
}

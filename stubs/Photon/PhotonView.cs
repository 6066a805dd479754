// Stand-in for Photon PUN classic and the Photon Cloud (not PUN), written from the game's calls: views, players, RPCs and streams.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	public PhotonPlayer owner;
	public bool isMine => owner == null || owner == PhotonNetwork.player;

	// Every target runs here; a player target is this process's player.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters) => Run(methodName, parameters);
	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters) => Run(methodName, parameters);

	void Run(string name, object[] args)
	{
		bool found = false;
		foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
			foreach (MethodInfo m in PhotonNetwork.Methods(b, name).Where(m => m.IsDefined(typeof(UnityEngine.RPC)) && m.GetParameters().Length == args.Length).ToList())
			{
				found = true;
				PhotonNetwork.Invoke(b, m, args);
			}
		if (!found) Console.WriteLine("PhotonView on " + gameObject.name + " has no [RPC] method " + name + " taking " + args.Length + " parameters");
	}
}

public class PhotonPlayer
{
	public string name;
	public PhotonPlayer(string name) { this.name = name; }
}

public class PhotonStream
{
	readonly List<object> data;
	int next;
	public bool isWriting { get; }
	public PhotonStream(bool write, object[] data = null) { isWriting = write; this.data = new List<object>(data ?? new object[0]); }
	public void SendNext(object o) => data.Add(o);
	public object ReceiveNext() => data[next++];
	public object[] ToArray() => data.ToArray();
}

/// <summary>
/// Empty here; PUN's PhotonMessageInfo carries the sender and a timestamp.
/// </summary>
public class PhotonMessageInfo { }

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView => GetComponent<PhotonView>();
	}
}

/*
 * Pairs a player name with a list of spawn names; the constructor keeps the list it is given.
 */
using UnityEngine;
using System.Collections.Generic;

public class UsedSpawns {
    public string playerName;
    public List<string> spawns = new List<string>();

    public UsedSpawns(string playerName, List<string> spawns)
    {
        this.playerName = playerName;
        this.spawns = spawns;
    }
}

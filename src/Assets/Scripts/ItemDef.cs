/*
 * Keeps a static registry of item definitions and answers lookups and random picks from it. init
 * fills the registry and has to run before getDef or the random pickers. Calling init again
 * appends a second, duplicate set.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemDef {
	
	public string name;
	public string description;
	public int weight;
	public ItemType type;
	public int value;

	public enum ItemType{
		Food,
		Drink,
		FoodAndDrink,
		Weapon,
		Health,
		Ammo
	}

	public ItemDef(string name, string description, int weight, ItemType type, int value){
		this.name = name;
		this.description = description;
		this.weight = weight;
		this.type = type;
		this.value = value;
	}

	public static List<ItemDef> definitions = new List<ItemDef>();

	/// <summary>
	/// Picks evenly among Weapon and Ammo entries. It needs at least one such entry, since an empty
	/// list leaves no valid index.
	/// </summary>
	public static ItemDef getRandomWeapon(){
		List<ItemDef> weapons = new List<ItemDef>();
		foreach(ItemDef def in definitions){
			if(def.type == ItemType.Weapon || def.type == ItemType.Ammo){
				weapons.Add(def);
			}
		}
		return weapons[Random.Range(0, weapons.Count)];
	}

	/// <summary>
	/// Everything except Weapon counts here, so Ammo, Food, Drink and Health entries can all be
	/// returned.
	/// </summary>
	public static ItemDef getRandomNonLethal(){
		List<ItemDef> nonlethal = new List<ItemDef>();
		foreach(ItemDef def in definitions){
			if(def.type != ItemType.Weapon){
				nonlethal.Add(def);
			}
		}
		return nonlethal[Random.Range(0, nonlethal.Count)];
	}

	public static void addDef(string name, string description, int weight, ItemType type, int value){
		definitions.Add(new ItemDef(name, description, weight, type, value));
	}

	/// <summary>
	/// Searches by exact, case-sensitive name. An unknown name falls back to the first definition,
	/// which is Apple after init, so a filled registry never yields null.
	/// </summary>
	public static ItemDef getDef(string name){
		for(int i = 0; i < definitions.Count; i++){
			if(definitions[i].name.Equals(name)){
				return definitions[i];
			}
		}
		return definitions[0];
	}

	/// <summary>
	/// The order of these calls decides which entry getDef falls back to: the first one, Apple.
	/// </summary>
	public static void init(){
		addDef("Apple", "A delicious fruit.", 2, ItemType.Food, 5);
		addDef("Bag of Chips", "Not the healthiest choice of snack.", 1, ItemType.Food, 5);
		addDef("Chocolate Bar", "Not the healthiest choice of snack.", 1, ItemType.Food, 5);
		addDef("Can of Soup", "Would taste much better if it was cooked.", 2, ItemType.FoodAndDrink, 5);
		addDef("Water Bottle", "Just plain water.", 2, ItemType.Drink, 8);
		addDef("Juice Box", "Made with real fruit!", 2, ItemType.Drink, 5);
		addDef("Ak-47", "A powerful automatic weapon.", 5, ItemType.Weapon, 1);
		addDef("AUG", "A powerful automatic weapon.", 5, ItemType.Weapon, 1);
		addDef("M16", "A powerful automatic weapon.", 5, ItemType.Weapon, 1);
		addDef("Glock", "A lightweight weapon that leaves a mark.", 3, ItemType.Weapon, 1);
		addDef("UMP45", "A powerful submachine gun.", 4, ItemType.Weapon, 1);
		addDef("MP5", "A lightweight submachine gun.", 4, ItemType.Weapon, 1);
		addDef("Flashlight", "A light source that can smack enemies.", 2, ItemType.Weapon, 1);
		addDef("Axe", "Used for more than cutting wood.", 5, ItemType.Weapon, 1);
		addDef("Hammer", "A tool for almost any purpose.", 4, ItemType.Weapon, 1);
		addDef("Bat", "Hit them out of the park.", 3, ItemType.Weapon, 1);
		addDef("Tactical Knife", "Lightweight but deadly.", 2, ItemType.Weapon, 1);
		addDef("Health Pack", "This will heal some health.", 2, ItemType.Health, 50);
		addDef("Ammo Box", "Some ammunition", 1, ItemType.Ammo, 1);
	}
}

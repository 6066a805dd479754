/*
 * Keeps a static list of default key/value pairs and writes them to a file under the persistent
 * data path. Each pair becomes "key=value/", and the joined text is Base64 encoded. Each save is
 * read straight back, the decoded entries are printed, and the raw Base64 is shown in the Output
 * text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using System.Text;
using System;

public class SaveGame : MonoBehaviour {

	/// <summary>
	/// Static, so every Start call appends five more default entries to the same list.
	/// </summary>
	public static List<SaveValue> values = new List<SaveValue>();
	public string savePath = "/game.save";

	void Start () {
	
		values.Add (new SaveValue ("health", "100"));
		values.Add (new SaveValue ("hunger", "100"));
		values.Add (new SaveValue ("thirst", "100"));
		values.Add (new SaveValue ("energy", "100"));
		values.Add (new SaveValue ("position", transform.position.ToString()));

		GameObject.Find ("Button").GetComponent<Button> ().onClick.AddListener (() => {
			saveGame(values);
		});

		// loadGame and saveGame rely on this full path having been set here first.
		savePath = Application.persistentDataPath+savePath;
		print ("path = "+savePath);
		if (!File.Exists (savePath)) {
			File.Create(savePath).Close();
			print ("Save created");
		} else {
			print ("Found existing save");
		}


	}
	public void loadGame() {
		string str = File.ReadAllText (savePath);
		// Splitting on "/" leaves a trailing empty entry, because every pair ends with "/".
		string[] values = base64Decode(str).Split ("/".ToCharArray ());
		foreach (string s in values) {
			print (s);
		}
		GameObject.Find ("Output").GetComponent<Text> ().text = str;
	}

	public void saveGame(List<SaveValue> values) {
		string data = string.Empty;
		foreach (SaveValue v in values) {
			data += v.key+"="+v.value+"/";
		}
		File.WriteAllText (savePath, base64Encode(data));
		loadGame ();
	}


	public string base64Encode(string plainText) {
		var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
		return System.Convert.ToBase64String(plainTextBytes);
	}
	
	public  string base64Decode(string base64EncodedData) {
		var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
		return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
	}

}

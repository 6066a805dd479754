/*
 * Shows up to four recent chat lines, newest on top, and removes each one five seconds after it
 * arrives. addMessage and Update change the parallel static lists messages and timers together.
 * Both then call refreshText to redraw the Text slots that Start collects from the Chat object's
 * children.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChatManager : MonoBehaviour {

	static Text[] chatMessages = new Text[4];
	static List<float> timers = new List<float>();
	static List<string> messages = new List<string>();

	// Use this for initialization
	void Start () {
		GameObject parent = GameObject.Find("Chat");
		for(int i = 0; i < parent.transform.childCount; i++){
			chatMessages[i] = parent.transform.GetChild(i).GetComponent<Text>();
		}
	}

	// Update is called once per frame
	void Update () {
		if(messages.Count == 0)
			return;
		for(int i = 0; i < timers.Count; i++){
			if(timers[i]<0){
				timers.RemoveAt(i);
				messages.RemoveAt(i);
				refreshText();
			}else{
				timers[i] -= Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// The newest message goes to slot 0: with messages a, b, c the slots read c, b, a and the
	/// fourth is blank.
	/// </summary>
	public static void refreshText(){
		foreach(Text text in chatMessages){
			text.text = string.Empty;
		}
		int i = 0;
		for(int j = messages.Count-1; j >= 0; j--){
			chatMessages[i].text = messages[j];
			i++;
		}
	}

	public static void addMessage(string message){
		if(messages.Count >= chatMessages.Length){
			messages.RemoveAt(0);
			timers.RemoveAt(0);
			messages.Add(message);
		}else{
			messages.Add(message);
		}
		timers.Add(5f);
		refreshText();
	}

}

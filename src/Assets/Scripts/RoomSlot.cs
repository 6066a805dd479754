/*
 * A room list entry. While pressed, it becomes MultiplayerMenu.selectedRoom, highlights itself and
 * resets the previously selected slot's colour to white.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomSlot : Button {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (IsPressed())
        {
            if (MultiplayerMenu.selectedRoom != null && MultiplayerMenu.selectedRoom != transform)
                MultiplayerMenu.selectedRoom.GetComponent<Image>().color = Color.white;
            MultiplayerMenu.selectedRoom = transform;
            transform.GetComponent<Image>().color = new Color(255, 244, 0);
            print("Selected");
        }
	}
}

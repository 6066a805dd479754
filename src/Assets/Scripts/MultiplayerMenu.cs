/*
 * Runs the multiplayer lobby screen. On Start it connects to Photon, and after joining the lobby
 * or on each room list update it rebuilds the list of RoomSlot entries from
 * PhotonNetwork.GetRoomList. RoomSlot presses set the static selectedRoom, which joinRoom reads to
 * get the room name, while createRoom picks the first free "Room N" name. Joining any room loads
 * the "Main" level. A message queued through displayMessage is shown once on Start, as in
 * MainMenu.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerMenu : MonoBehaviour {

    GameObject main;
    GameObject roomContent;
    GameObject connecting;
    public static Transform selectedRoom;
    float timer = 2;
    public static string messageToShow = string.Empty;
    public static GameObject messageBox;

	// Use this for initialization
	void Start () {
        main = GameObject.Find("Main");
        roomContent = GameObject.Find("Content1");
        // Because EnableDisable toggles, this hides an active Main panel, and OnConnectedToPhoton
        // toggles it back once connected.
        UIMethods.EnableDisable(main);
        GameObject.Find("createRoomBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            createRoom();
        });
        // The panel is hidden only after its button listener is attached, because Find cannot see
        // it once it is inactive.
        GameObject.Find("CreateRoom").SetActive(false);
        messageBox = GameObject.Find("MessageBox");
        if (messageToShow.Equals(string.Empty))
            messageBox.SetActive(false);
        else
        {
            messageBox.transform.GetChild(0).GetComponent<Text>().text = messageToShow;
            messageToShow = string.Empty;
        }
        connecting = GameObject.Find("Connecting");
        PhotonNetwork.autoJoinLobby = true;
        PhotonNetwork.ConnectUsingSettings("pixel-apocalypse-" + Settings.VERSION);
	}
	
	// Update is called once per frame
	void Update () {
        if (timer >= 10)
        {
            timer = 0;
        }
        timer += Time.deltaTime;
	}

    public void updateMaxPlayers(Slider slider)
    {
        // Shows the slider value, for example "Max Players [4]".
        GameObject.Find("maxPlayersText").GetComponent<Text>().text = "Max Players [" + slider.value + "]";
    }

    public void joinRoom()
    {
        if (selectedRoom == null)
            return;
        string room = selectedRoom.FindChild("Text").GetComponent<Text>().text;
        // Strips the " - count/max" suffix that loadRooms appends. LastIndexOf keeps names that
        // contain " - " themselves, so "Room 2 - 1/4" gives "Room 2".
        string name = room.Substring(0, room.LastIndexOf(" - "));
        print("Joining " + name);
        PhotonNetwork.JoinRoom(name);
    }

    RoomInfo getRoomByName(string name)
    {
        foreach (RoomInfo info in PhotonNetwork.GetRoomList())
        {
            if (info.name.Equals(name))
                return info;
        }
        return null;
    }

    void loadRooms()
    {
        GameObject.Find("noRooms").GetComponent<Text>().text = "Finding available rooms...";
        print("refresh found " + PhotonNetwork.GetRoomList().Length);
        // Old slots are destroyed before the list is rebuilt from the current room list.
        for (int i = 0; i < roomContent.transform.childCount; i++)
        {
            if (roomContent.transform.GetChild(i) != null)
                Destroy(roomContent.transform.GetChild(i).gameObject);
        }
        int num = 0;
        int height = 102;
        foreach (RoomInfo room in PhotonNetwork.GetRoomList())
        {
            // Each slot sits 100 units below the previous one, starting at -50, giving -50, -150,
            // -250 and so on.
            Transform slot = ((GameObject)Instantiate(Resources.Load("RoomSlot"), new Vector3(0, -50 + -100 * num, 0), new Quaternion(0, 0, 0, 0))).transform;
            slot.SetParent(roomContent.transform, false);
            slot.FindChild("Text").GetComponent<Text>().text = room.name + " - " + room.playerCount + "/" + room.maxPlayers;
            slot.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -50 + -100 * num, 0);
            height = Mathf.Abs(-50 + -100 * num);
            num++;
        }
        GameObject.Find("noRooms").GetComponent<Text>().text = string.Empty;
        if (num == 0)
            GameObject.Find("noRooms").GetComponent<Text>().text = "No Rooms Available";
    }

    void createRoom()
    {
        // Starts at the room count plus one and counts up until no listed room has that name. With
        // "Room 1" and "Room 3" listed, 3 is taken, so "Room 4" is created.
        int number = PhotonNetwork.GetRoomList().Length + 1;
        while (getRoomByName("Room " + number) != null)
            number++;
        PhotonNetwork.CreateRoom("Room " + number);
        // The string overload caches each object it finds, so the panels can be toggled back after
        // they become inactive.
        UIMethods.EnableDisable("CreateRoom");
        UIMethods.EnableDisable("Main");
        UIMethods.EnableDisable(connecting);
    }

    void OnJoinedRoom()
    {
        print("Joined room");
        PhotonNetwork.LoadLevel("Main");
    }

    void OnJoinedLobby()
    {
        print("Joined lobby");
        loadRooms();
    }

    void OnReceivedRoomListUpdate()
    {
        loadRooms();
    }

    void OnConnectedToPhoton()
    {
        GameObject.Find("Connecting").GetComponent<Animator>().SetTrigger("play");
        print("Connected to Photon with " + PhotonNetwork.GetPing() + "ms Ping");
        UIMethods.EnableDisable(main);
    }

    void OnFailedToConnectToPhoton()
    {
    }

    public static void displayMessage(string message)
    {
        messageToShow = message;
    }
}

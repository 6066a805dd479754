/*
 * Wires the main menu buttons to Photon. Singleplayer joins a random room in offline mode, and
 * multiplayer connects with a versioned app string and shows the multiplayer panel on success.
 * Joining or creating a room needs a nonblank name from its input field, and any joined room loads
 * the "Main" level. A static message set through displayMessage before this scene starts is shown
 * once in the message box at Start and then cleared; otherwise the box is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {

    public static GameObject messageBox;
    public static string messageToShow = string.Empty;
    public GameObject multiplayer;
    public GameObject main;

	// Use this for initialization
	void Start () {
        Application.targetFrameRate = 120;
        GameObject.Find("Singleplayer").GetComponent<Button>().onClick.AddListener(() => {
            PhotonNetwork.offlineMode = true;
            PhotonNetwork.JoinRandomRoom();
        });
        GameObject.Find("MultiplayerBtn").GetComponent<Button>().onClick.AddListener(() => {
            PhotonNetwork.autoJoinLobby = true;
            // Photon keeps clients with different version strings apart, so only builds sharing
            // Settings.VERSION see each other's rooms.
            PhotonNetwork.ConnectUsingSettings("pixel-apocalypse-" + Settings.VERSION);
        });
        GameObject.Find("JoinGame").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (GameObject.Find("Creator").GetComponent<InputField>().text.Length < 1)
            {
                messageBox.SetActive(true);
                messageBox.transform.GetChild(0).GetComponent<Text>().text = "Name cannot be blank";
            }
            else
                PhotonNetwork.JoinRoom(GameObject.Find("Creator").GetComponent<InputField>().text);
        });
        GameObject.Find("CreateGame").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (GameObject.Find("Username").GetComponent<InputField>().text.Length < 1)
            {
                messageBox.SetActive(true);
                messageBox.transform.GetChild(0).GetComponent<Text>().text = "Name cannot be blank";
            }
            else
            PhotonNetwork.CreateRoom(GameObject.Find("Username").GetComponent<InputField>().text, true, true, 4);
        });
        GameObject.Find("BackBtn").GetComponent<Button>().onClick.AddListener(() => {
            PhotonNetwork.Disconnect();
        });
        GameObject.Find("TwitterBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            Application.OpenURL("https://twitter.com/example_studio");
        });
        multiplayer.SetActive(false);
        // The box is looked up before it can be hidden, because GameObject.Find does not return
        // inactive objects; the static reference is what the handlers and callbacks later
        // reactivate.
        messageBox = GameObject.Find("MessageBox");
        if (messageToShow.Equals(string.Empty))
            messageBox.SetActive(false);
        else
        {
            messageBox.transform.GetChild(0).GetComponent<Text>().text = messageToShow;
            messageToShow = string.Empty;
        }
	}

    void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        // EnableDisable flips the current active state, so this swaps the connecting indicator and
        // main panel relative to how they stand now.
        UIMethods.EnableDisable(GameObject.Find("Connecting"));
        UIMethods.EnableDisable(main);
        // Only MaxCcuReached gets the "Server is full" text; every other cause shows the generic
        // message.
        if (cause.Equals(DisconnectCause.MaxCcuReached)) {
            messageBox.SetActive(true);
            messageBox.transform.GetChild(0).GetComponent<Text>().text = "Server is full";
        }
        else
        {
            messageBox.SetActive(true);
            messageBox.transform.GetChild(0).GetComponent<Text>().text = "Unable to connect to server";
        }
    }

    void OnConnectedToPhoton()
    {
        GameObject.Find("Connecting").GetComponent<Animator>().SetTrigger("play");
        print("Connected to Photon with " + PhotonNetwork.GetPing() + "ms Ping");
        UIMethods.EnableDisable(multiplayer);
    }

    void OnPhotonJoinRoomFailed()
    {
        messageBox.SetActive(true);
        messageBox.transform.GetChild(0).GetComponent<Text>().text = "Failed to join room";
    }

    void OnJoinedRoom()
    {
        print("Joined room");
        PhotonNetwork.LoadLevel("Main");
    }

    /// <summary>
    /// Stores the message for the next Start of this menu instead of showing it now.
    /// </summary>
    public static void displayMessage(string message)
    {
        messageToShow = message;
    }
}

/*
 * Runs the online menu on Steam lobbies: creating one, joining by id or invite, chat, and one card
 * per member, while starting the Netcode host or client to match. Lobby events are subscribed only
 * while the component is enabled. Entering a lobby stores it on LobbyManager, switches menus and
 * starts the client for non-owners, whereas the host starts when lobby creation succeeds.
 * StartGame has the host load the online scene for connected clients.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Netcode.Transports.Facepunch;
using Steamworks;
using Steamworks.Data;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SteamManager : MonoBehaviour //Manages Steamworks and it's menu
{
    public static SteamManager instance;
    [SerializeField]private string onlineScene;
    
    [SerializeField]private TMP_InputField messageInput;
    [SerializeField]private TextMeshProUGUI messagePrefab;
    [SerializeField]private GameObject chatField;
    
    [SerializeField]private GameObject cardField;
    [SerializeField]private GameObject cardPrefab;
    
    [SerializeField]private TMP_InputField lobbyIdInput;
    [SerializeField]private TextMeshProUGUI lobbyId;

    [SerializeField] private GameObject startButton;
    public TextMeshProUGUI startTxt;

    [SerializeField] public GameObject MainMenu, OnlineMenu, LobbyMenu;
    public GameObject loadingText;

    void Awake()
    {
        if (instance != null)
        {
            // A second copy removes only this component and leaves its GameObject in place.
            Destroy(this);
        }
        else
        {
            instance = this;
        }
    }
    
    void OnEnable()
    {
        SteamMatchmaking.OnLobbyCreated += SteamMatchmaking_OnLobbyCreated; //Subscribe to events
        SteamMatchmaking.OnLobbyEntered += SteamMatchmaking_OnLobbyEntered;
        SteamFriends.OnGameLobbyJoinRequested += SteamFriends_OnGameLobbyJoinRequested;
        SteamMatchmaking.OnChatMessage += ChatSent;
        SteamMatchmaking.OnLobbyMemberJoined += SteamMatchmaking_OnLobbyMemberJoined;
        SteamMatchmaking.OnLobbyMemberLeave += SteamMatchmaking_OnLobbyMemberLeave;
        if (MainMenu != null)
        {
            MainMenu.SetActive(false);
        }
    }

    void OnDisable()
    {
        if (lobbyIdInput != null)
        {
            lobbyIdInput.text = "";
        }

        if (loadingText != null)
        {
            loadingText.SetActive(false);
        }
        // Unsubscribing on disable stops the static Steam events from calling into a disabled or
        // destroyed menu.
        SteamMatchmaking.OnLobbyCreated -= SteamMatchmaking_OnLobbyCreated; //Unsubscribe to events
        SteamMatchmaking.OnLobbyEntered -= SteamMatchmaking_OnLobbyEntered;
        SteamFriends.OnGameLobbyJoinRequested -= SteamFriends_OnGameLobbyJoinRequested;
        SteamMatchmaking.OnChatMessage -= ChatSent;
        SteamMatchmaking.OnLobbyMemberJoined -= SteamMatchmaking_OnLobbyMemberJoined;
        SteamMatchmaking.OnLobbyMemberLeave -= SteamMatchmaking_OnLobbyMemberLeave;
    }

    void Update()
    {
        // Return opens the chat field, or sends its text when the field is already open.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            ToggleChatBox();
        }
    }

    async void SteamFriends_OnGameLobbyJoinRequested(Lobby _lobby, SteamId _steamId)
    {
       await _lobby.Join();
    }

    private async void SteamMatchmaking_OnLobbyEntered(Lobby _lobby)
    {
        // The lobby is stored before checkLobbyUI runs, because checkLobbyUI reads it to pick the
        // lobby menu.
        LobbyManager.instance.currentLobby = _lobby;
        lobbyId.text = "ID:" + (_lobby.Id.ToString());
        
        checkLobbyUI();

        // The creator is already host from OnLobbyCreated. Everyone else connects through the
        // Facepunch transport to the lobby owner's Steam id and gets a dimmed, disabled start
        // button.
        if (!NetworkManager.Singleton.IsHost)
        {
            NetworkManager.Singleton.gameObject.GetComponent<FacepunchTransport>().targetSteamId = _lobby.Owner.Id;
            NetworkManager.Singleton.StartClient();
            startButton.GetComponent<Button>().interactable = false;
            Color textColor = startTxt.color;
            textColor.a = 0.4f;
            startTxt.color = textColor;
        }
        else
        {
            startButton.GetComponent<Button>().interactable = true;
            Color textColor = startTxt.color;
            textColor.a = 1f;
            startTxt.color = textColor;
        }

        AddMessageToBox("Entered successfully.");
        
        // Every current member, including this user, gets a card; each card awaits its avatar
        // before the next one is created.
        if (LobbyManager.instance.currentLobby != null)
        {
            foreach (var member in LobbyManager.instance.currentLobby.Value.Members)
            {
                await CreateAPlayerCard(member.Name, member.Id);
            }
        }
    }

    private void SteamMatchmaking_OnLobbyCreated(Result _result, Lobby _lobby)
    {
        if (_result == Result.OK)
        {
            // Only a successful creation opens the lobby to others and starts hosting; on failure
            // nothing changes.
            _lobby.SetPublic();
            _lobby.SetJoinable(true);
            NetworkManager.Singleton.StartHost();
        }
    }

    private async void SteamMatchmaking_OnLobbyMemberJoined(Lobby _lobby, Friend _friend)
    {
        AddMessageToBox(_friend.Name + " has entered the lobby.");
        // Cards for later arrivals come from here, while members present on entry get theirs from
        // OnLobbyEntered.
        await CreateAPlayerCard(_friend.Name, _friend.Id);
    }

    void SteamMatchmaking_OnLobbyMemberLeave(Lobby _lobby, Friend _friend)
    {
        Debug.Log("A member left.");
        AddMessageToBox(_friend.Name + " left the lobby.");

        // Every card whose Steam id matches the member who left is removed.
        foreach (Transform child in cardField.transform)
        {
            if (child.GetComponent<PlayerInfo>().steamId == _friend.Id)
            {
                Destroy(child.gameObject);
            }
        }
    }

    void ToggleChatBox()
    {
        if (messageInput.gameObject.activeSelf)
        {
            // Empty text is not sent. After sending, the field is cleared but stays open. With no
            // lobby, the conditional call skips sending, yet the text is still cleared.
            if(String.IsNullOrEmpty(messageInput.text) == false)
            {
                LobbyManager.instance.currentLobby?.SendChatString(messageInput.text);
                messageInput.text = "";
            }
        }
        else
        {
            messageInput.gameObject.SetActive(true);
            // Selecting the field gives it keyboard focus, so typing can start immediately.
            EventSystem.current.SetSelectedGameObject(messageInput.gameObject);
        }
    }

    public async void HostLobby()
    {
        lobbyIdInput.text = "";
        // Six is the member limit passed to Steam; starting the host and changing menus happen in
        // the lobby created and entered callbacks.
        await SteamMatchmaking.CreateLobbyAsync(6);
        startButton.GetComponent<Button>().interactable = true;
    }

    public async void JoinLobbyWithId()
    {
        loadingText.SetActive(true);
        ulong _Id;
        // Non-numeric or empty input ends here with the loading text hidden.
        if (!ulong.TryParse(lobbyIdInput.text, out _Id))
        {
            loadingText.SetActive(false);
            return;
        }

        // Only lobbies returned by a search requiring at least one free slot can match, so a full
        // lobby is not found.
        Lobby[] lobbies = await SteamMatchmaking.LobbyList.WithSlotsAvailable(1).RequestAsync();
        
        foreach (var lobby in lobbies)
        {
            if (lobby.Id == _Id)
            {
                Debug.Log("found");
                // Joining raises OnLobbyEntered, which starts the client and switches menus.
                await lobby.Join();
                lobbyIdInput.text = "";
                return;
            }
        }

        // When nothing matches, the loading text is hidden again.
        loadingText.SetActive(false);
        return;
    }

    public void LeaveLobby()
    {
        LobbyManager.instance.currentLobby?.Leave();
        // Clearing the stored lobby before checkLobbyUI makes it show the online menu; shutting
        // down the network ends the host or client session.
        LobbyManager.instance.currentLobby = null;
        NetworkManager.Singleton.Shutdown();
        checkLobbyUI();
    }

    void checkLobbyUI()
    {
        if (LobbyManager.instance.currentLobby == null)
        {
            OnlineMenu.SetActive(true);
            LobbyMenu.SetActive(false);
        }
        else
        {
            OnlineMenu.SetActive(false);
            LobbyMenu.SetActive(true);
        }
    }

    public void CopyId()
    {
        // Copies the shown ID without its "ID:" prefix to the system clipboard, so it can be pasted
        // into the join field.
        TextEditor textEditor = new TextEditor {text = lobbyId.text.Replace("ID:", "")};
        textEditor.SelectAll();
        textEditor.Copy();
    }

    private void ChatSent(Lobby _lobby, Friend _friend, string _message)
    {
        AddMessageToBox(_friend.Name + ":" + _message);
    }

    public void AddMessageToBox(string _message)
    {
        TMP_Text message = Instantiate(messagePrefab.gameObject, chatField.transform).GetComponent<TextMeshProUGUI>();
        message.text = _message;
    }

    public async Task CreateAPlayerCard(string _name, ulong _Id)
    {
        GameObject card = Instantiate(cardPrefab.gameObject, cardField.transform);
        card.GetComponent<PlayerInfo>().steamName = _name;
        card.GetComponent<PlayerInfo>().steamId = _Id;
        Friend friend = new Friend(_Id);
        // Without an avatar, absent or not loaded yet, the card keeps its name and id but no picture.
        var image = await friend.GetMediumAvatarAsync();
        if (image == null) { return; }
        // The Steam avatar bytes are loaded as RGBA32 at the image's width and height, and Apply
        // uploads them to the GPU.
        Texture2D texture = new Texture2D((int) image.Value.Width, (int) image.Value.Height, TextureFormat.RGBA32, false);
        texture.LoadRawTextureData(image.Value.Data);
        texture.Apply();

        card.GetComponent<PlayerInfo>().DrawPp(texture);
    }

    public void ClearChat()
    {
        foreach (Transform messages in chatField.transform)
        {
            Destroy(messages.gameObject);
        }
    }

    public void ClearPlayerCards()
    {
        foreach (Transform cards in cardField.transform)
        {
            Destroy(cards.gameObject);
        }
    }

    public void StartGame()
    {
        if (NetworkManager.Singleton.IsHost)
        {
            // Loading through the network scene manager moves connected clients too, and its
            // completion is what OnlinePlayerSpawn waits on to spawn players.
            NetworkManager.Singleton.SceneManager.LoadScene(onlineScene, LoadSceneMode.Single);
        }
    }
}

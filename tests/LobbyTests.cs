/*
 * Exercises the online lobby flow from the main menu by driving the scene through the harness's
 * Run commands and then checking UI objects, the NetworkManager singleton and Steam lobby state.
 * The constructor starts "Main Menu" and opens the Online panel, so every test begins with the
 * online menu shown. Steam events such as invites, joins, leaves and chat lines come from "steam"
 * commands, and frames are advanced so their effects appear before the assertions. Chat messages
 * and player cards are checked through the text of objects found by name.
 */
using System.Linq;
using Netcode.Transports.Facepunch;
using Steamworks;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class LobbyTests : Harness
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this setup runs once per test.
    /// </summary>
    public LobbyTests()
    {
        Engine.Start("Main Menu");
        Run("frames 1", "click Online", "frames 1");
    }

    /// <summary>
    /// Collects the text of every TMP_Text whose object name matches exactly, such as each "Card
    /// Name"; the tests compare these as ordered arrays.
    /// </summary>
    static string[] Texts(string name) =>
        Object.FindObjectsOfType<TMP_Text>().Where(t => t.name == name).Select(t => t.text).ToArray();

    static NetworkManager Net => NetworkManager.Singleton;

    [Fact]
    public void OpeningHidesTheMainPanelAndClosingClearsTheIdAndTheLoadingText()
    {
        Assert.Null(Find("Main Panel"));
        // A non-numeric id must leave the Online Menu open.
        Run("type Lobby ID Input abc", "click Join");
        Assert.NotNull(Find("Online Menu"));
        // An id that matches no lobby must not leave the loading indicator showing.
        Run("type Lobby ID Input 123", "click Join");
        Assert.Null(Find("Loading"));
        // Turning the loading text on directly lets the test check that Back hides it.
        SteamManager.instance.loadingText.SetActive(true);
        Run("click Back");
        Assert.NotNull(Find("Main Panel"));
        Run("click Online");
        // An empty field on reopening shows that Back cleared the typed id.
        Assert.Equal("", Find<TMP_InputField>("Lobby ID Input").text);
        Assert.Null(Find("Loading"));
    }

    [Fact]
    public async System.Threading.Tasks.Task HostOpensAPublicLobbyOfSixAndShowsItsIdChatAndCard()
    {
        Run("click Host", "frames 2");
        var lobby = LobbyManager.instance.currentLobby.Value;
        // A lobby found with 5 free slots but not with 6 means six members in all, one of them the
        // host.
        Assert.Contains(lobby.Id.Value, (await SteamMatchmaking.LobbyList.WithSlotsAvailable(5).RequestAsync()).Select(l => l.Id.Value));
        Assert.Empty(await SteamMatchmaking.LobbyList.WithSlotsAvailable(6).RequestAsync());
        Assert.True(Net.IsHost);
        Assert.Equal("ID:" + lobby.Id, Find<TMP_Text>("Lobby ID").text);
        Assert.True(Find<Button>("Start").interactable);
        Assert.Equal(1, Find<TMP_Text>("Start").color.a);
        Assert.Equal(new[] { "Entered successfully." }, Texts("Message(Clone)"));
        Assert.Equal(new[] { System.Environment.UserName }, Texts("Card Name"));
        // The member's avatar is expected as a 64-pixel-wide texture.
        Assert.Equal(64, Find<Image>("Card Picture").sprite.texture.width);
    }

    [Fact]
    public void JoiningByIdTargetsTheOwnerStartsAClientAndShowsEveryMember()
    {
        var lobby = SteamService.OpenLobby("Bob");
        // Prefixing "1" gives an id of no existing lobby, so nothing is joined and no lobby is
        // recorded.
        Run("type Lobby ID Input 1" + lobby.Id, "click Join", "frames 1");
        Assert.Null(Find("Loading"));
        Assert.Null(LobbyManager.instance.currentLobby);

        Run("type Lobby ID Input " + lobby.Id, "click Join", "frames 2");
        // The transport must target the owner's Steam id rather than the lobby id, so the client
        // connects to the host.
        Assert.Equal(lobby.Owner.Id.Value, Find<FacepunchTransport>("Network").targetSteamId);
        Assert.True(Net.IsClient);
        Assert.False(Net.IsHost);
        Assert.False(Find<Button>("Start").interactable);
        // A non-host sees Start disabled and its label faded to alpha 0.4, against 1 for the host.
        Assert.Equal(0.4f, Find<TMP_Text>("Start").color.a);
        // The owner's card comes first, then the local member's.
        Assert.Equal(new[] { "Bob", System.Environment.UserName }, Texts("Card Name"));
    }

    [Fact]
    public void AnInviteJoinsThatLobby()
    {
        // An invite alone is enough to enter Carol's lobby and show the Lobby Menu.
        Run("steam invite Carol", "frames 2");
        Assert.Equal("Carol", LobbyManager.instance.currentLobby.Value.Owner.Name);
        Assert.NotNull(Find("Lobby Menu"));
    }

    [Fact]
    public async System.Threading.Tasks.Task MembersJoiningAndLeavingAreAnnouncedAndCarded()
    {
        Run("click Host", "frames 2", "steam join Dave", "frames 2");
        Assert.Contains("Dave has entered the lobby.", Texts("Message(Clone)"));
        Assert.Contains("Dave", Texts("Card Name"));
        Run("steam leave Dave", "frames 1");
        Assert.Contains("Dave left the lobby.", Texts("Message(Clone)"));
        Assert.DoesNotContain("Dave", Texts("Card Name"));

        // CreateAPlayerCard can also be called directly; the card keeps the given id, here 5.
        await SteamManager.instance.CreateAPlayerCard("Ghost", 5);
        Run("frames 1");
        Assert.Contains("Ghost", Texts("Card Name"));
        Assert.Contains(Object.FindObjectsOfType<PlayerInfo>(), card => card.steamId == 5);
    }

    [Fact]
    public void ReturnSendsTypedTextOnlyAndSelectsAHiddenBox()
    {
        // Return on an empty Message Input sends nothing, so only the entry message stays.
        Run("click Host", "frames 2", "keys Return", "frames 1", "keys", "frames 1");
        Assert.Single(Texts("Message(Clone)"));
        // Sent text appears as the sender's name, a colon and the text, the field is emptied, and
        // a remote line follows in arrival order.
        Run("type Message Input hi", "keys Return", "frames 1", "keys", "frames 1", "steam say Eve hello", "frames 1");
        Assert.Equal("", Find<TMP_InputField>("Message Input").text);
        Assert.Equal(new[] { "Entered successfully.", System.Environment.UserName + ":hi", "Eve:hello" }, Texts("Message(Clone)"));

        // With the input hidden, Return must still make the Message Input the EventSystem's
        // selected object.
        Find("Message Input").SetActive(false);
        Run("keys Return", "frames 1");
        Assert.Equal("Message Input", EventSystem.current.currentSelectedGameObject.name);
    }

    [Fact]
    public void CopyTakesTheIdAndLeaveShutsDownAndClears()
    {
        Run("click Host", "frames 2", "click Copy");
        var lobby = LobbyManager.instance.currentLobby.Value;
        Assert.Equal(lobby.Id.ToString(), GUIUtility.systemCopyBuffer);
        // Leaving must also empty the lobby's member list and remove all chat messages and player
        // cards.
        Run("click Leave", "frames 1");
        Assert.Empty(lobby.Members);
        Assert.False(Net.IsHost);
        Assert.NotNull(Find("Online Menu"));
        Assert.Null(Find("Lobby Menu"));
        Assert.Empty(Texts("Message(Clone)"));
        Assert.Empty(Object.FindObjectsOfType<PlayerInfo>());
    }

    [Fact]
    public void ColourSlidersTintThePreviewAndKeepAlpha()
    {
        var customize = Find<PlayerCustomize>("Network");
        // The alpha set here must survive slider changes, and green keeps its value of 1: Red 0.2
        // and Blue 0.6 give (0.2, 1, 0.6, 0.5).
        customize.playerColor.a = 0.5f;
        Run("slide Red 0.2", "slide Blue 0.6");
        Assert.Equal(new Color(0.2f, 1, 0.6f, 0.5f), customize.playerColor);
        Assert.Equal(customize.playerColor, Find<Image>("Player Preview").color);
    }
}

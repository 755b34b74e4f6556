/*
 * Holds a lobby member's Steam name, id and avatar for a player card in the online menu.
 */
using Steamworks;
using Steamworks.Data;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfo : MonoBehaviour //Information holder for the player in the online manu
{
    [SerializeField] private TMP_Text playerName;
    public string steamName;
    public ulong steamId;
    public GameObject pp;
    public float playerCollor;

    void Start()
    {
        // steamName is assigned right after the card is instantiated, before Start runs.
        playerName.text = steamName;
    }

    public void DrawPp(Texture2D steamTexture)
    {
        pp.GetComponent<Image>().sprite = Sprite.Create(steamTexture, new Rect(0, 0, steamTexture.width, steamTexture.height), new Vector2(0, 0));
    }
}

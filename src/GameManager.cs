/*
 * Loads saved options once in Awake and applies them: player placement from a save slot, skin,
 * language, vSync, antialiasing, timer visibility, volume sliders and key bindings. Update handles
 * the restart key, Escape menu navigation, capture of a new key during rebinding, and a return to
 * the main menu when a network session drops. Each option toggle flips its flag, applies it and
 * writes everything back through SaveSystem.SaveOptions. Pot triggers raise currentFullPot and
 * call checkIfTheGameEnds, which starts the end animation once the count equals potCount.
 */
using Steamworks;
using System;
using System.Linq;
using TMPro;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


[System.Serializable]
public class GameManager : MonoBehaviour
{
    public int skin;

    [SerializeField]
    private Sprite[] skinSprites;

    public Timer timer;
    public bool timerOpn;

    public CustomInputManager inputM;
    [SerializeField]
    GameObject escMenu;
    [SerializeField]
    GameObject opMenu;
    [SerializeField]
    GameObject localmMenu;
    [SerializeField]
    GameObject skinMenu;


    [SerializeField]
    GameObject vSimage;
    [SerializeField]
    GameObject AAimage;
    [SerializeField]
    GameObject Timerimage;
    [SerializeField]
    GameObject pbWind;
    [SerializeField]
    bool inputStarted = false;

    public Slider[] sliders;


    public GameObject[] players;
    public bool vSync;
    public bool AA;
    [SerializeField]
    TextMeshProUGUI[] pInputTexts;

    public float potCount;

    public string language;
    public float currentFullPot;

    string AM;
    [SerializeField]
    public AudioMixer MasterMixer;

    public GameObject LanguageWindow;

    void Awake()
    {
        GameData data = SaveSystem.LoadOptions();

        // With no save yet, the scene's current settings are written out as the first save, and
        // nothing else here is applied.
        if (data == null) { Save(); return; }


        skin = data.skin;

        if (players.Length != 0)
        {

            // Skin 2 with a single player uses its own slot, 10, instead of the per-count slots
            // below.
            if (skin == 2 && players.Length == 1)
            {
                // Returning on a null slot, here or in the loop below, also leaves language,
                // vSync, timer, antialiasing, sliders and key bindings unapplied.
                if (data.Local[10] == null) { return; }

                players[0].transform.position = new Vector2(data.Local[10].posX, data.Local[10].posY);
                players[0].transform.rotation = Quaternion.Euler(0f, 0f, data.Local[10].rotationZ);
                players[0].GetComponent<Rigidbody2D>().velocity = new Vector2(data.Local[10].velocityX, data.Local[10].velocityY);

            }
            else
            {
                if (players.Length == 1)
                {
                    // The skin sprite is applied only when there is a single player. Skin 1 also
                    // resets the tint to white.
                    players[0].GetComponent<SpriteRenderer>().sprite = skinSprites[skin];
                    if (skin == 1)
                    {

                        players[0].GetComponent<SpriteRenderer>().color = Color.white;
                    }
                }

                for (int i = 0; i < players.Length; i++)
                {
                    // Slots are grouped by player count, starting at n*(n-1)/2. One player uses
                    // slot 0, two use 1–2, three use 3–5 and four use 6–9.
                    if (data.Local[players.Length * (players.Length - 1) / 2 + i] == null) { return; }

                    players[i].transform.position = new Vector2(data.Local[players.Length * (players.Length - 1) / 2 + i].posX, data.Local[players.Length * (players.Length - 1) / 2 + i].posY);
                    players[i].transform.rotation = Quaternion.Euler(0f, 0f, data.Local[players.Length * (players.Length - 1) / 2 + i].rotationZ);
                    players[i].GetComponent<Rigidbody2D>().velocity = new Vector2(data.Local[players.Length * (players.Length - 1) / 2 + i].velocityX, data.Local[players.Length * (players.Length - 1) / 2 + i].velocityY);

                }
            }
        }



        language = data.selectedLanguage;



        if (!data.vSync) { vSync = false; QualitySettings.vSyncCount = 0; }
        else { vSync = true; QualitySettings.vSyncCount = 1; }

        vSimage.SetActive(vSync);



        timerOpn = data.timer;

        if (timer != null) { timer.gameObject.GetComponent<TextMeshProUGUI>().enabled = timerOpn; }
        if (Timerimage != null) { Timerimage.SetActive(timerOpn); }



        AA = data.AA;
        // cam may be absent in a scene. In that case the setting is only stored in AA.
        if (AA && cam != null)
        {
            cam.GetComponent<UniversalAdditionalCameraData>().antialiasing = AntialiasingMode.FastApproximateAntialiasing;
        }
        else if (cam != null)
        {
            cam.GetComponent<UniversalAdditionalCameraData>().antialiasing = AntialiasingMode.None;
        }
        AAimage.SetActive(AA);


        sliders[0].value = data.plySound;
        sliders[1].value = data.ambSound;
        sliders[2].value = data.musSound;



        // Each player owns three axes (3i, 3i+1, 3i+2) and five saved keys (pControls[5i..5i+4]).
        // Axes 3i and 3i+2 take a positive and a negative key; axis 3i+1 takes only a positive
        // one. With 13 axes the loop covers four players and leaves axis 12 for the extra binding.
        // For example, i=1, j=3 reads pControls[8] into axis 5's positive key.
        for (int i = 0; i < (inputM.axis.Count - 1) / 3; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                if (j == 0) { inputM.axis[3 * i].positiveKey = (KeyCode)System.Enum.Parse(typeof(KeyCode), data.pControls[j + i * 5]); }
                if (j == 1) { inputM.axis[3 * i].negativeKey = (KeyCode)System.Enum.Parse(typeof(KeyCode), data.pControls[j + i * 5]); }
                if (j == 2) { inputM.axis[1 + 3 * i].positiveKey = (KeyCode)System.Enum.Parse(typeof(KeyCode), data.pControls[j + i * 5]); }
                if (j == 3) { inputM.axis[2 + 3 * i].positiveKey = (KeyCode)System.Enum.Parse(typeof(KeyCode), data.pControls[j + i * 5]); }
                if (j == 4) { inputM.axis[2 + 3 * i].negativeKey = (KeyCode)System.Enum.Parse(typeof(KeyCode), data.pControls[j + i * 5]); }
            }
        }
        // Axis 12 is bound only when the save holds exactly 21 keys. Otherwise it keeps its
        // current key.
        if (data.pControls.Count() == 21)
        {
            inputM.axis[12].positiveKey = (KeyCode)System.Enum.Parse(typeof(KeyCode), data.pControls[20]);

        }



        // The labels follow the same five-per-player layout, and the last label shows axis 12.
        for (int i = 0; i < (pInputTexts.Length - 1) / 5; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                if (j == 0) { pInputTexts[j + i * 5].text = inputM.axis[3 * i].positiveKey.ToString(); }
                if (j == 1) { pInputTexts[j + i * 5].text = inputM.axis[3 * i].negativeKey.ToString(); }
                if (j == 2) { pInputTexts[j + i * 5].text = inputM.axis[1 + 3 * i].positiveKey.ToString(); }
                if (j == 3) { pInputTexts[j + i * 5].text = inputM.axis[2 + 3 * i].positiveKey.ToString(); }
                if (j == 4) { pInputTexts[j + i * 5].text = inputM.axis[2 + 3 * i].negativeKey.ToString(); }
            }
        }
        pInputTexts[pInputTexts.Length - 1].text = inputM.axis[12].positiveKey.ToString();




    }
    private void FixedUpdate()
    {
        // Axis values are refreshed on the fixed physics step.
        inputM.UpdateAxis();
    }

    [SerializeField]
    bool mainMenu;

    [SerializeField]
    Animator endAnimator;
    [SerializeField]
    GameObject cam;
    // Update is called once per frame
    void Update()
    {

        if (inputM.GetKeyUpped("Restart"))
        {
            // Restart works everywhere except the main menu and multiplayer. It first resets saved
            // game-mode data for potCount players, and Credits restarts into Single Player.
            if (SceneManager.GetActiveScene().name != "Main Menu")
            {
                if (SceneManager.GetActiveScene().name != "Multiplayer")
                {
                    ResetGameMode((int)potCount);
                    if (SceneManager.GetActiveScene().name == "Credits")
                    {
                        SceneManager.LoadScene("Single Player");
                    }
                    else
                    {
                        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                    }
                }
            }
        }

        // LeftAlt forces a save.
        if (Input.GetKeyDown(KeyCode.LeftAlt)) { Save(); }

        // Escape is ignored while a rebind key is awaited or while the language window is open.
        // Every accepted press saves.
        if (Input.GetKeyDown(KeyCode.Escape) && !inputStarted && !LanguageWindow.activeSelf)
        {


            if (!mainMenu)
            {
                if (escMenu.activeSelf) { escMenu.SetActive(false); }
                else if (opMenu.activeSelf) { escMenu.SetActive(true); opMenu.SetActive(false); }
                else { escMenu.SetActive(true); }
            }
            else
            {
                // In the main menu, Escape only backs out of the options, local and skin submenus
                // to escMenu.
                if (opMenu.activeSelf) { escMenu.SetActive(true); opMenu.SetActive(false); }
                if (localmMenu.activeSelf) { localmMenu.SetActive(false); escMenu.SetActive(true); }
                if (skinMenu.activeSelf) { escMenu.SetActive(true); skinMenu.SetActive(false); }

            }



            Save();
        }
        if (inputStarted)
        {
            if (Input.anyKey)
            {

                // Every KeyCode is polled, so if several are held, the one latest in enum order is
                // taken.
                foreach (KeyCode keys in Enum.GetValues(typeof(KeyCode)))
                {
                    if (Input.GetKey(keys))
                    {
                        key = keys;

                    }
                }
                // inputNo is 1-based, and 1–20 follow Awake's layout. For example, inputNo 9 = 4 +
                // 5·1 is player 1's fourth key, axis 5 positive. inputNo 21 is axis 12.
                for (int i = 0; i < (pInputTexts.Length - 1) / 5; i++)
                {
                    if (inputNo == 1 + i * 5) { inputM.axis[3 * i].positiveKey = key; }
                    if (inputNo == 2 + i * 5) { inputM.axis[3 * i].negativeKey = key; }
                    if (inputNo == 3 + i * 5) { inputM.axis[1 + 3 * i].positiveKey = key; }
                    if (inputNo == 4 + i * 5) { inputM.axis[2 + 3 * i].positiveKey = key; }
                    if (inputNo == 5 + i * 5) { inputM.axis[2 + 3 * i].negativeKey = key; }
                }
                if (inputNo == 21)
                {
                    inputM.axis[12].positiveKey = key;
                }

                // keyText must have been set through InputTextChange before the key press arrives.
                keyText.text = key.ToString();
                pbWind.SetActive(false);
                opMenu.SetActive(true);

                inputStarted = false;
                Save();
            }
        }

        if (GameObject.FindWithTag("Network") != null && !mainMenu)
        {
            // While a Network-tagged object exists outside the main menu, losing the client
            // connection tears it down and loads the main menu.
            if (!NetworkManager.Singleton.IsConnectedClient)
            {
                Debug.Log("Connection lost, returning to main menu...");
                Disconnect();
            }
        }

    }
    int inputNo;
    KeyCode key;
    TextMeshProUGUI keyText;
    /// <summary>
    /// Starts rebinding. Update captures the next key for slot inpNo and then saves.
    /// </summary>
    public void InputChange(int inpNo)
    {
        inputStarted = true;
        inputNo = inpNo;

    }

    public void InputTextChange(GameObject text)
    {
        keyText = text.GetComponent<TextMeshProUGUI>();

    }

    public void VsyncOption()
    {
        vSync = !vSync;

        vSimage.SetActive(vSync);

        if (vSync) { QualitySettings.vSyncCount = 1; }
        else { QualitySettings.vSyncCount = 0; }

        Save();


    }

    public void AntiAOption()
    {
        if (AA)
        {
            AA = false;
            if (cam != null)
            {
                cam.GetComponent<UniversalAdditionalCameraData>().antialiasing = AntialiasingMode.None;
            }
        }
        else
        {
            AA = true;
            if (cam != null)
            {
                cam.GetComponent<UniversalAdditionalCameraData>().antialiasing = AntialiasingMode.FastApproximateAntialiasing;
            }
        }
        AAimage.SetActive(AA);
        Save();

    }

    public void TimerOption()
    {
        timerOpn = !timerOpn;


        if (timer != null) { timer.gameObject.GetComponent<TextMeshProUGUI>().enabled = timerOpn; }
        if (Timerimage != null) { Timerimage.SetActive(timerOpn); }
        Save();
    }

    public void AudioMDet(string _AM)
    {
        AM = _AM;
    }

    public void AudioChange(Slider slider)
    {
        // AM names the mixer parameter chosen by AudioMDet. The slider value becomes decibels as
        // 20·log10(v), so 1 gives 0 dB and 0.1 gives −20 dB.
        MasterMixer.SetFloat(AM, Mathf.Log10(slider.value) * 20);

    }



    public void checkIfTheGameEnds()
    {
        // This runs after each pot entry, and the game ends once the entered count equals
        // potCount.
        if (currentFullPot == potCount) { EndGame(); }
    }

    public void Disconnect()
    {
        if (GameObject.FindWithTag("Network") != null) { Destroy(GameObject.FindWithTag("Network")); }
        SceneManager.LoadScene("Main Menu");
    }


    public void Save() { SaveSystem.SaveOptions(inputM, this); }
    public void Delete() { SaveSystem.DeleteData(); }

    public void ResetGameMode(int playercount)
    { SaveSystem.ResetGM(playercount); }

    void EndGame()
    {
        // The animator is enabled here, so the end animation starts only after this call. The
        // timer's time flag is then cleared.
        endAnimator.enabled = true;
        endAnimator.Play("EndAnim");
        if (timer != null)
        {
            timer.time = false;
        }
    }
}

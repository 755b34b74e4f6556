/*
 * Drives the main menu. On start it loads the saved options, swaps the new-game and continue
 * buttons for the saved skin, and greys out continue buttons whose save slots hold no progress.
 * Other methods load scenes, reset saved game-mode data, quit, and shut the Steam client down when
 * the application quits.
 */
using Steamworks;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using Unity.Netcode.Transports.UTP;
using UnityEngine.EventSystems;

public class Menumanager : MonoBehaviour
{


    public Button[] nwgmeBtns;

    public TextMeshProUGUI[] cntnTxts;
    public Button[] cntnBtns;






    public CustomInputManager CIM;
    public GameManager GM;

    GameData data_;
    // Start is called before the first frame update
    void Start()
    {
        data_ = SaveSystem.LoadOptions();




        saberSkinButtonHandler(data_.skin);

        CheckContinueButtons(data_);


    }

    public void SceneLoader(string scene)
    {


        SceneManager.LoadScene(scene);
    }

    public void ResetGameMode(int playercount)
    { SaveSystem.ResetGM(playercount); }

    public void ExitGame()
    {




        Application.Quit();



    }

    private void OnApplicationQuit()
    {


        // Shuts down the Steamworks client when the application exits.
        SteamClient.Shutdown();
    }

    public void saberSkinButtonHandler(int sNum)
    {
        // Skin 2 swaps in the alternate new-game button and continue button 4, which reads save
        // slot 10, in place of button 0.
        if (sNum == 2)
        {
            nwgmeBtns[1].gameObject.SetActive(true);
            nwgmeBtns[0].gameObject.SetActive(false);
            cntnBtns[4].gameObject.SetActive(true);
            cntnBtns[0].gameObject.SetActive(false);
        }
        else
        {
            nwgmeBtns[1].gameObject.SetActive(false);
            nwgmeBtns[0].gameObject.SetActive(true);
            cntnBtns[4].gameObject.SetActive(false);
            cntnBtns[0].gameObject.SetActive(true);
        }
    }


    private void CheckContinueButtons(GameData data)
    {
        if (data == null) { return; }
        // Slots map to buttons by player count, as in GameManager: slot 0 to button 0, 1–2 to
        // button 1, 3–5 to button 2, 6–9 to button 3, and 10 to button 4. A slot whose position
        // equals data.comp counts as empty.
        for (int i = 0; i < data.Local.Length; i++)
        {
            // Each slot overwrites its button's state, so within a group the highest slot decides.
            // If slot 1 is empty but slot 2 is not, button 1 ends up enabled.
            if (data.Local[i].posX == data.comp.posX && data.Local[i].posY == data.comp.posY)
            {
                if (i == 0)
                {
                    Color txtCol = cntnTxts[0].color;
                    // An unusable button has its text dimmed to 20% alpha as well as being made
                    // non-interactable.
                    txtCol.a = 0.2f;
                    cntnTxts[0].color = txtCol;


                    cntnBtns[0].interactable = false;

                }
                if (i > 0 && i < 3)
                {


                    Color txtCol = cntnTxts[1].color;
                    txtCol.a = 0.2f;
                    cntnTxts[1].color = txtCol;


                    cntnBtns[1].interactable = false;

                }
                if (i > 2 && i < 6)
                {


                    Color txtCol = cntnTxts[2].color;
                    txtCol.a = 0.2f;
                    cntnTxts[2].color = txtCol;

                    cntnBtns[2].interactable = false;

                }
                if (i > 5 && i < 10)
                {


                    Color txtCol = cntnTxts[3].color;
                    txtCol.a = 0.2f;
                    cntnTxts[3].color = txtCol;

                    cntnBtns[3].interactable = false;

                }
                if (i == 10)
                {


                    Color txtCol = cntnTxts[4].color;
                    txtCol.a = 0.2f;
                    cntnTxts[4].color = txtCol;


                    cntnBtns[4].interactable = false;

                }
            }
            else
            {
                if (i == 0)
                {
                    Color txtCol = cntnTxts[0].color;
                    // Restored to full opacity, so a previously dimmed button looks active again.
                    txtCol.a = 1f;
                    cntnTxts[0].color = txtCol;


                    cntnBtns[0].interactable = true;

                }
                if (i > 0 && i < 3)
                {

                    Color txtCol = cntnTxts[1].color;
                    txtCol.a = 1f;
                    cntnTxts[1].color = txtCol;

                    cntnBtns[1].interactable = true;

                }
                if (i > 2 && i < 6)
                {
                    Color txtCol = cntnTxts[2].color;
                    txtCol.a = 1f;
                    cntnTxts[2].color = txtCol;
                    cntnBtns[2].interactable = true;

                }
                if (i > 5 && i < 10)
                {
                    Color txtCol = cntnTxts[3].color;
                    txtCol.a = 1f;
                    cntnTxts[3].color = txtCol;
                    cntnBtns[3].interactable = true;

                }
                if (i == 10)
                {


                    Color txtCol = cntnTxts[4].color;
                    txtCol.a = 1f;
                    cntnTxts[4].color = txtCol;


                    cntnBtns[4].interactable = true;

                }
            }



        }

    }








}

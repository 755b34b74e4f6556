/*
 * Restores the saved skin choice by moving a highlight line, shows skin previews only for unlocked
 * achievements, and hides the skins button when none are unlocked. Button clicks call changeSkin,
 * which updates the GameManager, the menu and the save file in turn.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class SkinManager : MonoBehaviour
{
    [System.Serializable]
    public class SkinAchievement
    {
        public string name;
        public GameObject skinPrewObj;
    }

    public GameManager gM;
    public GameObject line;
    public Menumanager menuManager;
    public GameObject skinsButton;

    public GameObject[] skinPreviews;
    public SkinAchievement[] skinAchs;
    private void Start()
    {
        GameData loadData = SaveSystem.LoadOptions();
        if (loadData != null)
        {
            // Skin slots are 200 units apart, so saved skin 3 puts the line at x = 400 while y
            // stays unchanged.
            line.GetComponent<RectTransform>().anchoredPosition = new Vector2(200 * (loadData.skin-1), line.GetComponent<RectTransform>().anchoredPosition.y);
        }

        bool anySkinUnlocked = false;
        foreach (SkinAchievement ach in skinAchs)
        {
            if (SteamIntegration.instance.IsThisAchivementUnlocked(ach.name)) { anySkinUnlocked = true; ach.skinPrewObj.SetActive(true); }
            else { ach.skinPrewObj.SetActive(false); }
        }

        if(anySkinUnlocked) { skinsButton.SetActive(true); }
        else { skinsButton.SetActive(false); }
    }

    private void Update()
    {
        foreach(GameObject go in skinPreviews)
        {
            // Lowers each preview's z angle by 10 degrees per second, independent of frame rate.
            go.transform.rotation = Quaternion.Euler(0, 0, go.transform.rotation.eulerAngles.z + (-10f) * Time.deltaTime);
        }
    }

    public void changeSkin(int buttonNum)
    {
        line.GetComponent<RectTransform>().anchoredPosition = new Vector2(200 * (buttonNum-1), line.GetComponent<RectTransform>().anchoredPosition.y);
        gM.skin = buttonNum;
        menuManager.saberSkinButtonHandler(buttonNum);
        // Saving comes after gM.skin is set, so the new choice is what gets written.
        gM.Save();
    }
}

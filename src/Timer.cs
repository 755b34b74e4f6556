/*
 * Shows elapsed play time in the two single-player scenes by adding the current scene's run time
 * to a total loaded from the save data. Start picks which saved total applies based on the active
 * scene name, and FixedUpdate formats the total and writes the text while time is true.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
public class Timer : MonoBehaviour
{
    public float lastTime;
    public bool time;
    public TextMeshProUGUI timeText;

    private void Start()
    {
        // Scenes with other names keep lastTime at its inspector value.
        GameData loadData = SaveSystem.LoadOptions();

        if (SceneManager.GetActiveScene().name == "Single Player")
        {
            lastTime = loadData.lastTime;
        }
        if (SceneManager.GetActiveScene().name == "Single Player Saber")
        {
            lastTime = loadData.saberLastTime;
        }
    }
    void FixedUpdate()
    {
        if(time == true)
        {
            if (SceneManager.GetActiveScene().name == "Single Player")
            {
                float totalTime = Time.timeSinceLevelLoad + lastTime;
                // For a totalTime of 3725.5 this gives hours 1, minutes 2, seconds 5 and
                // milliseconds 500, shown as 01:02:05:500; hours wrap after 24.
                int hours = (int)(totalTime / 3600f) % 24;
                int minutes = (int)(totalTime / 60f) % 60;
                int seconds = (int)totalTime % 60;
                int milliseconds = (int)((totalTime - Mathf.Floor(totalTime)) * 1000f);
                string formattedTime = hours.ToString("D2") + ":" + minutes.ToString("D2") + ":" + seconds.ToString("D2") + ":" + milliseconds.ToString("D3");
                timeText.text = formattedTime;
            }
        }
        if (time == true)
        {
            // Uses the same formatting as above, but with the saber scene's saved total.
            if (SceneManager.GetActiveScene().name == "Single Player Saber")
            {
                float totalTime = Time.timeSinceLevelLoad + lastTime;
                int hours = (int)(totalTime / 3600f) % 24;
                int minutes = (int)(totalTime / 60f) % 60;
                int seconds = (int)totalTime % 60;
                int milliseconds = (int)((totalTime - Mathf.Floor(totalTime)) * 1000f);
                string formattedTime = hours.ToString("D2") + ":" + minutes.ToString("D2") + ":" + seconds.ToString("D2") + ":" + milliseconds.ToString("D3");
                timeText.text = formattedTime;
            }
        }
    }
}

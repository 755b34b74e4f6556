/*
 * Holds the state written to the JSON save: control bindings, graphics, audio and language
 * options, accumulated Single Player run times and per-mode player physics snapshots. SaveSystem
 * fills an instance through the Opt methods and GamePlayerPRV, copies a parsed save into a fresh
 * instance with MergeFromOldData, and clears one mode's snapshots with GameModeReset. Snapshots
 * for 1 to 4 players share Local in triangular blocks, and the last slot is kept for Single Player
 * Saber.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class GameData 
{
    /// <summary>
    /// Five bindings for each of four players fill slots 0–19, and slot 20 holds one shared
    /// binding.
    /// </summary>
    public string[] pControls = new string[21];

    public int skin = 0;
    public bool vSync;
    public bool timer;
    public float lastTime;
    public float saberLastTime;
    public float lastTimeAdded;
    public float saberLastTimeAdded;
    public bool AA;
    public float plySound = 1;
    public float ambSound = 1;
    public float musSound = 1;
    public string selectedLanguage;

    [System.Serializable]
    public class playerVal
    {
        public float posX = 6;
        public float posY;
        public float velocityX;
        public float velocityY;
        public float rotationZ;
    }
    public playerVal comp = new playerVal();
    /// <summary>
    /// Eleven slots: the block for n players starts at n*(n-1)/2, so 1 player uses 0, 2 use 1–2, 3
    /// use 3–5, 4 use 6–9, and slot 10 is the Saber snapshot.
    /// </summary>
    public playerVal[] Local = new playerVal[] { new playerVal(), new playerVal(), new playerVal(), new playerVal(), new playerVal(), new playerVal(), new playerVal(), new playerVal(), new playerVal(), new playerVal(), new playerVal()};

    public void OptControlData(CustomInputManager CIM)
    {
        // A parsed save may carry an array of another length, so it is replaced to keep indices up
        // to 20 valid.
        if (pControls.Length != 21)
        {
            pControls = new string[21];
        }
        // Axes come in groups of three per player; with 13 axes, (13-1)/3 gives 4 players, and
        // axis 12 supplies slot 20.
        for (int i = 0; i < (CIM.axis.Count - 1) / 3; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                if(j==0)
                    pControls[j+i*5] = CIM.axis[3 *i].positiveKey.ToString();
                if (j == 1)
                    pControls[j + i*5] = CIM.axis[3 *i].negativeKey.ToString();
                if (j == 2)
                    pControls[j + i*5] = CIM.axis[1+3 * i].positiveKey.ToString();
                if (j == 3)
                    pControls[j + i*5] = CIM.axis[2 + 3 * i].positiveKey.ToString();
                if (j == 4)
                    pControls[j + i*5] = CIM.axis[2 + 3 * i].negativeKey.ToString();
            }
            pControls[20] = CIM.axis[3 * 4].positiveKey.ToString();
        }
    }

    public void OptGraphData(GameManager GM)
    {
        vSync = GM.vSync;
        AA = GM.AA;
        timer = GM.timerOpn;
        skin = GM.skin;
        // lastTimeAdded is reset outside this scene, so a later load of the scene counts from zero
        // again.
        if (SceneManager.GetActiveScene().name == "Single Player")
        {
            // Adds only the time passed since the previous save in this level: saves at 30 s and
            // then 50 s add 30 and then 20, not 80.
            lastTime = lastTime + Time.timeSinceLevelLoad - lastTimeAdded;
            lastTimeAdded = Time.timeSinceLevelLoad;
        }
        else
            lastTimeAdded = 0;
        if (SceneManager.GetActiveScene().name == "Single Player Saber")
        {
            saberLastTime = saberLastTime + Time.timeSinceLevelLoad - saberLastTimeAdded;
            saberLastTimeAdded = Time.timeSinceLevelLoad;
        }
        else
            saberLastTimeAdded = 0;
    }

    public void OptAudioData(GameManager GM)
    {
        GM.MasterMixer.GetFloat("Player", out plySound);
        GM.MasterMixer.GetFloat("Ambiance", out ambSound);
        GM.MasterMixer.GetFloat("Music", out musSound);

        // Mixer values are in decibels; 10^(dB/20) turns them into linear volume, so 0 dB gives 1
        // and -20 dB gives 0.1.
        plySound = Mathf.Pow(10, plySound/20);
        ambSound = Mathf.Pow(10, ambSound/20);
        musSound = Mathf.Pow(10, musSound/20);
    }
    public void OptLanguageData(GameManager GM)
    {
        selectedLanguage = GM.language;
    }
    public void GamePlayerPRV(GameManager GM)
    {
        if (SceneManager.GetActiveScene().name == "Single Player Saber")
        {
            Local[10].posX = GM.players[0].transform.position.x;
            Local[10].posY = GM.players[0].transform.position.y;
            Local[10].rotationZ = GM.players[0].transform.rotation.eulerAngles.z;
            Local[10].velocityX = GM.players[0].GetComponent<Rigidbody2D>().velocity.x;
            Local[10].velocityY = GM.players[0].GetComponent<Rigidbody2D>().velocity.y;
        }
        else
        {
            for (int i = 0; i < GM.players.Length; i++)
            {
                // Writes into the block for the current player count; with 2 players the block
                // starts at 2*1/2 = 1, so slots 1 and 2.
                Local[GM.players.Length * (GM.players.Length - 1) / 2 + i].posX = GM.players[i].transform.position.x;
                Local[GM.players.Length * (GM.players.Length - 1) / 2 + i].posY = GM.players[i].transform.position.y;
                Local[GM.players.Length * (GM.players.Length - 1) / 2 + i].rotationZ = GM.players[i].transform.rotation.eulerAngles.z;
                Local[GM.players.Length * (GM.players.Length - 1) / 2 + i].velocityX = GM.players[i].GetComponent<Rigidbody2D>().velocity.x;
                Local[GM.players.Length * (GM.players.Length - 1) / 2 + i].velocityY = GM.players[i].GetComponent<Rigidbody2D>().velocity.y;
            }
        }
    }
    public void MergeFromOldData(GameData oldData)
    {
        // Arrays and playerVal objects are assigned by reference, so the result shares them with
        // oldData.
        pControls = oldData.pControls;
        skin = oldData.skin != 0 ? oldData.skin : 0;
        comp = oldData.comp;
        for (int i = 0; i < Local.Length; i++)
        {
            // A parsed Local shorter than 11 leaves the remaining slots as fresh defaults instead
            // of reading past its end.
            if (i < oldData.Local.Length)
            {
                Local[i] = oldData.Local[i];
            }
            else
            {
                Local[i] = new playerVal();
            }
        }
        vSync = oldData.vSync;
        AA = oldData.AA;
        timer = oldData.timer;
        lastTime = oldData.lastTime;
        lastTimeAdded = oldData.lastTimeAdded;
        saberLastTime = oldData.saberLastTime != 0 ? oldData.saberLastTime : 0;
        saberLastTimeAdded = oldData.saberLastTimeAdded != 0 ? oldData.saberLastTimeAdded : 0;
        ambSound = oldData.ambSound;
        plySound = oldData.plySound;
        musSound = oldData.musSound;
        selectedLanguage = oldData.selectedLanguage;
    }
    public void GameModeReset(int pN) {
        // Skin 2 with one player clears slot 10 and the Saber timers instead of slot 0 and the
        // Single Player timer.
        if (skin == 2 && pN == 1)
        {
            Local[10].posX = 6;
            Local[10].posY = 0;
            Local[10].rotationZ = 0;
            Local[10].velocityX = 0;
            Local[10].velocityY = 0;
            saberLastTime = 0;
            saberLastTimeAdded = 0;
        }
        else
        {
            for (int i = 0; i < pN; i++)
            {
                // Same triangular indexing as GamePlayerPRV; posX 6 matches the playerVal default.
                Local[pN * (pN - 1) / 2 + i].posX = 6;
                Local[pN * (pN - 1) / 2 + i].posY = 0;
                Local[pN * (pN - 1) / 2 + i].rotationZ = 0;
                Local[pN * (pN - 1) / 2 + i].velocityX = 0;
                Local[pN * (pN - 1) / 2 + i].velocityY = 0;
            }
            // The Single Player run time is cleared only by a one-player reset.
            if (pN == 1)
            {
                lastTime = 0;
                lastTimeAdded = 0;
            }
        }
    }
}

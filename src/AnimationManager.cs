using UnityEngine;
using UnityEngine.SceneManagement;

public class AnimationManager : MonoBehaviour
{
	public GameManager GM;
	public GameObject obj;
	public string scene;
	
	public string ach;
	public Achivements Achiev;


	public void ObjEnable()
	{
		obj.SetActive(true);
	}

	public void EndAhiev()
	{
		Achiev.Ach(ach);

		// Achievement 5 needs a total Single Player run time under 600 s; LoadOptions returns null
		// when no save exists, and then neither saved check applies.
		GameData data = SaveSystem.LoadOptions();
		if (data != null && Time.timeSinceLevelLoad + data.lastTime < 600)
		{
			Achiev.Ach("ACHIEVEMENT_5");
		}
		if (GM.potCount > 3)
		{
		    Achiev.Ach("ACHIEVEMENT_6");
        }
        if (data != null && data.skin == 2)
        {
            Achiev.Ach("ACHIEVEMENT_7");
        }
    }

    public void ObjDisable()
	{
		obj.SetActive(false);
	}
	
	public void SceneLoader()
	{
        SceneManager.LoadScene(scene);
	}
	
	public void SceneNameChanger(string sName)
	{
		scene = sName;
	}
	public void ExitGame()
	{
		GM.Disconnect();
	}
}

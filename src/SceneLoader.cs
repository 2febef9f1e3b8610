using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the home and fight scenes; the first copy lives across scene loads.
/// </summary>
public class SceneLoader : MonoBehaviour
{
	public static SceneLoader Instance;

	public SceneType CurrentSceneType
	{
		get { return System.Enum.Parse<SceneType>(SceneManager.GetActiveScene().name); }
	}

	void Awake()
	{
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void LoadHomeScene()
	{
		SceneManager.LoadScene("home_scene");
	}

	public void LoadFightScene()
	{
		SceneManager.LoadScene("fight_scene");
	}
}

using UnityEngine;
using UnityEngine.SceneManagement;

public class ReloadScene : MonoBehaviour
{


    // Start is called before the first frame update
    void Start()
    {
		// The socket is closed before objects are destroyed and scenes reloaded.
		Engine.Main.DisconnectSocket();
		DeleteAll();
        // Unload all scenes
        UnloadAllScenesExcept("Reload");

        // Load the first scene
        SceneManager.LoadScene(0);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void DeleteAll()
    {
        GameObject[] allObjects = Object.FindObjectsOfType<GameObject>();
        foreach (GameObject obj in allObjects)
        {
            // Tween engine objects are kept so tweening still works after the reload.
            if (obj.name != "[DOTween]" && obj.name != "~LeanTween")
                Object.Destroy(obj);
        }
    }
    private void UnloadAllScenesExcept(string sceneName)
    {
        // The count is read once before the loop starts unloading.
        int sceneCount = SceneManager.sceneCount;
        for (int i = 0; i < sceneCount; i++)
        {
            Scene scene = SceneManager.GetSceneAt(i);
            print(scene.name);
            if (scene.name != sceneName)
            {
                SceneManager.UnloadSceneAsync(scene);
            }
        }
    }
}

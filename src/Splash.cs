/*
 * Startup: requests the SelectMode scene, sets the first ad no earlier than 300 s after start,
 * applies the ambient color and loads audio preferences. Any failure in loading the preferences is
 * logged and rethrown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour
{
    public AmbientColorControler ColorControler;
    
    private void Start()
    {
        SceneManager.LoadScene("SelectMode");
        GlobalsVariables.NextAdTime = Time.realtimeSinceStartup + 300f;
        ColorControler.ApplyColor();
        try
        {
            SaveManager.LoadAudioPreferences();
        }
        catch (System.Exception e)
        {
            System.Console.WriteLine(e);
            throw;
        }
    }

    private void Update()
    {
        
    }
}

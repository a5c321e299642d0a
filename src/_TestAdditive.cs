/*
 * On Awake, additively loads the GlobalParams.LEVELS_PLAY scene when it is not loaded yet, so it
 * runs alongside the current scene.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class _TestAdditive : MonoBehaviour
{
    private void Awake()
    {
        if (SceneManager.GetSceneByName(GlobalParams.LEVELS_PLAY).isLoaded==false)
        {
            SceneManager.LoadScene(GlobalParams.LEVELS_PLAY, LoadSceneMode.Additive);
           
        }
    }
}

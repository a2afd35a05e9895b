/*
 * Mirrors the E and Return keys into two shared BoolVariables each frame, and once both are held
 * together starts loading SampleScene a single time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets.Scripting.Variables;

public class Manager : MonoBehaviour
{
    public BoolVariable leftClicked;
    public BoolVariable rightClicked;
    private bool done = false;


    private void Update()
    {
        if (done)
            return;

        leftClicked.Value = Input.GetKey(KeyCode.E);
        rightClicked.Value = Input.GetKey(KeyCode.Return);

        if(leftClicked.Value && rightClicked.Value)
        {
            StartCoroutine(LoadSampleScene());
            // Stops further polling so the load starts only once.
            done = true;

        }
    }
    /// <summary>
    /// Loads in the background with activation held back for one second, then activates and waits
    /// until loading finishes.
    /// </summary>
    IEnumerator LoadSampleScene()
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("SampleScene");
        asyncLoad.allowSceneActivation = false;
        yield return new WaitForSeconds(1f);
        asyncLoad.allowSceneActivation = true;
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }
}

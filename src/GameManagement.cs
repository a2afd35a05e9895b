/*
 * Runs the match loop: resets shared flags and starts the schedule and team managers, advances
 * schedules every frame, pauses on Escape, freezes time and records the winners when the team
 * manager reports the game over, and offers restart, quit and unpause actions.
 */
using Assets.Scripting.Variables;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManagement : MonoBehaviour
{
    public ScheduleManager schedules;
    public TeamContainer teamsManager;
    public BoolVariable paused;
    public BoolVariable gameOver;
    public BoolVariable WinL;
    public BoolVariable WinR;
    void Start()
    {
        // Time scale is restored here because pause and game over leave it at 0 when the scene is
        // reloaded.
        Time.timeScale = 1;
        schedules.Start();
        teamsManager.Start();
        this.gameOver.Value = false ;
        WinL.Value = false ;
        WinR.Value = false ;
        paused.Value = false ;

    }

    void Update()
    {
        // Scaled time is passed, so schedules stop while time is frozen.
        schedules?.update(Time.deltaTime);
        if (Input.GetKey(KeyCode.Escape))
        {
            paused.Value = true;
            Time.timeScale = 0;
            // Returning skips the game-over check on frames where Escape is held.
            return;
        }
        if (teamsManager.IsOver())
        {
            gameOver.Value = true;
            WinL.Value = teamsManager.WinL();
            WinR.Value = teamsManager.WinR();
            Time.timeScale = 0;
        }
    }

    public void ReatartScene()
    {
        StartCoroutine(LoadSampleScene());
    }

    public void Quit()
    {
        Application.Quit();
    }
    public void Unpause()
    {
        Time.timeScale = 1;
        paused.Value = false;
    }
    IEnumerator LoadSampleScene()
    {
        // The scene is loaded by name without blocking the current frame.
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("SampleScene");

        // Wait until the asynchronous scene fully loads
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }
}

/*
 * Runs the match clock and scoring. It counts timeLeft down from 180 seconds and shows it as m:ss.
 * The match ends when time runs out or either score reaches 3, which saves both scores to
 * PlayerPrefs and loads the Result scene. Once per second it also services the refreshGrid and
 * newUnit flags raised by Building and Drag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ControlCenter : MonoBehaviour
{
    public bool refreshGrid, newUnit;
    private float myTimer;
    public float timeLeft = 180;
    private Text timeLeftText;
    private int repeat, repeatTwo;
    public int blueScore, redScore;

    void Start()
    {
        timeLeftText = GameObject.Find("TimeLeftText").GetComponent<Text>();        
    }

    void Update()
    {
        myTimer += Time.deltaTime;
        timeLeft -= Time.deltaTime;
        // The check runs every frame, so GameOver is called again on each frame until the scene
        // change takes effect.
        if (timeLeft < 0 || blueScore == 3 || redScore == 3) //Fim de Jogo
        {
            GameOver();
        }
        else
        {
            int minutes = Mathf.FloorToInt(timeLeft / 60);
            // At timeLeft 125.7 this gives minutes 2 and seconds 5, shown as "2:05".
            int seconds = Mathf.FloorToInt(timeLeft % 60);
            timeLeftText.text = minutes.ToString("0") + ":" + seconds.ToString("00");
        }
        if(myTimer >= 1)
        {
            myTimer = 0;
            // refreshGrid is never cleared here, so once set the Grid is rebuilt on every second
            // tick, about every two seconds.
            if(refreshGrid)
            {
                repeat++;
                if (repeat >= 2)
                {
                    repeat = 0;
                    GetComponent<Grid>().RefreshGrid();
                }
            }
            if(newUnit)
            {
                repeatTwo++;
                // newUnit is cleared after two one-second ticks.
                if(repeatTwo >= 2)
                {
                    repeatTwo = 0;
                    newUnit = false;
                }
            }
        }
    }

    private void GameOver()
    {
        PlayerPrefs.SetInt("playerScore", blueScore);
        PlayerPrefs.SetInt("cpuScore", redScore);

        SceneManager.LoadScene("Result");
    }
}

/*
 * Shows the result screen after a match. In Awake it reads both scores from PlayerPrefs, turns on
 * one crown per point, and plays or pauses the music based on the player's setting. It then shows
 * a title and adds gold to the saved progress: 30 for a win, 10 for a draw and 2 for a loss. A win
 * while the player holds fewer than four chests also adds a random chest and saves it.
 * LoadMainMenu returns to the Menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class FinalGameController : MonoBehaviour
{
    public Image reward;
    public Text playerName;
    public Transform cpuCrowns;
    public Transform playerCrowns;
    public Text title;
    public Text gold;

    public AudioSource audio;
    private DataController dataController;
    private ChestData playerChests;
    private PlayerProgress playerProgress;

    private void Awake()
    {
        dataController = FindObjectOfType<DataController>();
        playerProgress = dataController.GetPlayerProgress();
        playerChests = dataController.GetCurrentPlayerChests();

        // Accepts both "true" and "True" because the flag is a string.
        if (playerProgress.isMusicEnabled.ToString() == "true" || playerProgress.isMusicEnabled.ToString() == "True")
        {
            audio.Play();
        }
        else
        {
            audio.Pause();

        }
        int playerScore = PlayerPrefs.GetInt("playerScore");
        int cpuScore = PlayerPrefs.GetInt("cpuScore");

        // A score of n turns on crown children 0 to n-1, so a score cannot be higher than the
        // crown container's child count.
        for (int i = 0; i < cpuScore; i++)
        {
            cpuCrowns.GetChild(i).gameObject.SetActive(true);
        }

        for (int i = 0; i < playerScore; i++)
        {
            playerCrowns.GetChild(i).gameObject.SetActive(true);
        }

        if (playerScore > cpuScore)
        {
            title.text = "You win";
            gold.text = "+ 30";

            // The new total is the stored gold plus the reward, and it goes through SetPlayerGold
            // so it is written to PlayerPrefs.
            dataController.SetPlayerGold(playerProgress.gold + 30);

        }
        else if (playerScore == cpuScore)
        {
            title.text = "Draw";
            gold.text = "+ 10";

            dataController.SetPlayerGold(playerProgress.gold + 10);

        }
        else
        {
            title.text = "You lose";
            gold.text = "+ 2";

            dataController.SetPlayerGold(playerProgress.gold + 2);


        }

        // The chest cap is checked before adding, so the list can grow to four at most this way:
        // at 3 chests one more is added, at 4 none is.
        if (playerScore > cpuScore && playerChests.chests.Count < 4)
        {
            // The int overload of Random.Range excludes its upper bound, so the type is 0, 1 or 2.
            int randomKey = UnityEngine.Random.Range(0, 3);

            Chest chest = new Chest
            {
                id = Guid.NewGuid().ToString(),
                type = randomKey
            };

            if (randomKey == 0)
            {
                chest.name = "bronze";
            }
            else if (randomKey == 1)
            {
                chest.name = "silver";
            }
            else if (randomKey == 2)
            {
                chest.name = "gold";
            }
            playerChests.chests.Add(chest);

            dataController.SaveChests();

            // The chest name doubles as the sprite's path under Resources.
            reward.sprite = Resources.Load<Sprite>(chest.name);

        }
        else
        {
            reward.sprite = Resources.Load<Sprite>("sad");
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void LoadMainMenu()
    {
        SceneManager.LoadScene("Menu");
    }
}

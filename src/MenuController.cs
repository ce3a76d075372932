/*
 * Drives the menu scene. It fills the player labels and audio toggles from saved progress and
 * starts the battle only when the deck is ready. It also switches scenes and writes the name and
 * audio choices back through DataController. Awake caches the progress and deck once, so later
 * checks read those cached objects. A toast coroutine shows messages for a few seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour {
    private DataController dataController;
    private CollectionData playerDeck;
    private PlayerProgress playerProgress;

    public GameObject ToastText;
    public Text playerName;
    public Text playerGold;
    public Text playerLevel;
    public Toggle musicToggle;
    public Toggle sfxToggle;
    public AudioSource audio;
    bool isMusicEnabled;
    bool cancelGame = false;
    void Awake () {
        dataController = FindObjectOfType<DataController>();
        playerProgress = dataController.GetPlayerProgress();
        playerDeck = dataController.GetCurrentPlayerDeck();
        // Only playerName is checked; the other labels and toggles are assumed to be assigned
        // whenever it is.
        if(playerName != null)
        {
            playerName.text = playerProgress.name;
            playerGold.text = playerProgress.gold.ToString();
            playerLevel.text = ("Level " + playerProgress.level.ToString());
            // The setting is compared as text in either casing; any other value turns the toggle
            // off.
            if (playerProgress.isMusicEnabled.ToString() == "true" || playerProgress.isMusicEnabled.ToString() == "True")
            {
                musicToggle.isOn = true;
            }
            else
            {
                musicToggle.isOn = false;
            }
            if (playerProgress.isSfxEnabled.ToString() == "true" || playerProgress.isSfxEnabled.ToString() == "True")
            {
                sfxToggle.isOn = true;
            }
            else
            {
                sfxToggle.isOn = false;
            }
        }

    

    }
    void Update()
    {

    }
    public void LoadBattleField()
    {
        // A deck needs at least six cards; with five, a toast explains this and the scene stays.
        if (playerDeck.collection.Count >= 6)
        {
            SceneManager.LoadScene("Battlefield");
        }
        else
        {
            StartCoroutine(ShowMessage("Please select your deck before start. You need to choose 6 cards."));
        }
        
    }

    public void LoadMainMenu()
    {
        SceneManager.LoadScene("Menu");
    }

    public void LoadCredits()
    {
        SceneManager.LoadScene("Credits");
    }

    public void OpenKeyboard()
    {
        // Opens with empty text and the default layout, with autocorrection, multiline, secure and
        // alert input all off. The returned keyboard is not kept.
        TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default, false, false, false, false);
    }

    public void ToggleCancelGame(GameObject obj)
    {
        // The flag, not obj's own state, decides the result, so obj stays in step only if it
        // changes through this method alone.
        cancelGame = !cancelGame;
        obj.SetActive(cancelGame);
        
    }

    public void ChangeName(InputField input)
    {
        // The label takes the name once SetPlayerName has stored input.text.
        this.dataController.SetPlayerName(input.text);
        this.playerName.text = this.playerProgress.name;
    }

    public void ToggleIsActive(GameObject obj)
    {
        obj.SetActive(!obj.activeSelf);
    }

    public void EnableDisableAudio()
    {
        // Stores the toggle as "True" or "False", which is the text the effect checks elsewhere
        // accept.
        this.dataController.SetPlayerIsMusicEnabled(this.musicToggle.isOn.ToString());
        if (this.musicToggle.isOn)
        {
            audio.Play();
        }
        else
        {
            audio.Pause();
        }
    }
    public void EnableDisableSFX()
    {
        this.dataController.SetPlayerIsSfxEnabled(this.sfxToggle.isOn.ToString());
    }
    IEnumerator ShowMessage(string message, float delay = 3)
    {        
        ToastText.GetComponentInChildren<Text>().text = message;
        ToastText.SetActive(true);
        yield return new WaitForSeconds(delay);
        ToastText.SetActive(false);
    }
}

/*
 * On Awake, reads the stored music setting through the scene's DataController and plays or pauses
 * the assigned AudioSource. The setting is compared as text, so "true" and "True" both count as
 * enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AudioController : MonoBehaviour
{
    private DataController dataController;
    private PlayerProgress playerProgress;
    public AudioSource audio;

    private void Awake()
    {
        dataController = FindObjectOfType<DataController>();
        playerProgress = dataController.GetPlayerProgress();
        if (playerProgress.isMusicEnabled.ToString() == "true" || playerProgress.isMusicEnabled.ToString() == "True")
        {
            audio.Play();
        }
        else
        {
            audio.Pause();
        }
    }
}

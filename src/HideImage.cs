using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HideImage : MonoBehaviour {

    public Image imageToHide;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Inverted logic: true hides the image and false shows it.
    /// </summary>
    public void ShowHideImage(bool value)
    {
        if(value == true)
        {
            imageToHide.enabled = false;
        }
        else if(value == false)
        {
            imageToHide.enabled = true;
        }
    }
}

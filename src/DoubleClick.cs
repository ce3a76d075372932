/*
 * Turns a double click on the button into a switch between the AI and a second human player for
 * the red deck. Clicks are counted, and the first one starts a timed check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DoubleClick : MonoBehaviour {

    public GameObject redDeck;
    public IARedTeam IARedTeam;
    public float clickTimer = 0.5f;
    int counter = 0;

	void Start () {
        transform.GetComponent<Button>().onClick.AddListener(buttonListener);
	}
	
	void buttonListener()
    {
        counter++;
        if (counter == 1) {StartCoroutine ("doubleClickEvent");}
    }

    IEnumerator doubleClickEvent()
    {
        // Clicks that arrive during this wait raise counter; two or more mean a double click.
        yield return new WaitForSeconds(clickTimer);
        if (counter > 1)
        {
            // The z position marks the state: near -500 the deck is hidden and near -100 it is
            // shown. Between -490 and -110 neither branch runs.
            if (redDeck.transform.localPosition.z < -490)
            {
                // Activamos el jugador 2
                IARedTeam.isIAEnabled = false;
                redDeck.transform.localPosition = new Vector3(0, 0, -100);
                redDeck.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                redDeck.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                
            }
            else if (redDeck.transform.localPosition.z > -110)
            {
                IARedTeam.isIAEnabled = true;
                // Desactivamos el jugador 2
                redDeck.transform.localPosition = new Vector3(0, 0, -500);
                redDeck.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                redDeck.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            }
        }
        yield return new WaitForSeconds(0.05f);
        // Resetting after a short extra delay lets the next click start a fresh check.
        counter =0; 
    }

}

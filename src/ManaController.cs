/*
 * Fills the blue and red mana bars over time and shows each as a whole number from 0 to 10. Both
 * bars start at manaAtStart. The R and B keys switch the red AI off or on, and move the red deck
 * UI to a different depth at the same time. The red bar's fill is also what IARedTeam reads to
 * decide when to play a card.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManaController : MonoBehaviour
{
    public GameObject blueDeck;
    public Text blueManaText;
    public Image blueManaImage;
    public GameObject redDeck;
    public Text redManaText;
    public Image redManaImage;
    public IARedTeam IARedTeam;

    public float timePerMana = 2.8f;
    public float manaAtStart = 5;

    // Start is called before the first frame update
    private void Start()
    {
        blueManaText.text = manaAtStart.ToString();
        // With the default of 5, the fill starts at 0.5 and the text at "5".
        blueManaImage.fillAmount = manaAtStart / 10;

        redManaText.text = manaAtStart.ToString();
        redManaImage.fillAmount = manaAtStart / 10;

    }

    // Update is called once per frame
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            IARedTeam.isIAEnabled = false;
            redDeck.transform.localPosition = new Vector3(0,0,-100);
            // Setting both offsets to zero stretches the red deck's rect to its anchors after the
            // position change.
            redDeck.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            redDeck.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        } else if (Input.GetKeyDown(KeyCode.B))
        {
            IARedTeam.isIAEnabled = true;
            redDeck.transform.localPosition = new Vector3(0, 0, -500);
            redDeck.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            redDeck.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        }

        // Each second adds 1 / (10 * timePerMana) to the fill. With 2.8 that is one mana every 2.8
        // s and a full bar in 28 s; Image keeps fillAmount between 0 and 1.
        blueManaImage.fillAmount += Time.deltaTime / (10 * timePerMana);
        // The text is rounded down, so a fill of 0.57 shows "5".
        blueManaText.text = Mathf.FloorToInt(blueManaImage.fillAmount * 10).ToString();

        redManaImage.fillAmount += Time.deltaTime / (10 * timePerMana);
        redManaText.text = Mathf.FloorToInt(redManaImage.fillAmount * 10).ToString();
    }
}

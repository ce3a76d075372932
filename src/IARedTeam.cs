/*
 * Plays the red side's cards automatically while isIAEnabled is set. On each frame where the red
 * mana bar is above nine tenths, it picks a deck position and triggers the Drag component on the
 * child at that index by calling OnDrag and then OnEndDrag with null event data. A type 1 card in
 * the first four deck slots is preferred; otherwise it chooses a random slot from 0 to 2 whose
 * card type is not 4 or 5.
 */
using UnityEngine;
using UnityEngine.UI;

public class IARedTeam : MonoBehaviour
{
    public Image redManaImage;
    public CycleController controller;
    private int side;
    private int giantPos;
    public bool isIAEnabled = true;

    private CollectionData currentDeck;

    // Start is called before the first frame update
    private void Start()
    {
        // Reads the deck from the CycleController once at start, so a later change to that field
        // is not seen here.
        currentDeck = controller.currentDeck;

        side = UnityEngine.Random.Range(0, 1);

    }

    // Update is called once per frame
    private void Update()
    {
        // A fillAmount of 0.9 gives exactly 9 and does not pass the check; a fill above 0.9 does.
        if (isIAEnabled && ((redManaImage.fillAmount * 10) > 9))
        {
            int i = 0;
            giantPos = -1;
            foreach (Card card in currentDeck.collection)
            {
                if (i < 4)
                {
                    if (card.type == 1)
                    {
                        // The loop does not stop at a match, so if several of the first four cards
                        // are type 1, the last one wins.
                        giantPos = i;
                    }
                }
                else
                {
                    break;
                }

                i++;
            }

            if (giantPos >= 0)
            {
                transform.GetChild(giantPos).GetComponent<Drag>().OnDrag(null);
                transform.GetChild(giantPos).GetComponent<Drag>().OnEndDrag(null);
            }
            else
            {
                int pos = getNotSpellCard();
                transform.GetChild(pos).GetComponent<Drag>().OnDrag(null);
                transform.GetChild(pos).GetComponent<Drag>().OnEndDrag(null);
            }

        }
    }

    private int getNotSpellCard()
    {
        // Picks 0, 1 or 2 and retries by recursion until the card there is not type 4 or 5.
        int pos = Random.Range(0, 3);
        
        if(currentDeck.collection[pos].type != 4 && currentDeck.collection[pos].type != 5)
        {
            return pos;
        }

        return getNotSpellCard();
        
    }
}

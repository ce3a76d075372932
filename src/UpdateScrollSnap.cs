/*
 * Enables the LayoutElement of exactly one of four pages, chosen by index, and disables the other
 * three, so only the selected page's layout settings take effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateScrollSnap : MonoBehaviour {
    
    public GameObject cardsPage;
    public GameObject battlePage;
    public GameObject storePage;
    public GameObject optionsPage;

    public void PageChange(int page)
    {
        // The indexes map to 0 cards, 1 battle, 2 store and 3 options. Any other value changes
        // nothing and leaves the previous state as it was.
        if (page == 0)
        {
            // Every branch sets all four flags, so the result does not depend on which page was
            // shown before.
            cardsPage.GetComponent<LayoutElement>().enabled = true;
            battlePage.GetComponent<LayoutElement>().enabled = false;
            storePage.GetComponent<LayoutElement>().enabled = false;
            optionsPage.GetComponent<LayoutElement>().enabled = false;
        }
        else if (page == 1)
        {
            cardsPage.GetComponent<LayoutElement>().enabled = false;
            battlePage.GetComponent<LayoutElement>().enabled = true;
            storePage.GetComponent<LayoutElement>().enabled = false;
            optionsPage.GetComponent<LayoutElement>().enabled = false;
        }
        else if (page == 2)
        {
            cardsPage.GetComponent<LayoutElement>().enabled = false;
            battlePage.GetComponent<LayoutElement>().enabled = false;
            storePage.GetComponent<LayoutElement>().enabled = true;
            optionsPage.GetComponent<LayoutElement>().enabled = false;
            
        }
        else if (page == 3)
        {
            cardsPage.GetComponent<LayoutElement>().enabled = false;
            battlePage.GetComponent<LayoutElement>().enabled = false;
            storePage.GetComponent<LayoutElement>().enabled = false;
            optionsPage.GetComponent<LayoutElement>().enabled = true;
        }
    }
}

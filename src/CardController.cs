/*
 * Manages the deck-building screen by moving cards between a collection grid and a deck grid.
 * Start caches the shared DataController and the deck it returns, and finds both grids by name, so
 * it must run before either public method is used. Adding a card clones it into the deck grid,
 * marks the collection card as "Using", appends its data to the deck list and saves. Removing a
 * card destroys the clone, restores the matching collection card to "Use", drops its entry from
 * the list and saves again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CardController : MonoBehaviour
{
    private DataController dataController;
    private CollectionData playerDeck;
    public Card cardData;

    private GameObject deckGrid;
    private GameObject collectionGrid;
    // Start is called before the first frame update
    void Start()
    {
        dataController = FindObjectOfType<DataController>();
        // The deck returned here is the same object DataController saves, so changes to its list
        // below are what SaveDeck writes.
        playerDeck = dataController.GetCurrentPlayerDeck();

        deckGrid = GameObject.Find("DeckGrid");
        collectionGrid = GameObject.Find("CollectionGrid");
    }

    public void AddCardToDeck(GameObject card)
    {
        // A deck holds at most six cards; a seventh add is ignored.
        if (playerDeck.collection.Count >= 6)
        {
            return;
        }

        // Cards are matched by type, so only one card of each type can be in the deck.
        Card cardInDeck = playerDeck.collection.Find(obj => obj.type == card.GetComponent<CardController>().cardData.type);

        if (cardInDeck != null)
        {
            return;
        }


        GameObject deckCard = Instantiate(card, new Vector3(0, 0, 0), Quaternion.identity);
        // The clone starts with the child at index 4 hidden, and clicking it flips the child at
        // index 5 through ToggleSelectedCard.
        deckCard.transform.GetChild(4).gameObject.SetActive(false);
        deckCard.transform.parent = deckGrid.transform;
        deckCard.GetComponent<Button>().onClick.AddListener(() => {
            ToggleSelectedCard(deckCard.transform.GetChild(5));
        });

        card.GetComponent<Button>().enabled = false;
        card.transform.GetChild(4).gameObject.GetComponent<Button>().enabled = false;
        card.transform.GetChild(4).GetComponentInChildren<Text>().text = "Using";

        playerDeck.collection.Add(card.GetComponent<CardController>().cardData);
        dataController.SaveDeck();

    }

    public void RemoveCardFromDeck(GameObject card)
    {
        // Unity's Destroy takes effect at the end of the frame, so the card's components are still
        // read further down.
        Destroy(card);

        foreach (Transform c in collectionGrid.transform)
        {
            if(c.gameObject.GetComponent<CardController>().cardData.type == card.GetComponent<CardController>().cardData.type)
            {
                c.GetComponent<Button>().enabled = true;
                // This flips the collection card's child at index 4 rather than setting it active
                // outright.
                ToggleSelectedCard(c.GetChild(4));
                c.GetChild(4).gameObject.GetComponent<Button>().enabled = true;
                c.GetChild(4).GetComponentInChildren<Text>().text = "Use";
            }
        }

        Card cardInDeck = playerDeck.collection.Find(obj => obj.type == card.GetComponent<CardController>().cardData.type);
        // If no entry of that type is found, Remove gets null and the list is left unchanged.
        playerDeck.collection.Remove(cardInDeck);

        dataController.SaveDeck();

    }

    public void ToggleSelectedCard(Transform t)
    {
        // Reads activeInHierarchy, so an object under an inactive parent is seen as inactive and
        // gets switched on.
        t.gameObject.SetActive(!t.gameObject.activeInHierarchy);
    }
}

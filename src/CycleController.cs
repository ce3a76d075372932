/*
 * Manages one team's hand of cards. It copies and shuffles the player's deck, shows the first four
 * cards as draggable cards under this object and the fifth as a disabled preview under nextCard.
 * The list order of currentDeck mirrors the hand: index i is hand slot i and index 4 is the
 * preview. When Drag plays a card, CycleNextCard reorders the list, replaces the played slot with
 * the previewed card and builds a new preview.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class IListExtensions
{
    public static void Shuffle<T>(this IList<T> ts)
    {
        var count = ts.Count;
        var last = count - 1;
        // Fisher–Yates shuffle: each position i swaps with a random index from i to count-1, since
        // the integer overload of Random.Range excludes its upper bound. Lists with 0 or 1
        // elements skip the loop unchanged.
        for (var i = 0; i < last; ++i)
        {
            var r = UnityEngine.Random.Range(i, count);
            var tmp = ts[i];
            ts[i] = ts[r];
            ts[r] = tmp;
        }
    }
}

public class CycleController : MonoBehaviour
{
    private DataController dataController;
    private CollectionData playerDeck;
    public CollectionData currentDeck;
    public GameObject cardPrefab;
    public Camera myCamera;
    public GameObject dragGameObject;
    public GameObject nextCard;
    public IARedTeam IARedTeam;
    public int team;

    void Start()
    {
        dataController = FindObjectOfType<DataController>();
        playerDeck = dataController.GetCurrentPlayerDeck();

        // The JSON round trip builds an independent copy, so shuffling and cycling never reorder
        // the deck held by the DataController.
        currentDeck = JsonUtility.FromJson<CollectionData>(JsonUtility.ToJson(playerDeck)); //Duplicando o array
        currentDeck.collection.Shuffle();
        int t = 0;

        foreach (Card c in currentDeck.collection)
        {
            // The first four cards become the hand in list order. This makes child i of this
            // object match collection[i], which CycleNextCard relies on when it uses a list index
            // as a child index.
            if (t < 4)
            {
                var newCardObject = Instantiate(cardPrefab, new Vector3(0, 0, 0), Quaternion.identity);
                newCardObject.transform.parent = this.transform;
                newCardObject.transform.localPosition = Vector3.zero;
                newCardObject.transform.localRotation = Quaternion.identity;
                newCardObject.transform.localScale = Vector3.one;

                // These child paths follow the card prefab layout: children 1, 2 and 3 of the
                // first child show the mana cost, the level text and the art, loaded from
                // Resources by card name.
                newCardObject.transform.GetChild(0).GetChild(1).GetComponentInChildren<Text>().text = c.manaCost.ToString();
                newCardObject.transform.GetChild(0).GetChild(2).GetComponentInChildren<Text>().text = "Level " + c.level.ToString();
                newCardObject.transform.GetChild(0).GetChild(3).GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>(c.name);
                // The Drag component receives everything it needs to spawn and pay for the card,
                // including the team and the AI controller.
                newCardObject.GetComponent<Drag>().myCamera = myCamera;
                newCardObject.GetComponent<Drag>().dragCard = dragGameObject;
                newCardObject.GetComponent<Drag>().type = c.type;
                newCardObject.GetComponent<Drag>().manaCost = c.manaCost;
                newCardObject.GetComponent<Drag>().team = team;
                newCardObject.GetComponent<Drag>().IARedTeam = IARedTeam;
                t++;
            }
            else if(t == 4)
            {
                var nextCardObject = Instantiate(cardPrefab, new Vector3(0, 0, 0), Quaternion.identity);
                nextCardObject.transform.parent = nextCard.transform;
                // Zero offsets make the preview fill its parent's anchored area.
                nextCardObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                nextCardObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                nextCardObject.transform.localPosition = Vector3.zero;
                nextCardObject.transform.localRotation = Quaternion.identity;
                nextCardObject.transform.localScale = Vector3.one;

                nextCardObject.transform.GetChild(0).GetChild(1).GetComponentInChildren<Text>().text = c.manaCost.ToString();
                nextCardObject.transform.GetChild(0).GetChild(2).GetComponentInChildren<Text>().text = "Level " + c.level.ToString();
                nextCardObject.transform.GetChild(0).GetChild(3).GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>(c.name);
                // The preview cannot be dragged. The loop stops here, so cards after the fifth are
                // never instantiated at start.
                nextCardObject.GetComponent<Drag>().enabled = false;
                break;
            }
        }
    }

    /// <summary>
    /// Example with deck A B C D E F and B played: B moves to the end, giving A C D E F B. E, now
    /// at index 3, is then moved into B's old slot, giving A E C D F B. The hand becomes A E C D
    /// and F becomes the preview. FindIndex returns the first card of the given type, and it
    /// returns -1 when none matches, so the type must be in the deck.
    /// </summary>
    public void CycleNextCard(int type)
    {
        int removedIndex = currentDeck.collection.FindIndex(obj => obj.type == type);
        Card cardToRemoveCopy = currentDeck.collection[removedIndex];
        currentDeck.collection.RemoveAt(removedIndex);
        currentDeck.collection.Add(cardToRemoveCopy);

        Card cardToShowCopy = currentDeck.collection[3];
        currentDeck.collection.RemoveAt(3);
        currentDeck.collection.Insert(removedIndex, cardToShowCopy);

        // The old card object in the played slot is destroyed, and a new one for the moved card
        // takes the same slot.
        Destroy(this.gameObject.transform.GetChild(removedIndex).gameObject);
        ShowNewCard(cardToShowCopy, removedIndex);

        // Child 1 of nextCard is replaced as the current preview, and the new preview shows
        // collection[4], the next card after the hand.
        Destroy(nextCard.transform.GetChild(1).gameObject);
        ShowNewNextCard(currentDeck.collection[4]);
    }

    void ShowNewCard(Card newCardToUse, int cardIndex)
    {
        var newCardObject = Instantiate(cardPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        newCardObject.transform.parent = this.transform;
        // Setting the sibling index keeps the new card in the freed slot, so the hand order stays
        // aligned with the list indices.
        newCardObject.transform.SetSiblingIndex(cardIndex);
        newCardObject.transform.localPosition = Vector3.zero;
        newCardObject.transform.localRotation = Quaternion.identity;
        newCardObject.transform.localScale = Vector3.one;

        newCardObject.transform.GetChild(0).GetChild(1).GetComponentInChildren<Text>().text = newCardToUse.manaCost.ToString();
        newCardObject.transform.GetChild(0).GetChild(2).GetComponentInChildren<Text>().text = "Level " + newCardToUse.level.ToString();
        newCardObject.transform.GetChild(0).GetChild(3).GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>(newCardToUse.name);
        newCardObject.GetComponent<Drag>().myCamera = myCamera;
        newCardObject.GetComponent<Drag>().dragCard = dragGameObject;
        newCardObject.GetComponent<Drag>().type = newCardToUse.type;
        newCardObject.GetComponent<Drag>().manaCost = newCardToUse.manaCost;
        newCardObject.GetComponent<Drag>().team = team;
        newCardObject.GetComponent<Drag>().IARedTeam = IARedTeam;
    }

    void ShowNewNextCard(Card newCardToUse)
    {
        var nextCardObject = Instantiate(cardPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        nextCardObject.transform.parent = nextCard.transform;
        nextCardObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        nextCardObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        nextCardObject.transform.localPosition = Vector3.zero;
        nextCardObject.transform.localRotation = Quaternion.identity;
        nextCardObject.transform.localScale = Vector3.one;

        nextCardObject.transform.GetChild(0).GetChild(1).GetComponentInChildren<Text>().text = newCardToUse.manaCost.ToString();
        nextCardObject.transform.GetChild(0).GetChild(2).GetComponentInChildren<Text>().text = "Level " + newCardToUse.level.ToString();
        nextCardObject.transform.GetChild(0).GetChild(3).GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>(newCardToUse.name);
        nextCardObject.GetComponent<Drag>().enabled = false;
    }
}

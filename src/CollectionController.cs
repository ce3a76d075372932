/*
 * Builds a grid of every card in the collection, sized from the panel width, and marks the cards
 * already in the player's deck. Start lays out the grid, loads the collection and deck data,
 * creates one prefab per card and wires its click to ToggleSelectedCard. ToggleSelectedCard flips
 * the card's selection child.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class CollectionController : MonoBehaviour {

	private DataController dataController;
    private CollectionData collectionData;
    private CollectionData playerDeck;

    public GameObject cardPrefab;
    
	void Start () {
        // Ajustamos la cuadricula de las cartas al Canvas
        float width = this.gameObject.GetComponent<RectTransform>().rect.width;
        // Cell size scales with the panel width: for a width of 880, cells are 200 by about 259
        // and spacing is about 23.5 by 35.2.
        Vector2 size = new Vector2(width / 4.4f, width / 3.4f);
        this.gameObject.GetComponent<GridLayoutGroup>().cellSize = size;
        Vector2 space = new Vector2(width / 37.5f, width / 25f);
        this.gameObject.GetComponent<GridLayoutGroup>().spacing = space;

        // Cargamos los datos de la colección de cartas y la baraja
        dataController = FindObjectOfType<DataController>();
        this.collectionData = dataController.GetCurrentCollectionData();
        this.playerDeck = dataController.GetCurrentPlayerDeck();

        // Generamos las cartas y las inicializamos
        foreach (Card card in collectionData.collection)
        {
            GameObject cardObject = Instantiate(cardPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            cardObject.transform.parent = this.transform;
            cardObject.transform.GetChild(1).GetComponentInChildren<Text>().text = card.manaCost.ToString();
            cardObject.transform.GetChild(2).GetComponentInChildren<Text>().text = ("Level " + card.level.ToString());
            cardObject.transform.GetChild(3).GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>(card.name);
            // cardObject is declared inside the loop, so each listener captures its own card
            // rather than the last one.
            cardObject.GetComponent<Button>().onClick.AddListener(delegate { ToggleSelectedCard(cardObject.transform.GetChild(4)); });
            cardObject.GetComponent<CardController>().cardData = card;

            // Deshabilitamos botón para las cartas que ya están en el mazo
            Card deckCard = playerDeck.collection.Find(obj => obj.type == card.type);
            if (deckCard != null)
            {
                cardObject.transform.GetComponent<Button>().enabled = false;
                cardObject.transform.GetChild(4).gameObject.GetComponent<Button>().enabled = false;
                cardObject.transform.GetChild(4).GetComponentInChildren<Text>().text = "Using";
                // With both buttons disabled, the selection child shows "Using" but cannot be
                // clicked; the toggle flips whatever state the prefab gave it.
                ToggleSelectedCard(cardObject.transform.GetChild(4));
            }
        }
	}

    // Activamos/Desactivamas el botón de selección e una carta
    public void ToggleSelectedCard(Transform t)
    {
        // Reads activeInHierarchy, so under an inactive parent this always activates the object.
        t.gameObject.SetActive(!t.gameObject.activeInHierarchy);
    }

}

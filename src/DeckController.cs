/*
 * Lays out the player's deck as a grid of card prefabs sized from the panel width, and lets each
 * card toggle its selection child on click. Start reads the deck once; ToggleSelectedCard flips
 * the child's active state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class DeckController : MonoBehaviour {

	private DataController dataController;
    private CollectionData playerDeck;

    public GameObject cardPrefab;

	// Use this for initialization
	void Start () {
        // Ajustamos la cuadricula de las cartas al Canvas
        float width = this.gameObject.GetComponent<RectTransform>().rect.width;
        Vector2 size = new Vector2(width / 4.4f, width / 3.4f);
        this.gameObject.GetComponent<GridLayoutGroup>().cellSize = size;
        // Uses wider horizontal gaps than the collection grid: a width of 860 gives spacing of 40
        // by about 22.9.
        Vector2 space = new Vector2(width / 21.5f, width / 37.5f);
        this.gameObject.GetComponent<GridLayoutGroup>().spacing = space;

        // Cargamos los datos del mazo
        dataController = FindObjectOfType<DataController>();
        this.playerDeck = dataController.GetCurrentPlayerDeck();
        
        // Generamos las cartas y las inicializamos
        foreach(Card card in playerDeck.collection)
        {
            GameObject cardObject = Instantiate(cardPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            cardObject.transform.parent = this.transform;
            cardObject.transform.GetChild(1).GetComponentInChildren<Text>().text = card.manaCost.ToString();
            cardObject.transform.GetChild(2).GetComponentInChildren<Text>().text = ("Level " + card.level.ToString());
            cardObject.transform.GetChild(3).GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>(card.name);
            // Clicking toggles child 5, whereas the collection grid uses child 4. The closure
            // captures this iteration's cardObject.
            cardObject.GetComponent<Button>().onClick.AddListener(delegate { ToggleSelectedCard(cardObject.transform.GetChild(5)); });
            cardObject.GetComponent<CardController>().cardData = card;
        }
    }

    // Activamos/Desactivamos la selección de una carta
    public void ToggleSelectedCard(Transform t)
    {
        // Based on activeInHierarchy, so an inactive parent makes every call activate the child.
        t.gameObject.SetActive(!t.gameObject.activeInHierarchy);
    }
}

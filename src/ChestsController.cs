using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds the player's chests and, when one is opened, shows three distinct random cards and
/// removes the chest from saved data.
/// </summary>
public class ChestsController : MonoBehaviour {
    private DataController dataController;
    private ChestData playerChests;
    private CollectionData collectionData;

    public GameObject chestPrefab;
    public GameObject chestContent;
    public GameObject openedChest;
    public GameObject cardPrefab;
    public GameObject cardsParent;

    // Use this for initialization
    void Start () {

        // Cargamos los datos de cofres, cartas y baraja del juegador
        this.dataController = FindObjectOfType<DataController>();
        this.collectionData = dataController.GetCurrentCollectionData();
        this.playerChests = dataController.GetCurrentPlayerChests();

        // Generamos los cofres del jugador y los inicializamos 
        foreach (Chest c in this.playerChests.chests)
        {
            GameObject chestObj = Instantiate(chestPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            // Local position, rotation and scale are reset after reparenting so the chest sits
            // inside the layout at unit scale.
            chestObj.transform.parent = this.transform;
            chestObj.transform.localPosition = Vector3.zero;
            chestObj.transform.localRotation = Quaternion.identity;
            chestObj.transform.localScale = Vector3.one;
            chestObj.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>(c.name);
            chestObj.GetComponent<ChestController>().chestData = c;
            chestObj.GetComponent<ChestController>().chestContent = chestContent;
        }
	}
	
    public void OpenChest()
    {
        // Deshabilitamos el botón de abrir en la ventana de cartas
        chestContent.transform.GetChild(2).GetComponent<Button>().enabled = false;
        chestContent.transform.GetChild(2).GetComponentInChildren<Text>().text = "Awesome!!";

        // Generamos 3 cartas al azar entre las cartas que el jugador posee y les inicializamos
        List<int> randomCards = this.GenerateRandomList(3, this.collectionData.collection.Count - 1);
        for (int i = 0; i < 3; i++)
        {
            GameObject cardObject = Instantiate(cardPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            // Cards are added under cardsParent, which OpenChestContent empties on the next
            // opening.
            cardObject.transform.parent = cardsParent.transform;
            cardObject.transform.GetChild(0).GetChild(1).GetComponentInChildren<Text>().text = this.collectionData.collection[randomCards[i]].manaCost.ToString();
            cardObject.transform.GetChild(0).GetChild(2).GetComponentInChildren<Text>().text = ("Level " + this.collectionData.collection[randomCards[i]].level.ToString());
            cardObject.transform.GetChild(0).GetChild(3).GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>(this.collectionData.collection[randomCards[i]].name);
            // Chest type 0, 1 and 2 give rewards of 10-19, 40-79 and 100-149; any other type
            // leaves the label unchanged.
            if (openedChest.GetComponent<ChestController>().chestData.type == 0)
            {
                cardObject.transform.GetChild(0).GetChild(4).GetComponentInChildren<Text>().text = "+ " + UnityEngine.Random.Range(10, 20).ToString();
            }
            else if (openedChest.GetComponent<ChestController>().chestData.type == 1)
            {
                cardObject.transform.GetChild(0).GetChild(4).GetComponentInChildren<Text>().text = "+ " + UnityEngine.Random.Range(40, 80).ToString();
            }
            else if (openedChest.GetComponent<ChestController>().chestData.type == 2)
            {
                cardObject.transform.GetChild(0).GetChild(4).GetComponentInChildren<Text>().text = "+ " + UnityEngine.Random.Range(100, 150).ToString();
            }
        }

        // Destruimos el cofre abierto y lo borramos de la base de datos
        Destroy(openedChest);
        Chest deleteChest = playerChests.chests.Find(obj => obj.id == openedChest.GetComponent<ChestController>().chestData.id);
        // If no chest with that id is found, Remove(null) does nothing and the saved list stays
        // the same.
        playerChests.chests.Remove(deleteChest);
        this.dataController.SaveChests();
    }

	// Update is called once per frame
	void Update () {
	
	}

    // Genera un lista de números aleatorios con los que obtenemos
    // las cartas que aparecen al abrir un cofre
    public List<int> GenerateRandomList(int listSize, int maxNum)
    {
        List<int> list = new List<int>();
        int currentNum;
        for (int i = 0; i < listSize; i++)
        {
            currentNum = UnityEngine.Random.Range(0, maxNum + 1);
            // Retries until it draws an unused value, so listSize must not exceed maxNum + 1.
            while (list.Contains(currentNum))
            {
                currentNum = UnityEngine.Random.Range(0, maxNum + 1);
            }
            list.Add(currentNum);
        }
        return list;
    }
}

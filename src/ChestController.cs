using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class ChestController : MonoBehaviour {
    public Chest chestData;
    public GameObject chestContent;

    // Use this for initialization
    void Start () {
    
	}
    /// <summary>
    /// Resets the shared chest popup for this chest before showing it again.
    /// </summary>
    public void OpenChestContent()
    {
        // Desactivamos la ventana emergente de las cartas
        this.chestContent.SetActive(false);

        // Cambiamos el nombre y la imagen por los correspondientes al cofre seleccionado
        chestContent.transform.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>(chestData.name);
        chestContent.transform.GetChild(2).GetComponent<Button>().enabled = true;
        chestContent.transform.GetChild(2).GetComponentInChildren<Text>().text = "Open";

        // Borramos las cartas anteriores si hay en la ventana
        for (int i = chestContent.transform.GetChild(3).childCount - 1; i >= 0; i--)
        {
            Destroy(chestContent.transform.GetChild(3).GetChild(i).gameObject);
        }

        // Asociamos el cofre seleccionado con el cofre abierto por si hay que destruirlo
        this.transform.parent.GetComponent<ChestsController>().openedChest = this.gameObject;

        // Activamos la ventana donde mostraremos las cartas
        chestContent.SetActive(true);
    }
}

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Sizes and moves the tab selector highlight so that the active tab is wider than the others.
/// </summary>
public class TabSelector : MonoBehaviour {
    // Esta clase establece un margen derecho e izquierada entorno al 20% 
    // de los tabs del menú
    public float flexibleWidth;
    public int numberOfTabs;
    private float totalFlexibleWidth;
    private float relation;
    public GameObject horitzontalContent;
    public GameObject selectorContent;
    private RectTransform horitzontalContentRT;
    private RectTransform selectorContentRT;
    private RectTransform selectorRT;
    private float extraWidth;

    void Start()
    {
        // With flexibleWidth 2 and 4 tabs the total is 5, so the selected tab gets 2/5 of the
        // width and each other tab 1/5.
        totalFlexibleWidth = flexibleWidth+numberOfTabs-1;
        relation = flexibleWidth/totalFlexibleWidth;
        horitzontalContentRT = (RectTransform) horitzontalContent.transform;
        selectorContentRT = (RectTransform) selectorContent.transform;
        selectorRT = (RectTransform) transform;
    }

	// Realizamos los cálculos relativos para dar el tamaño al eje que
    // será mayor que el resto y la posición de este eje
    void Update () {
        // Division by zero occurs if flexibleWidth + numberOfTabs - 1 is 0.
        float relationTransfom = 1/totalFlexibleWidth;
        float tabsOffset=selectorContentRT.rect.width/numberOfTabs;
        float tabsBestOffset=selectorContentRT.rect.width*(relationTransfom);
        float totalSize = (horitzontalContentRT.rect.width + (0.2f) * selectorContentRT.rect.width)/selectorContentRT.rect.width;
        selectorRT.sizeDelta = new Vector2(selectorContentRT.rect.width*(relation),0);
        // Recomputed every frame from the scroll content position, so the highlight follows
        // dragging.
        transform.position = new Vector2(-horitzontalContentRT.position.x/totalSize - (0.2f) * selectorContentRT.rect.width/(2*totalSize)+(selectorContentRT.rect.width/2)-(tabsOffset-tabsBestOffset)*transform.position.x/tabsOffset,transform.position.y);
    } 
    public void PageChange(int page)
    {
    }
}

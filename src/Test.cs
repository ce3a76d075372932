/*
 * Hides its panel when the left button is held with the pointer outside the panel's rectangle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Test : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {

        if (Input.GetMouseButton(0) && this.gameObject.activeSelf) // Algoritmo para desactivar el panel clickeando fuera de él
        {
            // No camera is passed, which fits a screen-space overlay canvas.
            if (!RectTransformUtility.RectangleContainsScreenPoint(this.gameObject.GetComponent<RectTransform>(), Input.mousePosition))
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}

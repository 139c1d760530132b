/*
 * On Awake, tints this object's Image with the current planet's base colour and any Shadow with
 * its shadow colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorPerPlanet : MonoBehaviour
{
    private void Awake()
    {
        GetComponent<Image>().color = GameManager.CurrentPlanet.Colors.Base;
        Shadow shadow = GetComponent<Shadow>();
        if(shadow != null)
            shadow.effectColor = GameManager.CurrentPlanet.Colors.Shadow;
    }
}

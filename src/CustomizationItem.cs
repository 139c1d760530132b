/*
 * Inspector data for one rocket customization: model, engine colors, material, icon sprite and
 * scale, launch sound and custom texts.
 */
using UnityEngine;

public class CustomizationItem : MonoBehaviour 
{
    public string Name;
    public GameObject TopModel;
    public Color[] EngineColors;
    public Color AttachColor;
    public Material Material;
    public Sprite Sprite;
    public float IconScaleFactor = 1f;

    public AudioClip CustomLaunchAudio;
    public string NewHighscoreText;
    public string ExplodeText;
}

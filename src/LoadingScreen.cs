/*
 * Provides a scene-transition overlay that survives the load. StartLoad stores the scene name and
 * fades the image in over m_fadeTime seconds, then snaps it to opaque black. It then runs the
 * optional callback, loads the scene, fades back out and destroys itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class LoadingScreen : MonoBehaviour 
{
    public float    m_fadeTime;
    public Image    m_image;

    string          m_scene;
    
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    public void StartLoad(string scene, Action actionOnSceneChange=null)
    {
        m_scene = scene;
        StartCoroutine(ColorChangeSequence(actionOnSceneChange));
    }

    IEnumerator ColorChangeSequence(Action actionOnSceneChange)
    {
        float time = 0;
        Color c = m_image.color;
        
        while(time < 1f)
        {
            float a = Mathf.Lerp(0, 1, time);
            
            c.a = a;
            m_image.color = c;
            
            // With an m_fadeTime of 0.5 at 60 fps, time grows by about 0.033 per frame, so each
            // fade takes roughly 30 frames.
            time += Time.deltaTime / m_fadeTime;
            yield return null;
        }
        
        Color endColor = Color.black;
        endColor.a = 1;
        m_image.color = endColor;

        if (actionOnSceneChange != null)
        {
            actionOnSceneChange();
        }

        SceneHandler.LoadScene(m_scene);

        time = 0f;

        while(time < 1f)
        {
            // The fade-out reuses c, whose RGB values are the image's starting colour, not black.
            float a = Mathf.Lerp(1, 0, time);
            
            c.a = a;
            m_image.color = c;
            
            time += Time.deltaTime / m_fadeTime;
            yield return null;
        }
        
        Destroy(this.gameObject);
    }
}

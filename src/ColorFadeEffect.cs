/*
 * Fades the color of the listed sprites, UI images and texts from m_startColor to m_endColor over
 * m_fadeTime seconds, optionally fading back and repeating. A coroutine computes the current color
 * into m_color, while Update copies it to every target each frame, but only while m_active is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class ColorFadeEffect : MonoBehaviour
{
    [Header("Colors:")]
    public Color m_startColor = Color.red;
    public Color m_endColor = Color.yellow;

    [Header("Properties:")]
    public float m_fadeTime = 1f;
    public bool m_initStartColor = true;

    [Header("Objects to fade:")]
    public SpriteRenderer[] m_sprites;
    public Image[] m_images;
    public Text[] m_texts;
    private Color m_color;

    [Space(20)]
    public bool m_pingPong;
    public bool m_startOnEnable;
    private bool m_active;

    void OnEnable()
    {
        if(m_initStartColor)
        {
            m_color = m_startColor;
        }

        if(m_startOnEnable)
        {
            StartSequence();
        }
    }

    public void StartSequence()
    {
        // Stopping all coroutines first means a call during a running fade restarts from
        // m_startColor instead of running two fades at once.
        StopAllCoroutines();
        StartCoroutine( ColorChangeSequence() );
    }

    void Update()
    {
        if(!m_active)
            return;

        for(int i = 0; i < m_sprites.Length; i++)
        {
            m_sprites[i].color = m_color;
        }

        for(int i = 0; i < m_images.Length; i++)
        {
            m_images[i].color = m_color;
        }

        for(int i = 0; i < m_texts.Length; i++)
        {
            m_texts[i].color = m_color;
        }
    }

    IEnumerator ColorChangeSequence()
    {
        m_active = true;

        float time = 0f;

        while(time < 1)
        {
            m_color = Color.Lerp(m_startColor, m_endColor, time);
            // Dividing the frame time by m_fadeTime turns time into a 0-to-1 progress value. With
            // m_fadeTime 2 at 60 fps, each frame adds about 0.0083.
            time += Time.deltaTime / m_fadeTime;

            yield return null;
        }

        m_color = m_endColor;
        
        if(!m_pingPong)
        {
            m_active = false;
            yield break;
        }

        time = 0;
        while(time < 1)
        {
            m_color = Color.Lerp(m_endColor, m_startColor, time);
            time += Time.deltaTime / m_fadeTime;

            yield return null;
        }

        // Restarting from here keeps the ping-pong repeating, and the StopAllCoroutines inside
        // also ends this coroutine.
        StartSequence();
    }
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks one random child text and scrolls it up endlessly, with a copy below it to fill the gap.
/// </summary>
public class ScrollingLoopingText : MonoBehaviour
{
    private RectTransform m_text;
    private GameObject m_clone;

    public float m_scrollSpeed;
    private bool m_holding;

    private Coroutine m_scrollRoutine;

    private UnityEngine.UI.Text m_childText;
	
	public void Initialize()
    {        
		// disable old child
        if (m_childText)
			m_childText.gameObject.SetActive (false);
		
		// destroy old clone, taken off its child first so a new copy of that child leaves it out
		if(m_clone)
		{
			m_clone.transform.SetParent(null);
			Destroy (m_clone.gameObject);
		}
		
		// get a random child
		int index = Random.Range (0, transform.childCount);
		// With no children, GetChild throws, since Random.Range(0, 0) returns 0.
		m_childText = transform.GetChild (index).GetComponent<UnityEngine.UI.Text> ();
		
        // activate child
		m_childText.gameObject.SetActive(true);

        // get rect
		m_text = m_childText.GetComponent<RectTransform>();

        // clone
		m_clone = Instantiate(m_text.gameObject);
        RectTransform cloneRect = m_clone.GetComponent<RectTransform>();

        // transform clone
        cloneRect.SetParent(m_text);
        cloneRect.position = m_text.position;
        cloneRect.anchoredPosition = new Vector2(0, -m_text.rect.height);
        cloneRect.anchorMin = new Vector2(0.5f, 0.5f);
        cloneRect.localScale = Vector3.one;

        // stop old coroutine
        if (m_scrollRoutine != null)
            StopCoroutine(m_scrollRoutine);

        // start scroll
        m_scrollRoutine = StartCoroutine(Scroll());
    }
    
    private void Update()
    {
        // fast scroll on mouse down
        m_holding = Input.GetMouseButton(0);
    }

    IEnumerator Scroll()
    {
        float height = m_text.rect.height;
        Vector3 startPos = m_text.anchoredPosition;
        float scrollPos = 0;

        while (true)
        {
            // The modulo wraps the position every text height; e.g. height 100 and scrollPos 250
            // give -50, and the copy covers the bottom.
            m_text.anchoredPosition = new Vector3(startPos.x, -scrollPos % height, 0);
            
            // if the mouse is held
            if (m_holding)
            {
				// speed up the scroll
                scrollPos += m_scrollSpeed * Time.deltaTime * 5;
            }
            else
            {
                scrollPos += m_scrollSpeed * Time.deltaTime;
            }

            yield return null;
        }
    }
}

/*
 * Shows the Android icon content on Android, and the iOS content on iPhone and every other
 * platform, including the editor.
 */
using UnityEngine;

public class PlatformDependentIcon : MonoBehaviour
{
	public GameObject m_contentIOS;
	public GameObject m_contentAndroid;

	private void Start()
	{
		RuntimePlatform platform = Application.platform;

		m_contentAndroid.SetActive(false);
		m_contentIOS.SetActive(false);

		switch (platform)
		{
			case RuntimePlatform.Android:
				m_contentAndroid.SetActive(true);
				break;

			case RuntimePlatform.IPhonePlayer:
				m_contentIOS.SetActive(true);
				break;

			default:
				m_contentIOS.SetActive(true);
				break;
		}
	}
}

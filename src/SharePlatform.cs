/*
 * Captures the screen into a reusable texture and shares it through an Android share chooser with
 * a randomly chosen message. TakeScreenshot runs a coroutine that turns on the screenshot camera,
 * starts the capture coroutine and waits on a shared ready flag before turning the camera off.
 * Share picks a message from the game's end reason and current origin, adds a hashtag and passes
 * it to ShareToPlatform, which saves Screenshot as a PNG file and sends it with the text.
 * Screenshot stays null until the first capture finishes, so sharing needs a completed capture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SharePlatform : SingletonBehaviour<SharePlatform>
{
    // screenshot
    public Camera m_screenshotCamera;
    /// <summary>
    /// Cleared by each screenshot routine and set by the capture coroutine once the pixels are
    /// read; the routine polls it every frame.
    /// </summary>
    private bool m_screenshotReady;

    // store URLs
    private string m_gameiOSURL = "https://itunes.apple.com/app/space-frontier/id0000000000";

    // properties
    public Texture2D Screenshot { get; private set; }

    private void Start()
    {
        // The camera stays off until a screenshot is requested.
        m_screenshotCamera.gameObject.SetActive(false);
    }

    public void TakeScreenshot(float delayBeforeScreenshot)
    {
        StartCoroutine(ScreenshotRoutine(delayBeforeScreenshot));
    }

    private System.Collections.IEnumerator ScreenshotRoutine(float delayBeforeScreenshot)
    {
        // WaitForSeconds uses scaled time, so this delay does not elapse while Time.timeScale is
        // 0.
        yield return new WaitForSeconds(delayBeforeScreenshot);

        m_screenshotReady = false;

        // turn on the camera
        m_screenshotCamera.gameObject.SetActive(true);

        // take screenshot
        Capture();

        // Capture starts its own coroutine and returns at once, so this loop keeps the camera on
        // until the pixels are read.
        while(!m_screenshotReady)
        {
            yield return null;
        }

        // turn off the camera
        m_screenshotCamera.gameObject.SetActive(false);
    }

    private void Capture()
    {
        // Captures the whole screen into the texture's lower-left corner; a 1080 by 1920 screen
        // gives a 1080 by 1920 texture.
        StartCoroutine(Capture(new Rect(0, 0, Screen.width, Screen.height), 0, 0));
    }

    private System.Collections.IEnumerator Capture(Rect source, int destX, int destY)
    {
        // ReadPixels reads the rendered frame, so the read waits until the frame has finished
        // drawing.
        yield return new WaitForEndOfFrame();

        // The texture must cover the destination offset plus the source size; with offsets of 0 it
        // equals the screen size.
        int texWidth = destX + Mathf.RoundToInt(source.width);
        int texHeight = destY + Mathf.RoundToInt(source.height);

        // The texture is created once and reused, and resized only when the screen size differs
        // from the last capture.
        if (Screenshot == null)
        {
            Screenshot = new Texture2D(texWidth, texHeight, TextureFormat.RGB24, false);
        }
        else if (Screenshot.width != texWidth || Screenshot.height != texHeight)
        {
            Screenshot.Resize(texWidth, texHeight);
        }

        yield return new WaitForEndOfFrame();

        Screenshot.ReadPixels(source, destX, destY, false);
        // Apply uploads the read pixels to the texture.
        Screenshot.Apply();

        // Reset by each ScreenshotRoutine, so every screenshot waits for its own capture.
        m_screenshotReady = true;
    }

	public void ShareToPlatform(string text)
	{
        // add a link to the game
        text += " https://play.google.com/store/apps/details?id=com.example.spacefrontier";

        // share to Android Platform
		byte[] dataToSave = Screenshot.EncodeToPNG();
        // Every share writes the same file name, and FileMode.Create overwrites the earlier
        // screenshot.
        string destination = Application.persistentDataPath + "/rocket-screenshot.png";

		FileStream fileStream = File.Open(destination, FileMode.Create, FileAccess.Write);
		fileStream.Write(dataToSave, 0, dataToSave.Length);
		fileStream.Close();

        // Builds an Android send intent through Unity's Java bridge, so this path needs those Java
        // classes at runtime.
        AndroidJavaClass intentCls = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObj = new AndroidJavaObject("android.content.Intent");
        intentObj.Call<AndroidJavaObject>("setAction", intentCls.GetStatic<string>("ACTION_SEND"));
        AndroidJavaClass uriCls = new AndroidJavaClass("android.net.Uri");
        // The intent's stream extra points at the file just written.
        AndroidJavaObject uriObj = uriCls.CallStatic<AndroidJavaObject>("parse", "file:///" + Application.persistentDataPath + "/rocket-screenshot.png");

        // The wildcard image type lets any app that accepts images appear in the chooser.
        intentObj.Call<AndroidJavaObject>("setType", "image/*");
        intentObj.Call<AndroidJavaObject>("putExtra", intentCls.GetStatic<string>("EXTRA_STREAM"), uriObj);

        // extra data needed to share to apps (messenger, gmail etc)
        intentObj.Call<AndroidJavaObject>("putExtra", intentCls.GetStatic<string>("EXTRA_SUBJECT"), "Space Frontier");
        intentObj.Call<AndroidJavaObject>("putExtra", intentCls.GetStatic<string>("EXTRA_TEXT"), text);


        // The chooser titled "Share" is started from Unity's current Android activity so the user
        // picks the target app.
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject jChooser = intentCls.CallStatic<AndroidJavaObject>("createChooser", intentObj, "Share");
        currentActivity.Call("startActivity", jChooser);
    }

    public void Share()
    {
        // Stays empty for a landing from an origin other than Earth or Mars; the hashtag is still
        // appended.
        string text = string.Empty;

        // Any end reason other than the three checked gets an explosion message.
        if (GameManager.Instance.EndReason == GameManager.EndSituation.NoRecord)
        {
            text = RandomNoRecordText();
        }
        else if (GameManager.Instance.EndReason == GameManager.EndSituation.NewRecord)
        {
            text = RandomNewRecordText();
        }
        else if (GameManager.Instance.EndReason == GameManager.EndSituation.LandedOnPlanet)
        {
			// A landing from Earth means Mars was reached, and from Mars means Europa.
			if(GameManager.CurrentPlanet.Origin == Planet.Type.Earth)
			{
				text = RandomMarsText();
			}
			else if(GameManager.CurrentPlanet.Origin == Planet.Type.Mars)
			{
				text = RandomEuropaText();
			}
        }
        else
        {
            text = RandomExplosionText();
        }

        text += " #SpaceFrontier";

        ShareToPlatform(text);
    }

    /// <summary>
    /// Each Random...Text method builds its fixed list on every call and returns one entry picked
    /// uniformly.
    /// </summary>
    public string RandomNewRecordText()
    {
        string[] texts = new string[]
        {
            "Altitude gained, it seems like a new record! Look! Awesome!",
            "Flight altitude record achieved! Astronaut or Taikonaut? We share the news.",
            "Jean-François Pilâtre de Rozier salute a hero! It's easier with rockets.",
            "Launch gained huge combustion chamber pressures! Good flight mastering.",
            "The thrust-to-weight ratio was perfect. This is a milestone to our country.",
            "The combustion chambers of the D-1180 unit made a NEW RECORD!",
            "Payload delivered. Now we wait for a pizza. PARTY!! THAT WAS A RECORD!"
        };

        // Integer Random.Range excludes the upper bound, so r is always a valid index from 0 to
        // Length minus 1.
        int r = UnityEngine.Random.Range(0, texts.Length);
        return texts[r];
    }

    public string RandomNoRecordText()
    {
        string[] texts = new string[]
        {
            "Malfunction from my retina to hand. Too slow. Let's play again!",
            "This was rocket with too much nitrogen. But it was this hero's fault.",
            "Separate fuel and oxidiser components were calculated wrong.",
            "Too low pressure was provided to the nozzle. It choked. Kaboom.",
            "Rocket had too few degrees of freedom. Part change too late.",
            "Impulse varied with pressure, a quantity was not easy to calculate. Bang.",
            "Next time we use Bolls-Boyce/Secma Race 593 turbojet with reheat."
        };

        int r = UnityEngine.Random.Range(0, texts.Length);
        return texts[r];
    }

    public string RandomExplosionText()
    {
        string[] texts = new string[]
        {
            "Survived, but we need records, not results!",
            "Rocket looks good. Look how cool it is. It's... hmm.. what?",
            "Congress is advocating for the initiation of next launch.Tomorrow.",
            "Time flies like s ripple in a gravitional wave.Normal launch.",
            "William Moore, you were the first.Forgotten hero.We remember you.",
            "Let's all tweet this. If we get 1 million tweets we add moon #TOMOON",
            "Phew! Gladly rocket is intact.",
            "Propellant mass part is the portion of a vehicle's mass that don't go up.",
            "Nowdays you can get to space.Just have guts and money.Or this game.",
            "See, I did it!Look ma no hands!What.Sorry I felt a sleep.",
            "Time the paradox.",
            "Galilean moons.There are four of those.Maybe we should visit them?",
            "Place of a body moving in a given elliptic trajectory at anytime.Newton?"
        };

        int r = UnityEngine.Random.Range(0, texts.Length);
        return texts[r];
    }

    public string RandomMarsText()
    {
        string[] texts = new string[]
        {
            "We reached Mars! Buzz look! #BuzzAldrin",
            "Landed on Mars, a one-way trip. Look #ElonMusk",
            "Is it possible for life to become multi-planetarian? #ElonMusk we did it.",
            "Radioisotope Thermoelectric Generators(RTGs) are online.",
            "The Z-2 and eXploration Suit intact. We are on MARS!",
            "The Sabatier System works. We can now drink our pee. Nice.",
            "Hera online. How to use it? Ask Mira or Tomas.",
            "Merlin 1D Vacuum throttle down to 39%! #ElonMusk it worked!",
            "Falcon 9 Block 5 was good. Just as you said #ElonMusk",
            "GTO(27°) 6, 400 kg LEO(28, 5°) Data sended.",
        };

        int r = UnityEngine.Random.Range(0, texts.Length);
        return texts[r];
    }

	public string RandomEuropaText()
	{
		string[] texts = new string[]
		{
			"Artemis project sending data! We are in EUROPA!",
			"Third Odyssey may start just like 2010 predicted.",
			"Surface temp 103 K. Making hole in ice.",
			"Look, friends and family! I can see Jupiter here!",
			"Receiving 540 rem of radiation. It's still nice here in EUROPA.",
			"#ElonMusk we are here! At EUROPA!",
			"Buzz, look at this view! We love you! #BuzzAldrin",
			"I can see lights under this ice sheet. Can there be life?",
			"JPL Clipper phase IV operational #JPL #NASA",
			"ELM Team Members we salute you here! #NASA"
		};

		int r = UnityEngine.Random.Range(0, texts.Length);
		return texts[r];
	}
}

/*
 * Runs the player's rocket as a stack of engines through build, countdown, ignition, stage boosts
 * and end of flight. InitializeEngines builds the stack from the saved engine count, with
 * Engines[0] at the bottom as the active Engine and EngineTop on the highest piece. StartCountdown
 * leads through CountdownSequence to Launch and IgnitionSequence, which ramps CurrentThrust and
 * then starts the first engine. Each tap routed from UserInput calls ThrustBoost, which adds
 * thrust and drops the bottom engine until one is left and GameOver runs. An engine burnout
 * instead triggers MissedBoost, and FixedUpdate applies thrust or, after game over, runs the crash
 * and parachute checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Rocket : SingletonBehaviour<Rocket>
{
	[SerializeField]
	public IgnitionVariables IgnitionVariables;
	[SerializeField]
	public FlyingVariables FlyingVariables;
	public EngineTop EngineTopPrefab;
	GameObject m_engineTop;

	public Engine[] EngineSetup; //use this to setup max 19 engines in unity

	int EngineIndex;

	public float CurrentThrust { get; private set; }

	public Rigidbody RB { get; private set; }
	public EngineTop EngineTop { get; private set; }
	public List<Engine> Engines { get; private set; }
	public int EnginePiecesLeft { get; private set; }

	public Engine Engine { get; private set; }
	public CustomizationItem CurrentItem { get; private set; }

	public bool Alive { get; private set; }
	public bool HasReachedParachuteAltitude { get; private set; }
	public bool HasParachuteOpened  { get; private set; }
	public bool HasReachedMarsParachutePosition { get; private set; }

	public AnimationCurve ScaleCurve;

	public AnimationCurve BoostCurve;
	public AnimationCurve BoostCurveSlow;

	public AnimationCurve ScaleTimeCurve;

	bool m_hasGoneThroughClouds;

	/// <summary>
	/// When set, a burnout does not end the run, and Update boosts on its own once the active
	/// engine's scale drops below 0.03.
	/// </summary>
	public bool m_debugHighscoreTestMode;

	GameObject m_previousTopModel;

	public override void Awake()
	{
		base.Awake();
		Engines = new List<Engine>();
		RB = GetComponent<Rigidbody>();
		Alive = true;

		// The stack is built in Awake so that RocketEffects and RocketTower find Engines filled
		// when their Start methods read it.
		InitializeEngines(SaveData.GetLastUsedCustomizationItem());
	}

	void OnEnable()
	{
		if (!m_debugHighscoreTestMode)
		{
			// The handler is added to a static event, so a burnout on any engine ends the run;
			// OnDisable removes it so a disabled rocket no longer reacts.
			Engine.OnEngineBurntOut += MissedBoost;
		}
	}

	void OnDisable()
	{
		if (!m_debugHighscoreTestMode)
		{
			Engine.OnEngineBurntOut -= MissedBoost;
		}
	}

	public void InitializeEngines(CustomizationItem item)
	{
		CurrentItem = item;

		//remove current engines
		for (int i = 0; i < Engines.Count; i ++)
		{
			Destroy(Engines[i].gameObject);
		}

		Engines.Clear();

		// height starts at -1 and always indexes the engine added just before; each new engine is
		// set on that engine's bounds top, while the first stays at the origin. The loop runs from
		// the last saved index down, so Engines[0] holds EngineSetup[count-1] and becomes the
		// bottom, active engine.
		int height = -1;
		int engineCount = SaveData.GetEngineCount();

		int itemColorIndex = 0;
		for (int i = SaveData.GetEngineCount() - 1; i >= 0; i --)
		{
			var engine = Instantiate(EngineSetup[i].gameObject, Vector3.zero, Quaternion.identity);

			var E = engine.GetComponent<Engine>();
			E.transform.parent = transform;
			Engines.Add(E);

			// Colours cycle through item.EngineColors, which needs at least one entry; with two
			// colours and five engines the indices run 0,1,0,1,0.
			E.SetMaterial(item, item.EngineColors[itemColorIndex]);

			if (height >= 0)
			{
				E.transform.position = Engines[height].GetBoundsTopPosition();
			}
			height ++;

			// The curve is read at 1 minus the stack position, so with three engines it is sampled
			// at 1, 0.5 and 0 from bottom to top.
			E.m_scaleTime = ScaleTimeCurve.Evaluate(1f - (float)height/(engineCount - 1));

			E.Initialize(i);

			itemColorIndex ++;
			if (itemColorIndex >= item.EngineColors.Length)
			{
				itemColorIndex = 0;
			}
		}

		Engine = Engines[0];
		EnginePiecesLeft = Engines.Count;

		if (EngineTop)
		{
			Destroy(EngineTop);
			EngineTop = null;
		}

		if (m_engineTop)
		{
			Destroy(m_engineTop);
		}

		m_engineTop = Instantiate(EngineTopPrefab.gameObject, Vector3.zero, Quaternion.identity);
		EngineTop = m_engineTop.GetComponent<EngineTop>();
		m_engineTop.transform.parent = transform;

		m_engineTop.transform.position = Engines[height].GetBoundsTopPosition();

		EngineTop.ChangeModel(item.TopModel);
	}

	public void StartCountdown()
	{
		ResourceManager.Instance.OnCountdown();

		SaveData.AddLaunchTimes(GameManager.CurrentPlanet.Origin);

		IngameUIManager.Instance.OnStartCountdown();

		AchievementManager.Instance.OnStartCountdown();

		GameManager.SetState(GameState.InCountdown);
		StartCoroutine(CountdownSequence());
	}

	IEnumerator CountdownSequence()
	{
		// The countdown lasts 2.25 seconds: smoke, shake, tower and sound start after 1 second,
		// and launch follows 1.25 seconds later.
		yield return new WaitForSeconds(1f);
		RocketEffects.Instance.SetCountdownSmoke(true);
		CameraFollow.Instance.Shake(0.15f, 0.985f, 3f);
		RocketTower.Instance.OnIgnition();
		AudioManager.Instance.StartThrust();
		yield return new WaitForSeconds(1.25f);
		Launch();
	}

	public void Launch()
	{
		GameManager.SetState(GameState.Flying);
		RB.angularVelocity = new Vector3(0f, 0f, -0.012f);
		StartCoroutine(IgnitionSequence());
	}

	IEnumerator IgnitionSequence()
	{
		// Input stays off for the first half of the thrust ramp, so a tap cannot boost before the
		// first engine has started.
		UserInput.SetInput(false);
		RocketEffects.Instance.SetBasicFlame(true);
		EngineTop.OnLaunch();
		for (int i = 0; i < Engines.Count; i ++)
		{
			Engines[i].OnLaunch();
		}

		bool started = false;

		float timer = 0f;
		if (Engines.Count < 6 && GameManager.CurrentPlanet.Origin == Planet.Type.Earth)
		{
			RocketEffects.Instance.InstantiateTutorialObj(Engines[0].GetBoundsTopPosition());
		}
		// timer is normalised: it grows by deltaTime / ThrustTime, so the ramp lasts ThrustTime
		// seconds. At 0.5 input returns and the bottom engine starts with no pause, and from 0.75
		// onward the countdown smoke is stopped on each frame.
		while (timer <= 1f)
		{
			CurrentThrust = IgnitionVariables.ThrustCurve.Evaluate(timer) * IgnitionVariables.ThrustMax;
			timer += Time.deltaTime / IgnitionVariables.ThrustTime;

			if (timer >= 0.5f && !started)
			{
				started = true;
				UserInput.SetInput(true);
				Engine.StartSequence(0f);
			}

			if (timer >= 0.75f)
			{
				RocketEffects.Instance.SetCountdownSmoke(false);
			}

			yield return null;
		}
	}

	public void ThrustBoost()
	{
		RocketEffects.Instance.DeleteTutorial();
		CurrentThrust += Engine.BoostAmount;

		Engine.StopScale();

		SuccessIndicator.Instance.ShowCorrectIndicator(Engine.Scale);

		AchievementManager.Instance.OnEngineChanged(Engine.Scale);

		StartEngineChange();

		AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.changeThruster, 0.7f, 1f);
	}

	void MissedBoost()
	{
		RocketEffects.Instance.DeleteTutorial();
		RB.isKinematic = true;
		// The bottom engine is hidden rather than exploded, because the loop below only explodes
		// engines that are still active.
		Engines[0].gameObject.SetActive(false);
		for (int i = 0; i < Engines.Count; i ++)
		{
			if (Engines[i].isActiveAndEnabled)
			{
				Engines[i].Explode();
			}
		}
		EngineTop.Explode();
		RocketEffects.Instance.SetBasicFlame(false);

		RocketEffects.Instance.RocketExplosion(transform.position);

		UserInput.SetInput(false);
		GameManager.SetState(GameState.GameOver);

		GameManager.Instance.GameOver(false);

		AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.rocketExplosionBig, 1f, 1f);

		AudioManager.Instance.StopThrust();

		AchievementManager.Instance.OnRocketExplosion();

		IngameUIManager.Instance.OnRocketExplosion();
	}

	void StartEngineChange()
	{
		StartCoroutine(EngineChange());
	}

	IEnumerator EngineChange()
	{
		Engine previousEngine = Engine;

		if (Engines.Count <= 1)
		{
			GameOver();
		}
		else
		{
			float pauseTime = 0f;
			// The branches are tested in the order 3, 2, 1, and the first bound the scale falls
			// under picks both the particle and the pause given to the next engine. If none
			// matches, the next engine starts with no pause.
			if (Engine.Scale < Constants.PerfectScale3)
			{
				RocketEffects.Instance.PlayPerfectParticle(RocketEffects.PerfectParticle.Perfect3);
				pauseTime = Constants.PerfectPauseTime3;
			}
			else if (Engine.Scale < Constants.PerfectScale2)
			{
				RocketEffects.Instance.PlayPerfectParticle(RocketEffects.PerfectParticle.Perfect2);
				pauseTime = Constants.PerfectPauseTime2;
			}
			else if (Engine.Scale < Constants.PerfectScale1)
			{
				RocketEffects.Instance.PlayPerfectParticle(RocketEffects.PerfectParticle.Perfect1);
				pauseTime = Constants.PerfectPauseTime1;
			}

			//destroy last engine
			Engine.Use();

			Engines.Remove(previousEngine);

			Engine = Engines[0];
			EnginePiecesLeft --;

			Engine.StartSequence(pauseTime);

			yield return null;
		}

		RocketEffects.Instance.SetBasicFlame(true);
	}

	void GameOver()
	{
		GameManager.SetState(GameState.GameOver);
		RB.useGravity = true;

		RocketEffects.Instance.StartTrailScale();

		RocketEffects.Instance.HideBasicFlame();
		EngineTop.Hide();

		EnvironmentManager.Instance.SetMarsLight();
		EnvironmentManager.Instance.SetExtraPlanets();
		HighscoreMarker.Instance.Initialize();

		AudioManager.Instance.StartCapsuleFallLoop();
		AudioManager.Instance.StartBeepLoop();

		AudioManager.Instance.FadeOutThrust();

		AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.endFlight, 1f, 1f);
		AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.endWaitTime, 1f, 1f);

		UserInput.SetInput(false);
		IngamePlanet.Instance.Place();
		IngamePlanet.Instance.SetPlanetAssets();
	}

	int m_previousScore;

	void FixedUpdate()
	{
		// m_previousScore keeps the highest whole-unit height reached, so falling turns true once
		// the rocket is below that peak; for example, a peak of 200.7 stores 200, and y 199.5
		// counts as falling.
		m_previousScore = Mathf.Max(m_previousScore, (int)transform.position.y);
		bool falling = m_previousScore > transform.position.y;

		// Above a score of 13000, drag grows by 0.03 per second up to 1, so starting from 0 it
		// takes about 33 seconds to reach the cap.
		if (GameManager.Instance.Score > 13000)
		{
			RB.drag += 0.03f * Time.deltaTime;
			RB.drag = Mathf.Clamp(RB.drag, 0f, 1f);
		}

		// After game over no thrust is applied. Setting Alive to false lets only one of the ground
		// explosion and the parachute fire, and the ground check runs first in each step.
		if (GameManager.State == GameState.GameOver)
		{
			if (Alive)
			{
				if (transform.position.y <= 0)
				{
					RocketEffects.Instance.GenerateGenericExplosion(transform.position);
					AudioManager.Instance.StopCapsuleFallLoop();
					Alive = false;
				}
			}

			if (!m_ejectAudioPlayed && HasReachedParachuteAltitude)
			{
				if (transform.position.y < 130)
				{
					if (falling)
					{
						m_ejectAudioPlayed = true;
						AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.preParachute, 1f, 1f);
					}
				}
			}

			// The parachute opens below 30 only if the rocket climbed above 30 during flight;
			// otherwise it falls until the ground explosion at y <= 0.
			if (HasReachedParachuteAltitude)
			{
				if (transform.position.y < 30 && Alive)
				{
					RocketEffects.Instance.OpenParachute();
					HasParachuteOpened = true;
					Alive = false;
					AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.parachuteOpen, 1f, 1f);

					RocketEffects.Instance.StartTrailReverseScale();
				}
			}

			return;
		}

		if (transform.position.y > 30)
		{
			HasReachedParachuteAltitude = true;
		}

		float playThreshhold = 75f;
				
		if (transform.position.y > playThreshhold && !m_hasGoneThroughClouds)
		{
			m_hasGoneThroughClouds = true;
			AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.goingThroughClouds, 1f, 1f);
		}

		//movement
		RB.AddForce(transform.forward.normalized * CurrentThrust * Constants.ForceModifier, ForceMode.Force);

	}

	bool m_ejectAudioPlayed;

	void Update()
	{
		//DEBUG
		if (Engine.Scale < 0.03f && GameManager.State == GameState.Flying && m_debugHighscoreTestMode)
		{
			ThrustBoost();
		}
	}

	public Vector3 GetMiddlePosition()
	{
		// This is the midpoint of the bottom and top engines, so it needs at least one engine, and
		// with exactly one it is that engine's position.
		int maxEngineIndex = Engines.Count - 1;
		Vector3 result = (Engines[0].transform.position + Engines[maxEngineIndex].transform.position)/2f;
		return result;
	}

	public void MoveToMars()
	{
		StartCoroutine(MarsSequence());
	}

	IEnumerator MarsSequence()
	{
		RB.isKinematic = true;
		RB.useGravity = false;

		Vector3 landPos = IngamePlanet.Instance.LandNode.position;

		Vector3 startPos = transform.position;

		float time = 0f;
		float moveTime = 3f;

		// The rocket moves to LandNode over moveTime seconds while x is scaled by a factor that
		// starts at 1.003 and eases to 1. startPos.x is scaled on each frame too, so the offset
		// compounds; with startPos.x at 10, the first frame puts x at 10.03.
		float xMultiplier = 1.003f;

		float xMul = xMultiplier;
		while (time <= 1f)
		{
			Vector3 pos = Vector3.Lerp(startPos, landPos, time);

			startPos.x *= xMul;

			pos.x *= xMul;

			transform.position = pos;

			xMul = Mathf.Lerp(xMultiplier, 1f, time);

			time += Time.deltaTime / moveTime;

			yield return null;
		}

		HasReachedMarsParachutePosition = true;
		RocketEffects.Instance.OpenParachute();
	}

}

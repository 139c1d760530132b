/*
 * Drives the rocket's visual effects: flame and trail placement, countdown smoke, stage-change
 * particles, trail widening, explosions and the parachute. Each frame, Update moves the flame and
 * trail to the exhaust end of the rocket's active engine and copies that engine's thruster scale.
 * Start reads Rocket.Instance.Engines, so the rocket must have built its engines first. Explosions
 * come from two pools filled in Start, 19 engine effects and 50 generic ones, each handed out in
 * order by an index that only increases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FlameEffectVariables
{
	public Transform FlameParent;
	public ParticleSystem ParticleBasicFlame;
	public ParticleSystem ParticleCountdownSmoke;
	public ParticleSystem ParticlePerfect1;
	public ParticleSystem ParticlePerfect2;
	public ParticleSystem ParticlePerfect3;
}

[Serializable]
public class TrailEffectVariables
{
	public Transform TrailParent;
	public TrailRenderer[] Trails;
	public GameObject TrailGlow;
	public void SetTrailVisible(bool enabled)
	{
		TrailParent.gameObject.SetActive(enabled);
	}
}

public class RocketEffects : SingletonBehaviour<RocketEffects> 
{
	[SerializeField]
	public TrailEffectVariables TrailEffectVariables;
	[SerializeField]
	public FlameEffectVariables FlameEffectVariables;

	public Transform m_iceParticleParent;
	public ParticleSystem m_iceParticles;

	public ParticleSystem m_peopleParticles;

	public GameObject m_explosionPrefab;
	public GameObject m_rocketExplosionPrefab;
	public GameObject m_rocketPiecePrefab;
	public GameObject m_parachutePrefab;

	public GameObject m_tutorialPrefab;
	GameObject m_tutorialObject;

	public Transform m_thrusterParent;

	public AudioClip[] m_peopleDeadClips;

	void Start()
	{
		TrailEffectVariables.SetTrailVisible(false);

		// The ice and construction particles are placed at the last engine in the list, which is
		// the top of the stack.
		m_iceParticleParent.position = Rocket.Instance.Engines[Rocket.Instance.Engines.Count - 1].transform.position;

		m_constructParticleParent.position = Rocket.Instance.Engines[Rocket.Instance.Engines.Count - 1].transform.position;

		PrewarmEngineExplosions();
		PrewarmGenericExplosions();
	}

	void Update()
	{
		EffectPositions();
		UpdateThrusterScale();
	}

	public void UpdateThrusterScale()
	{
		// Without a thruster parent the method does nothing; otherwise the thruster follows the
		// active engine's ThrusterScale on all three axes.
		if (!m_thrusterParent)
		{
			return;
		}

		float scale = Rocket.Instance.Engine.ThrusterScale;
		m_thrusterParent.localScale = new Vector3(scale, scale, scale);
	}

	public void InstantiateTutorialObj(Vector3 pos)
	{
		m_tutorialObject = Instantiate(m_tutorialPrefab.gameObject, pos, Quaternion.identity);
		m_tutorialObject.transform.parent = Rocket.Instance.transform;
	}

	public void DeleteTutorial()
	{
		// The tutorial marker is hidden, not destroyed, and a missing marker is ignored.
		if (m_tutorialObject)
		{
			m_tutorialObject.SetActive(false);
		}
	}

	public void SetBasicFlame(bool enabled)
	{
		if (enabled)
		{
			FlameEffectVariables.ParticleBasicFlame.Play();
		
		}
		else
		{
			FlameEffectVariables.ParticleBasicFlame.Stop();
		}

	}

	public void SetCountdownSmoke(bool enabled)
	{
		// The trail is made visible on both calls, so it stays shown once the countdown starts.
		TrailEffectVariables.SetTrailVisible(true);
		if (enabled)
		{
			m_iceParticles.Play();
			FlameEffectVariables.ParticleCountdownSmoke.Play();
		}
		else
		{
			m_iceParticles.Stop();
			FlameEffectVariables.ParticleCountdownSmoke.Stop();
		}
	}

	void EffectPositions()
	{
		// The update is skipped once the rocket is no longer alive or has no active engine, which
		// leaves the flame and trail where they were.
		if (!Rocket.Instance.Alive || Rocket.Instance.Engine == null)
		{
			return;
		}

		Transform engineParent = Rocket.Instance.Engine.m_scaleable;

		float height = Rocket.Instance.Engine.m_height;
		// The effect point is the engine's scaleable origin moved back along its local -Z axis by
		// m_height times its z scale; with m_height 2 and z scale 0.5, it sits 1 unit behind.
		Vector3 dirVec = engineParent.TransformVector(new Vector3(0, 0, -1));
		dirVec.Normalize();
		height = engineParent.localScale.z * height;

		Vector3 vec = engineParent.position + dirVec * height;

		FlameEffectVariables.FlameParent.position = vec;

		TrailEffectVariables.TrailParent.position = vec;
	}

	public void RocketExplosion(Vector3 pos)
	{
		m_thrusterParent.gameObject.SetActive(false);
		TrailEffectVariables.TrailGlow.SetActive(false);

		CameraFollow.Instance.Shake(0.7f, 0.97f, 3f);

		ExplosionFlash.Instance.Flash();

		GameObject piece = Instantiate(m_rocketPiecePrefab, pos, Quaternion.identity);
		piece.GetComponent<BlownOutRocketPiece>().Initialize();

		int people = ResourceManager.CurrentPeopleInRocket;
		// People are clamped to 0..100 so the short casts below hold. With nobody aboard, the
		// method returns before the sound and the burst; otherwise the burst emits exactly that
		// many particles.
		people = Mathf.Clamp(people, 0, 100);
		if (people <= 0)
		{
			return;
		}

		int clipToPlay = UnityEngine.Random.Range(0, m_peopleDeadClips.Length);
		AudioManager.Instance.PlaySFX(m_peopleDeadClips[clipToPlay], 1f, 1f, true);

		var emission = m_peopleParticles.emission;
		var bursts = new ParticleSystem.Burst[1];
		bursts[0].minCount = (short)people;
		bursts[0].maxCount = (short)people;
		emission.SetBursts(bursts);
		m_peopleParticles.Play();
	}

	public void GenerateGenericExplosion(Vector3 pos)
	{

		var e = GetGenericExplosion();
		e.gameObject.SetActive(true);
		e.Explode(pos);

		// The small explosion sound plays only after game over.
		if (GameManager.State == GameState.GameOver)
		{
			AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.smallExplosion, 0.2f, 1f);
		}

	}

	List<ExplosionEffect> m_engineExplosions = new List<ExplosionEffect>();
	int m_engineExplosionIndex;

	void PrewarmEngineExplosions()
	{
		int amount = 19;

		for (int i = 0; i < amount; i ++)
		{
			GameObject obj = Instantiate(m_rocketExplosionPrefab, Vector3.zero, Quaternion.identity);
			ExplosionEffect ee = obj.GetComponent<ExplosionEffect>();
			m_engineExplosions.Add(ee);

			// Pooled effects are made inactive after Initialize and switched on only when they are
			// handed out.
			ee.Initialize();
			obj.SetActive(false);
		}
	}

	ExplosionEffect GetEngineExplosion()
	{
		var e = m_engineExplosions[m_engineExplosionIndex];
		m_engineExplosionIndex ++;

		return e;
	}

	List<ExplosionEffect> m_genericExplosions = new List<ExplosionEffect>();
	int m_genericExplosionIndex;

	void PrewarmGenericExplosions()
	{
		int amount = 50;

		for (int i = 0; i < amount; i ++)
		{
			GameObject obj = Instantiate(m_explosionPrefab, Vector3.zero, Quaternion.identity);
			ExplosionEffect ee = obj.GetComponent<ExplosionEffect>();
			m_genericExplosions.Add(ee);

			ee.Initialize();
			obj.SetActive(false);
		}
	}

	ExplosionEffect GetGenericExplosion()
	{
		var e = m_genericExplosions[m_genericExplosionIndex];
		m_genericExplosionIndex ++;

		return e;
	}

	public void GenerateEngineExplosion(Vector3 pos)
	{
		var e = GetEngineExplosion();
		e.gameObject.SetActive(true);
		e.Explode(pos);

	}

	public void OpenParachute()
	{
		// Making the body kinematic stops gravity and forces from moving the capsule once the
		// parachute is out.
		Rocket.Instance.RB.isKinematic = true;

		Rocket.Instance.Engine.gameObject.SetActive(false);

		FlameEffectVariables.ParticleBasicFlame.gameObject.SetActive(false);

		Vector3 pos = Rocket.Instance.Engines[0].transform.position;
		Instantiate(m_parachutePrefab, pos, Quaternion.identity);
		AudioManager.Instance.StopCapsuleFallLoop();

	}

	Coroutine m_basicFlameScaleRoutine;

	public void StartBasicFlameScale(float time)
	{
		// Any running tween is stopped first, so only one coroutine writes the flame's start size
		// at a time.
		if (m_basicFlameScaleRoutine != null)
		{
			StopCoroutine(m_basicFlameScaleRoutine);
		}
		m_basicFlameScaleRoutine = StartCoroutine(BasicFlameScale(time));
	}

	IEnumerator BasicFlameScale(float time)
	{
		float timer = 0f;
		// startSize goes from 0.1 to 0.9 over time seconds, since timer advances by deltaTime /
		// time.
		while(timer <= 1f)
		{
			var main = FlameEffectVariables.ParticleBasicFlame.main;
			main.startSize = Mathf.Lerp(0.1f, 0.9f, timer);
			timer += Time.deltaTime / time;
			yield return null;
		}
	}

	public void SetBasicFlameScale(float scale)
	{
		if (m_basicFlameScaleRoutine != null)
		{
			StopCoroutine(m_basicFlameScaleRoutine);
		}

		var main = FlameEffectVariables.ParticleBasicFlame.main;
		main.startSize = scale;
	}

	public void HideBasicFlame()
	{
		FlameEffectVariables.ParticleBasicFlame.gameObject.SetActive(false);
	}

	public enum PerfectParticle {Perfect1, Perfect2, Perfect3}

	public void PlayPerfectParticle(PerfectParticle type)
	{
		// The flame is cut to size 0 while the particle plays for the same pause constant that
		// EngineChange gives the next engine.
		SetBasicFlameScale(0f);

		if (type == PerfectParticle.Perfect1)
		{
			StartCoroutine(PlayParticleThenStop(FlameEffectVariables.ParticlePerfect1, Constants.PerfectPauseTime1));
		}
		else if (type == PerfectParticle.Perfect2)
		{
			StartCoroutine(PlayParticleThenStop(FlameEffectVariables.ParticlePerfect2, Constants.PerfectPauseTime2));
		}
		else if (type == PerfectParticle.Perfect3)
		{
			StartCoroutine(PlayParticleThenStop(FlameEffectVariables.ParticlePerfect3, Constants.PerfectPauseTime3));
		}
	}

	IEnumerator PlayParticleThenStop(ParticleSystem ps, float delay)
	{
		ps.Play();
		yield return new WaitForSeconds(delay);
		ps.Stop();
	}

	public void StartTrailScale()
	{
		// The trail widens per second by 2% of the score; a score of 1000 adds 20 width per
		// second.
		StartCoroutine(TrailScale(GameManager.Instance.Score * 0.02f));
	}

	public void StartTrailReverseScale()
	{
		StartCoroutine(TrailScale(-(GameManager.Instance.Score * 0.02f), true));
	}

	IEnumerator TrailScale(float add, bool endAtZero = false)
	{
		float time = 0f;
		// time grows by 1.5 per second, so the loop lasts about 0.67 seconds. Both widths are set
		// to the clamped start width, kept in 0..30, and a reverse run with endAtZero hides the
		// trail afterwards.
		while (time <= 1f)
		{
			for (int i = 0; i < TrailEffectVariables.Trails.Length; i ++)
			{
				TrailEffectVariables.Trails[i].startWidth += add * Time.deltaTime;
				TrailEffectVariables.Trails[i].endWidth += add * Time.deltaTime;
				float w = Mathf.Clamp(TrailEffectVariables.Trails[i].startWidth, 0f, 30 );
				TrailEffectVariables.Trails[i].startWidth = w;
				TrailEffectVariables.Trails[i].endWidth = w;
			}
			time += Time.deltaTime * 1.5f;
			yield return null;
		}

		if (endAtZero)
		{
			TrailEffectVariables.TrailParent.gameObject.SetActive(false);
		}
	}

	public Transform m_constructParticleParent;
	public ParticleSystem m_constructParticle;

	public void PlayConstructParticle()
	{
		m_constructParticle.Play();
	}
}

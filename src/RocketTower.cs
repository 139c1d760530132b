/*
 * Sizes the launch tower and its bridges to the rocket's engine count using a per-planet
 * multiplier, and at ignition plays the tower's animation and raises every bridge.
 */
using UnityEngine;

public class RocketTower : SingletonBehaviour<RocketTower>
{
	public Animation m_animator;
	public Bridge[] m_bridges;
	public float m_earthScaleMultiplier;
	public float m_marsScaleMultiplier;

	float m_scaleMultiplier;

	void Start()
	{
		// On a planet that is neither Earth nor Mars the multiplier stays 0, leaving the tower at
		// scale 0.
		if (GameManager.CurrentPlanet.Origin == Planet.Type.Earth)
		{
			m_scaleMultiplier = m_earthScaleMultiplier;
		}
		else if (GameManager.CurrentPlanet.Origin == Planet.Type.Mars)
		{
			m_scaleMultiplier = m_marsScaleMultiplier;
		}

		SetScale();
	}

	public void SetScale()
	{
		// Scale grows linearly with engine count; 10 engines at a multiplier of 0.2 give scale 2.
		float scale = Rocket.Instance.Engines.Count * m_scaleMultiplier;
		transform.localScale = new Vector3(scale, scale, scale);

		for (int i = 0; i < m_bridges.Length; i ++)
		{
			m_bridges[i].SetScale();
		}
	}

	public void OnIgnition()
	{
		m_animator.Play();

		for (int i = 0; i < m_bridges.Length; i ++)
		{
			m_bridges[i].RaiseBridge();
		}
	}

	public void SpawnPeople()
	{
		int random = Random.Range(0, m_bridges.Length);
		m_bridges[random].SpawnPeople();
	}
}

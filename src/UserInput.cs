/*
 * Turns a press into a stage boost on the Rocket on the same GameObject, but only while flying,
 * with input enabled and the pointer not over UI.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UserInput : MonoBehaviour
{
	/// <summary>
	/// Static so that Rocket can toggle it during ignition and at game over without holding a
	/// reference.
	/// </summary>
	public static bool InputEnabled { get; private set; }

	Rocket m_rocket;

	void Start()
	{
		SetInput(true);
		m_rocket = GetComponent<Rocket>();
	}

	void Update()
	{
		if (InputManager.OnDown)
		{
			if (GameManager.State == GameState.Flying && InputEnabled && !EventSystem.current.IsPointerOverGameObject())
			{
				m_rocket.ThrustBoost();
			}
			else if (GameManager.State == GameState.GameOver && InputEnabled)
			{
			
			}
		}
	}

	public static void SetInput(bool enabled)
	{
		InputEnabled = enabled;
	}
}

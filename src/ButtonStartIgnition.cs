/*
 * Starts the rocket and the on-screen countdowns together, then destroys this button so it cannot
 * be pressed again.
 */
using UnityEngine;

public class ButtonStartIgnition : MonoBehaviour
{
    public void StartIgnition()
    {
        Launch();
    }

    private void Launch()
    {
        Rocket.Instance.StartCountdown();
        Countdown.Instance.StartCountdown();
        Destroy(gameObject);
    }
}

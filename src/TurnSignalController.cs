/*
 * Wraps a particle system as an on/off light. SetState plays or stops the particles only when the
 * request differs from the cached state, and one overload recolours them first. Reset clears the
 * cached state and stops the particles.
 */
using UnityEngine;

public class TurnSignalController : MonoBehaviour
{
	public ParticleSystem particles;

	[Space]
	public bool setColorOnStart;

	[ConditionalHide(nameof(setColorOnStart))]
	public Color startColor;

	protected bool state;

	private void Start()
	{
		if (setColorOnStart)
		{
		    var main = particles.main;
		    main.startColor = startColor;
		}
	}

	/// <summary>
	/// Stops the particles and clears state, so the next SetState(true) plays them again.
	/// </summary>
	public void Reset()
	{
		state = false;
		particles.Stop();
		if (setColorOnStart)
		{
		    var main = particles.main;
		    main.startColor = startColor;
		}
	}

	public void SetState(bool newState)
	{
		if (state == newState) return;
		state = newState;

		if (state)
		{
		    if (particles.isStopped) particles.Play();
		}
		else
		{
		    if (particles.isPlaying) particles.Stop();
		}
	}

	public void SetState(bool newState, Color c)
	{
		// The colour is applied even when the state does not change.
		var main = particles.main;
		main.startColor = c;
		SetState(newState);
	}
}

/*
 * Tracks whether a countdown animation is running. init starts it, fires the animator trigger and
 * plays the optional sound, and notifyEndCountDown or reset marks it finished.
 */
using UnityEngine;

public class CountDownController : MonoBehaviour {

	public const string INITCOUNTDOWN_TRIGGER = "InitCountDown";

	public Animator animator;

	public AudioClip m_countDownSound;

	/// <summary>
	/// Starts true, so isPlaying reports false until init is called.
	/// </summary>
	private bool m_endCountDown = true;

	public void init()
	{
		m_endCountDown = false;
		animator.SetTrigger (INITCOUNTDOWN_TRIGGER);

		if (m_countDownSound != null)
			SoundController.instance.play (m_countDownSound, 1);
	}

	public void reset()
	{
		m_endCountDown = true;
	}

	public bool isPlaying()
	{
		return !m_endCountDown;
	}

	public void notifyEndCountDown()
	{
		m_endCountDown = true;
	}
}

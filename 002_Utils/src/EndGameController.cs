/*
 * Plays the end-of-game sequence and reports its progress through two flags. load must supply the
 * camera before any message is shown, because the message is moved to the camera's position. A win
 * plays the splash and win sounds, triggers the bath animation, and shows the win message after
 * m_winGameWaitTime seconds. A loss shows the lose message at once. The message animation's end
 * arrives through notifyEndGameMessage, which sets both flags, and reset clears them and rewinds
 * the bath animator.
 */
using UnityEngine;
using System.Collections;

public class EndGameController : MonoBehaviour {

	public const string RESET_BATH = "Reset";
	public const string WIN_TRIGGER = "EndGame";
	public const string ENDGAMEMESSAGE_TRIGGER = "ShowEndGameMessage";

	public Animator m_endWinGameAnimator;

	public Animator m_endGameMessageAnimator;
	public SpriteRenderer m_endGameMessageSprite;
	public Sprite m_winSprite;
	public Sprite m_loseSprite;

	public GameObject m_endPart;
	public GameObject m_endPlayablePointObject;

	public float m_winGameWaitTime;
	public float m_winGameSoundWaitTime;

	public AudioClip m_splashSound;
	public AudioClip m_winSound;
	public AudioClip m_loseSound;

	private Camera m_camera;

	/// <summary>
	/// Set when a win or loss starts the sequence, while m_endEndGameAnimation is set only when the
	/// message animation reports its end.
	/// </summary>
	private bool m_initEndGameAnimation;
	private bool m_endEndGameAnimation;

	public void load(Camera camera)
	{
		m_camera = camera;
	}

	public void reset()
	{
		m_endWinGameAnimator.SetTrigger (RESET_BATH);
		m_initEndGameAnimation = false;
		m_endEndGameAnimation = false;
	}

	public Vector3 getEndPlayablePoint()
	{
		return m_endPlayablePointObject.transform.position;
	}

	public void setPosition(Vector3 position)
	{
		m_endPart.transform.position = position;
	}

	public bool isEndGameAnimationInitialized()
	{
		return m_initEndGameAnimation;
	}

	public bool isEndGameAnimationEnded()
	{
		return m_endEndGameAnimation;
	}

	public void notifyWinGame()
	{
		m_initEndGameAnimation = true;
		m_endEndGameAnimation = false;

		SoundController.instance.play (m_splashSound, 1);
		m_endWinGameAnimator.SetTrigger (WIN_TRIGGER);

		// The message waits on a coroutine, so this method returns right away and both sounds
		// start in the same frame.
		StartCoroutine (waitTimeToShowWinMessage ()); 

		SoundController.instance.play (m_winSound, 1);
	}

	public void notifyLostGame()
	{
		m_initEndGameAnimation = true;
		m_endEndGameAnimation = false;

		showEndGameMessage (false);
	}

	public void notifyEndGameMessage()
	{
		m_initEndGameAnimation = true;
		m_endEndGameAnimation = true;
	}

	private void showEndGameMessage(bool win)
	{
		m_endGameMessageAnimator.gameObject.transform.position = m_camera.transform.position;

		if (win) {
			m_endGameMessageSprite.sprite = m_winSprite;
		} else {
			m_endGameMessageSprite.sprite = m_loseSprite;
			SoundController.instance.play (m_loseSound, 1);
		}

		m_endGameMessageAnimator.SetTrigger (ENDGAMEMESSAGE_TRIGGER);
	}

	private IEnumerator waitTimeToShowWinMessage()
	{
		yield return new WaitForSeconds (m_winGameWaitTime);
		showEndGameMessage (true);
	}
}

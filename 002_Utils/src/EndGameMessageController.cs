/*
 * Forwards the end of the message animation to EndGameController, marking the end-game sequence
 * finished.
 */
using UnityEngine;

public class EndGameMessageController : MonoBehaviour {

	public EndGameController m_mainController;

	public void notifyEndMessageAnimation()
	{
		m_mainController.notifyEndGameMessage ();
	}
}

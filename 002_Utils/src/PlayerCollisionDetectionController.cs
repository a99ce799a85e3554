using UnityEngine;

/*
*	Class to controll the collision
*	of the behavior script "PlayerCollisionDetection"
*/
public class PlayerCollisionDetectionController : MonoBehaviour {
	
	// The player main controller
	public PlayerController m_mainController;

    /*
	*	Nofity the player main controller when it detects a collision
	*	
	*/
    void OnTriggerEnter2D(Collider2D other) {
        // Notify the player main controller
		m_mainController.notifyCollision(other);
	}
}

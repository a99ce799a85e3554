using UnityEngine;

/*
*	A class to controll the obstacle vine
*	
*/
public class VineObstacle : LevelObstacle  {
	
    // The animator of the obstacle
	public Animator m_animator;
    // The hit vine sound
    public AudioClip m_hitSound;

    /*
    *	Initialize the vine
    *	
    */
    override public void load(LevelObstacleMarker marker) {
        // A hit counts only while the player falls with negative y speed. Moving up through the
        // vine triggers nothing.
        base.load(marker);

        // When the player hit this obstacle
        m_playerCollisionAction = delegate(Collider2D playerCollider) {
			
			// If the player is falling down
			if (m_player.getSpeed().y < 0) {
				// Play the hit sound
				SoundController.instance.play(m_hitSound);
				// Start the player hit animation
				m_animator.SetTrigger(PLAYERCOLLISION_TRIGGER);
			}
        };
    }
}

using UnityEngine;

/*
*	A class to controll the obstacle rocks
*	
*/
public class RockObstacle : LevelObstacle {

	// Triggers to the animatior
	public const string HIT_TRIGGER = "Hit";

	// The animator component of this object
	public Animator m_animator;
	// The effect to be animated when the player hit the rock
	public GameObject m_smashObject;
	// The fish that hit the rock and will be animated
	public GameObject m_smashFishObject;
	// The fish falling down after the hit, to animate
	public GameObject m_fallingFishObject;
	// The water effects full animated
	public GameObject m_waterEffects;
    // The sound when the player hit the rock
    public AudioClip m_crashSound;

    // A vector to save the middle point between the rock a env, for the slash effect
    private Vector2 m_middlePoint;
	// A vector to save the last water scale of this rock
	private Vector3 m_lastLocalScale = new Vector3(1f, 1f, 1f);

	/*
	*	Initializes the rock
	*	
	*/
	public override void load(LevelObstacleMarker marker) {
		// The rock does not call reset on load. On a hit the smash effect goes halfway between
		// player and rock and keeps its own z: player (0,2) and rock (0,4) give (0,3). The run
		// ends when the hit animation calls notifyEndAnimation.
		base.load(marker);
		
		// When the player hit this obstacle
		m_playerCollisionAction = delegate(Collider2D playerCollider) {
            // Play the crashing sound
            SoundController.instance.play(m_crashSound);

            // Calculate the middle point for the smashing
            m_middlePoint = Vector3.Lerp(playerCollider.transform.position, transform.position, 0.5f);
			
			// Move the effect to the middle point
			m_smashObject.transform.position = 
				new Vector3(m_middlePoint.x,
				            m_middlePoint.y,
				            m_smashObject.transform.position.z);
			
			// Move the smashed fish to the player position
			m_smashFishObject.transform.position = new Vector3(
				playerCollider.transform.position.x,
				playerCollider.transform.position.y,
				m_smashFishObject.transform.position.z);
			
			// Rotate the smashed fish to the player rotation
			m_smashFishObject.transform.rotation = m_player.getRotation();
			
			// Move the falling fish to the player last position
			m_fallingFishObject.transform.position = new Vector3(
				playerCollider.transform.position.x,
				playerCollider.transform.position.y,
				m_fallingFishObject.transform.position.z);
			
			// Start the player hit animation
			m_animator.SetTrigger(HIT_TRIGGER);
		};
	}

	#region animator notification methods

	/*
	*	Called when the hit animation ends
	*/
	public void notifyEndAnimation() {
		// Notify the main controller
		m_player.notifyEndGame(false);
	}

	#endregion
	
	/*
	*	When enabled
	*	Reset the last scale
	*/
	void OnEnable() {
		// Restores the water scale saved while the marker had the rock culled.
		m_waterEffects.transform.localScale = m_lastLocalScale;
	}
	
	/*
	*	When disabled
	*	Save the last scale
	*/
	void OnDisable() {
		m_lastLocalScale = m_waterEffects.transform.localScale;
	}

	/*
	*	Reset the rock state
	*	
	*/
	public override void reset() {
		// Both the live and the saved scale are cleared. If reset runs while the rock is culled,
		// OnEnable would otherwise reapply the stale saved scale.
		m_waterEffects.transform.localScale = new Vector3(1f, 1f, 1f);
		
		// Reset the water scale saved
		m_lastLocalScale = new Vector3(1f, 1f, 1f);
	}

}

using UnityEngine;

/*
*	A class to controll the obstacle tiki mask
*	
*/
public class TikiMaskObstacle : LevelObstacle {
	
	// Triggers to the animatior
	public const string OPEN_TRIGGER = "OpenTiki";
	/// <summary>
	/// Trigger names must match this mask's animator parameters.
	/// </summary>
	public const string CLOSE_TRIGGER = "CloseTiki";
	public const string HIT_TRIGGER = "Hit";
	
	// The animator component of this object
	public Animator m_animator;
	// Each tiki mask state of animation, they must be switched off
	// and switch on in animation calls
	public GameObject m_tikiNormal;
	public GameObject m_tikiMad;
	// The effect to be animated when the player hit the mask
	public GameObject m_smashObject;
	// The fish that hit the mask and will be animated
	public GameObject m_smashFishObject;
    // The fish falling down after the hit, to animate
    public GameObject m_fallingFishObject;
    // The water effects full animated
    public GameObject m_waterEffects;
    // The time that the mask will be still after being hit
    public float m_timeWhileFalling;
    // The opening and closing sound of mask
    public AudioClip m_openSound;
    public AudioClip m_closeSound;
    // The distance to play the sound
    public float m_minDistanceToPlaySound;
    // The sound when the player hit the mask
    public AudioClip m_crashSound;

    // A vector to save the middle point between the mask and the player, for the smash effect
    private Vector2 m_middlePoint;
	
	// Timer to change the state
	private float m_timeToChange;
	// Timer to controll the collision
	private float m_hitTimer;
	// Timer to the next animation state
    private float m_openCloseTimer;
    // If the mask its opened or closed
    private bool m_open = false;
	
	/*
	*	Initializes the mask
	*	
	*/
	public override void load(LevelObstacleMarker marker) {
		// load does not call reset, so reset must run before the first tick, because until then
		// m_timeToChange is 0. On a hit, toggling pauses for m_timeWhileFalling seconds, and the
		// run ends when the hit animation calls notifyEndAnimation.
		base.load(marker);
		
		// When the player hit this obstacle
		m_playerCollisionAction = delegate(Collider2D playerCollider) {

            // Play the crash sound
            SoundController.instance.play(m_crashSound);

            // Save the timer to open and close the mask
            m_hitTimer = m_timeWhileFalling;
			
			// Calculate the middle point for the smashing
			m_middlePoint = Vector3.Lerp(playerCollider.transform.position, 
                                         transform.position, 
			                             0.5f);
			
			// Move the smashing effect to the middle point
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

            // Move the falling fish object to the player last position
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

	#region level obstacle methods

	/*
	*	Reset the mask state
	*	
	*/
	public override void reset() {
		// Save the state change
		m_timeToChange = m_marker.m_speed;
		
		// Reset the water effects scale
		m_waterEffects.transform.localScale = Vector3.one;
		
		// Reset timers
		m_openCloseTimer = 0f;
        // The state timer counts up from zero, so the first toggle, an open, comes m_timeToChange
        // seconds after reset. A marker speed of 2 opens at 2 s and closes at 4 s. Each toggle
        // restarts the timer at zero and drops any overshoot, so a frame landing at 2.03 loses
        // 0.03 s.
        m_hitTimer = 0f;
        
        // Start the animation closed
        m_open = false;

        // Make sure that the right effect will be reproduced
        m_tikiNormal.SetActive(true);
        // Animation events switch these objects, and reset puts the starting pair back.
        m_tikiMad.SetActive(false);
	}
	
	/*
	*	Controll the state of the mask
	*	
    *   Change the mask state and reproduce mask sounds
    *   
	*/
	override public void tick() {
		// If the object its active
		if (gameObject.activeSelf) {
			
			// If the player was hit
			if (m_hitTimer > 0f) {
				// Decrease the timer
				m_hitTimer -= Time.deltaTime;
			} else {
				// Increase the state timer
				m_openCloseTimer += Time.deltaTime;
				
				// When it is time to change the state
				if (m_openCloseTimer >= m_timeToChange) {
					// Reset the state timer
					m_openCloseTimer = 0f;
					
					// If its opened
					if (m_open) {

                        // Play the closing sound
                        if (Vector2.Distance(m_camera.transform.position, transform.position) < m_minDistanceToPlaySound)
                        {
                            // The marker never culls tiki masks, so this distance check, which
                            // ignores z, is what keeps far masks silent.
                            SoundController.instance.playAtPoint(m_closeSound, transform.position);
                        }

                        // Close the mask
                        m_animator.SetTrigger(CLOSE_TRIGGER);
					} else {

                        // Play the opening sound
                        if (Vector2.Distance(m_camera.transform.position, transform.position) < m_minDistanceToPlaySound)
                        {
                            SoundController.instance.playAtPoint(m_openSound, transform.position);
                        }

                        // Open the mask
                        m_animator.SetTrigger(OPEN_TRIGGER);
					}
					
					// switch the state
					m_open = !m_open;
				}
			}
		}
	}

	#endregion

}

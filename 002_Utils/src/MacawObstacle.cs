using UnityEngine;

/*
*	A class to controll the obstacle macaw
*	
*/
public class MacawObstacle : LevelObstacle  {
	
    // The animator of this obstacle
	public Animator m_animator;
    // The speed of the caught fish
	// during the caught effect
	public Vector2 m_fishCaughtSpeed;
    // The time to start the caught effect
	public float m_timeToFishCaughtAnim;
    // The time to end the caught effect
	public float m_timeToEndFishCaughtAnim;
    // The sound of this macaw
    public AudioClip m_macawSound;
    // The distance to play the sound
    public float m_minDistanceToPlaySound;
    // The sound when the player hit this macaw
    public AudioClip m_crashSound;

    // The speed of the obstacle during the level being performed
	private float m_speed;
    // A timer for controlling de fish caught effect
	private float m_fishCaughtTimer;

    /*
	*	Initialize the obstacle
	*	
	*/
    override public void load(LevelObstacleMarker marker) {
        // Base load comes first, because the reset at the end reads m_marker.
        base.load(marker);

        // When the player hit this obstacle
		m_playerCollisionAction = delegate(Collider2D playerCollider) {

            // Play the crashing sound
            SoundController.instance.play(m_crashSound);

            // Start the fish caught animation
            m_animator.SetTrigger(PLAYERCOLLISION_TRIGGER);

            // Save the timer
			m_fishCaughtTimer = m_timeToFishCaughtAnim + m_timeToEndFishCaughtAnim;

			// Orientate and controll the direction of the fish
			// In fish caught effect through the x coordinate
			if (m_speed > 0f) {
				// The caught fish drifts the way the macaw was flying. Only the x sign of the
				// inspector value is overwritten, while its x magnitude and its y are kept.
				m_fishCaughtSpeed = new Vector2(Mathf.Abs(m_fishCaughtSpeed.x), m_fishCaughtSpeed.y);
			} else {
				m_fishCaughtSpeed = new Vector2(-Mathf.Abs(m_fishCaughtSpeed.x), m_fishCaughtSpeed.y);
			}
		};
		
		reset();
	}
	
    /*
	*	Reset the obstacle
	*	
	*/
    override public void reset()
    {
        // Save the speed value
		m_speed = m_marker.m_speed;

        // Move to the initial position
		transform.position = m_marker.transform.position;

        // Reset the caught timer
		m_fishCaughtTimer = 0f;

        // Orientate the macaw
		updateOrientation();
	}
	
    /*
	*	Controll the state of this obstacle
	*	
	*/
    override public void tick() {
        // If the player was hit
		if (m_fishCaughtTimer > 0f) {

            // Decrease the caught timer
			m_fishCaughtTimer -= Time.deltaTime;

            // Once the caught effect starts, translate the caught fish
            if (m_fishCaughtTimer < m_timeToEndFishCaughtAnim) {
                // The timer runs for the start and end durations together. Example: 0.5 and 1.5
                // give 2.0, and the drift starts once it is under 1.5, after 0.5 s. This branch
                // has no activeSelf check, unlike the movement branch.
                transform.Translate(m_fishCaughtSpeed * Time.deltaTime);
            }

            // If it ends, notify the end of the game
            if (m_fishCaughtTimer <= 0f)
            {
                // Runs on a single tick only. After this the timer is no longer above zero, so
                // later ticks take the movement branch.
                m_player.notifyEndGame(false);
            }

        // Else
        } else {
            // If the object its active
            if (gameObject.activeSelf) {
                // If the speed is going to left
                if (m_speed < 0f) {

                    // If the translation of the Macaw to the left is too far from the level limit
                    // Change its speed and its direction
                    if (transform.position.x + m_speed * Time.deltaTime < m_marker.m_minPositionX) {
                        m_speed = -m_speed;
                        // m_speed is already positive here, so Mathf.Abs recovers this frame's
                        // step and the overshoot is mirrored back inside the limit. Example: min
                        // -2.89, x -2.85 and step 0.1 give -2.95, which is placed at -2.83.
                        transform.position = new Vector3(m_marker.m_minPositionX + Mathf.Abs(m_marker.m_minPositionX - (transform.position.x - Mathf.Abs(m_speed) * Time.deltaTime)),
                            transform.position.y,
                            transform.position.z);

                        // Play the macaw sound
                        if (Vector2.Distance(m_camera.transform.position, transform.position) < m_minDistanceToPlaySound) {
                            // Sound plays only on a bounce near the camera, and the distance
                            // ignores z.
                            SoundController.instance.play(m_macawSound);
                        }
                        
                        // Update its orientation
                        updateOrientation();
                    }
                    // Else only translate it
                    else {
                        // Translate works in local space. The mirrored scale from
                        // updateOrientation does not reverse the step, since only rotation changes
                        // its direction.
                        transform.Translate(Vector3.right * m_speed * Time.deltaTime);
                    }
                } else if (m_speed > 0f) {
                    // If the translation of the Macaw to the right is too far from the level limit
                    // Change its speed and its direction
                    if (transform.position.x + m_speed * Time.deltaTime > m_marker.m_maxPositionX) {
                        m_speed = -m_speed;
                        // m_speed is already negative, so Mathf.Abs recovers the step and the
                        // overshoot is mirrored inside the limit. Example: max 2.89, x 2.85 and
                        // step 0.1 give 2.83.
                        transform.position = new Vector3(m_marker.m_maxPositionX - Mathf.Abs(m_marker.m_maxPositionX - (transform.position.x + Mathf.Abs(m_speed) * Time.deltaTime)),
                            transform.position.y,
                            transform.position.z);

                        // Play the macaw sound
                        if (Vector2.Distance(m_camera.transform.position, transform.position) < m_minDistanceToPlaySound) {
                            SoundController.instance.play(m_macawSound);
                        }

                        // Update its orientation
                        updateOrientation();
                    }
                    // Else only translate it
                    else {
                        transform.Translate(Vector3.right * m_speed * Time.deltaTime);
                    }
                }
            }
        }
    }

    /*
	*	Update the orientation of the object
	*	based on its speed using the x coordinate of its scale
	*	
	*/
    private void updateOrientation() {
        // Mirrored on x while moving right, and zero or negative speed keeps the unflipped scale.
        // This overwrites any other scale on the macaw root.
        if (m_speed > 0f) {
            transform.localScale = new Vector3(-1f, 1f, 1f);
        } else {
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }
	
}

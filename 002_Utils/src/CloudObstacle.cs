using UnityEngine;

/*
*	A class to controll the obstacel clouds
*	
*/
public class CloudObstacle : LevelObstacle   {

	// A vector to save the last scale of the clould object
	private Vector3 m_lastCloudScale = new Vector3(1f, 1f, 1f);

    // The animator of this obstacle
    public Animator m_animator;
    // The time to end the electrocution effect
    public float m_timeToEndElectrocution;
    // The electrocution fish game object to be animated
    public GameObject m_electrocutedFishObject;
    // The falling fish game object to be animated
    public GameObject m_fallingFishObject;
    // The cloud to be animated
    public GameObject m_cloudObject;
    // The sound of the cloud
    public AudioClip m_cloudSound;
    // The distance to play the sound
    public float m_minDistanceToPlaySound;
    // The sound when the fish is electrocuted
    public AudioClip m_electrocutedSound;

    // The speed of this cloud object while the level is being peformed
	private float m_speed;
    // A timer to controll the electrocution effect and player movement disabled while hit
    private float m_hitTimmer;

    /*
	*	Initializes the cloud
	*	
	*/
    public override void load(LevelObstacleMarker marker) {
        // Base load stores the marker first, because the reset at the end of this method reads
        // m_marker's speed and position. On a hit, movement pauses for m_timeToEndElectrocution
        // seconds, and the run ends when the hit animation calls notifyEndAnimation.
        base.load(marker);

        // When the player hit this obstacle
        m_playerCollisionAction = delegate(Collider2D playerCollider) {
            // Play the electrocution sound
            SoundController.instance.play(m_electrocutedSound);
            // Save the timer to disable player movement
            m_hitTimmer = m_timeToEndElectrocution;

            // Move the electrocution fish object to the player position
            m_electrocutedFishObject.transform.position = new Vector3(
				playerCollider.transform.position.x,
				playerCollider.transform.position.y,
				m_electrocutedFishObject.transform.position.z);

            // Rotate the electrocution fish object to the player rotation
			m_electrocutedFishObject.transform.rotation = m_player.getRotation();

            // Move the falling fish object to the player last position
            m_fallingFishObject.transform.position = new Vector3(
				playerCollider.transform.position.x,
				playerCollider.transform.position.y,
				m_fallingFishObject.transform.position.z);

            // Start the player hit animation
            m_animator.SetTrigger(PLAYERCOLLISION_TRIGGER);
		};
		
		// The cloud resets itself on load, so it starts at the marker with the marker's speed. A
		// speed of zero takes neither branch in tick and leaves it still.
		reset();
	}

    /*
	*	Reset the cloud state
	*	
	*/
    public override void reset()
    {
        // Save speed value
        m_speed = m_marker.m_speed;

        // Move to the initial position
		transform.position = m_marker.transform.position;

        // Reset the cloud scale
        m_cloudObject.transform.localScale = Vector3.one;

		// Reset the cloud scale saved
		m_lastCloudScale = new Vector3(1f, 1f, 1f);

        // Reset the timer
        m_hitTimmer = 0f;
    }
	
    /*
	*	Controlls the cloud state
	*	
	*/
    override public void tick() {
        // If the object its active
        if (gameObject.activeSelf) {
            // If the player was hit
            if (m_hitTimmer > 0f) {
                // Decrease the timer
                m_hitTimmer -= Time.deltaTime;
            }
            // Else
            else {
                // Move horizontaaly, verifying the movement range
                // Movement to left
                if (m_speed < 0f) {
                    // Bounce when this frame's step would cross the left limit. The limits are
                    // world x, not offsets from the marker.
                    if (transform.position.x + m_speed * Time.deltaTime < m_marker.m_minPositionX) {
                        m_speed = -m_speed;
                        // m_speed is already positive here, so Mathf.Abs recovers this frame's
                        // step and the overshoot is mirrored back inside the limit. Example: min
                        // -2.89, x -2.85 and step 0.1 give -2.95, which is placed at -2.83.
                        transform.position = new Vector3(m_marker.m_minPositionX + Mathf.Abs(m_marker.m_minPositionX - (transform.position.x - Mathf.Abs(m_speed) * Time.deltaTime)),
                            transform.position.y,
                            transform.position.z);

                        // If it was in the limit, verify the distance and play the sound
                        if (Vector2.Distance(m_camera.transform.position, transform.position) < m_minDistanceToPlaySound) {
                            // Sound plays only on a bounce and only near the camera. The distance
                            // ignores z.
                            SoundController.instance.play(m_cloudSound);
                        }
                    }
                    else {
                        // No bounce, so take a plain step. Translate works in local space, so a
                        // rotated cloud would move along its own x.
                        transform.Translate(Vector3.right * m_speed * Time.deltaTime);
                    }
                }
                // Movement to right
                else if (m_speed > 0f) {
                    if (transform.position.x + m_speed * Time.deltaTime > m_marker.m_maxPositionX) {
                        m_speed = -m_speed;
                        // m_speed is already negative here, so Mathf.Abs recovers this frame's
                        // step and the overshoot is mirrored back inside the limit. Example: max
                        // 2.89, x 2.85 and step 0.1 give 2.95, which is placed at 2.83.
                        transform.position = new Vector3(m_marker.m_maxPositionX - Mathf.Abs(m_marker.m_maxPositionX - (transform.position.x + Mathf.Abs(m_speed) * Time.deltaTime)),
                            transform.position.y,
                            transform.position.z);

                        // If it was in the limit, verify the distance and play the sound
                        if (Vector2.Distance(m_camera.transform.position, transform.position) < m_minDistanceToPlaySound) {
                            SoundController.instance.play(m_cloudSound);
                        }
                    }
                    else {
                        transform.Translate(Vector3.right * m_speed * Time.deltaTime);
                    }
                }
            }
        }
    }

    /*
	*	When enabled
	*	Reset the last scale
	*/
    void OnEnable() {
        // Restores the scale saved when the marker culled this cloud, so a scale change survives
        // leaving and reentering view.
        m_cloudObject.transform.localScale = m_lastCloudScale;
    }

    /*
	*	When disabled
	*	Save the last scale
	*/
    void OnDisable() {
        // Runs when the marker deactivates the cloud for being far from the camera.
        m_lastCloudScale = m_cloudObject.transform.localScale;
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

}

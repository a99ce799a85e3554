using UnityEngine;

/*
 *  Each instantiated obstacle will inherits from this class
 * 
 * */
public class LevelObstacle : MonoBehaviour {

    #region constants
    // Triggers of the animator
    public const string PLAYERCOLLISION_TRIGGER = "PlayerCollision";
    /// <summary>
    /// Trigger names must match the parameter names in each obstacle's animator controller, or
    /// SetTrigger fires nothing.
    /// </summary>
    public const string RESET_TRIGGER = "Reset";

    // Player tag
    public const string PLAYER_TAG = "Player";
    #endregion constants

    #region static variables

    // The main camera
    public static Camera m_camera;

    // The player reference
    public static PlayerController m_player;

    #endregion static variables

    #region variables

    // Reference to a marker in the level scene
    protected LevelObstacleMarker m_marker;

    // The delegate for collisions with the player
    protected System.Action<Collider2D> m_playerCollisionAction;

    #endregion variables

    #region methods

    /*
     * Loads the obstacle data
     * */
    virtual public void load(LevelObstacleMarker marker) {
        // Derived load methods call this before anything that reads m_marker. m_camera and
        // m_player are static and shared by every obstacle, so they must be assigned before any
        // obstacle ticks or is hit.
        m_marker = marker;
    }

    /*
	*	Controlls the state of the obstacle
	*	Including sound performing, based on the distance from camera
	*/
    virtual public void tick() { }

    /*
	*	Reset the state of the obstacle
	*	
	*/
    virtual public void reset() { }

    /*
     * Action when the player hit the obstacle
     * */
    public void OnTriggerEnter2D(Collider2D collider) {
        // Verify if it was the player
        if (collider.CompareTag(PLAYER_TAG)) {

            // Verify the action
            if (m_playerCollisionAction != null) {
                // Call the respective action
                m_playerCollisionAction(collider);
            }
        }
    }

    #endregion methods

}

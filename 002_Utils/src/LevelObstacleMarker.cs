using UnityEngine;

/*
*	Instantiate the respective object
*	in the right place of the level scene
*/
public class LevelObstacleMarker : MonoBehaviour {

    // The types of obstacles
    public enum Type { CLOUD, MACAW, ROCK1, ROCK2, ROCK3, VINES, TIKIMASK };

    // The prefabs
    public static GameObject cloudPrefab;
    public static GameObject macawPrefab;
    public static GameObject rock1Prefab;
    public static GameObject rock2Prefab;
    public static GameObject rock3Prefab;
    public static GameObject vinesPrefab;
    public static GameObject tickiMaskPrefab;

    // The main camera
    public static Camera m_camera;

    // The type of the respective obstacle
    public Type type;
	// The speed of the respective obstacle
	public float m_speed = 1f;
	// The range of movements
	public float m_minPositionX = 2.89f;
	/// <summary>
	/// Limits are world x, matching the red gizmo lines. Both default to 2.89, so moving obstacles
	/// need them set, with min not above max. For a tiki mask m_speed is the seconds between
	/// opening and closing. For cloud and macaw it is units per second, and its sign gives the
	/// starting direction.
	/// </summary>
	public float m_maxPositionX = 2.89f;

    // The respective prefab to instantiate
    private GameObject m_prefab;
    // The instantiated object
    private LevelObstacle m_obstacle;

    /*
	*	Load and instantiate the respective prefab
	*/
    public void load () {

        // The static prefabs must be assigned before any marker loads. A type missing from this
        // switch leaves m_prefab null, and Instantiate then throws.
        switch (type) {
            case Type.CLOUD:
                m_prefab = cloudPrefab;
                break;
            case Type.MACAW:
                m_prefab = macawPrefab;
                break;
            case Type.ROCK1:
                m_prefab = rock1Prefab;
                break;
            case Type.ROCK2:
                m_prefab = rock2Prefab;
                break;
            case Type.ROCK3:
                m_prefab = rock3Prefab;
                break;
            case Type.VINES:
                m_prefab = vinesPrefab;
                break;
            case Type.TIKIMASK:
                m_prefab = tickiMaskPrefab;
                break;
        }

        // Instantiate the prefabs
        // and get the respective controller
		m_obstacle = ( (GameObject)Instantiate(m_prefab) ).GetComponent<LevelObstacle>();

        // Set its parent to the level marker
        m_obstacle.transform.parent = transform;
        // Set the instantiated object position to the same position of the its parent
        m_obstacle.transform.localPosition = Vector3.zero;

        // Load its info
		m_obstacle.load(this);

    }

    /*
	*	Controll the state of the obstacle
	*	
	*/
    public void tick() {

        // Call the tick of the obstacle
        if (m_obstacle != null)
        {
            // The obstacle ticks before the culling check, so it still moves on the frame it
            // leaves range.
            m_obstacle.tick();
        }

        // If it's not a tiki mask
        // Deactivate it if its too far from the camera
        if (type != Type.TIKIMASK) {
            // Culled when more than 10 units above or below the camera. Example: camera y 20 and
            // obstacle y 8 differ by 12, so it is deactivated and its OnDisable runs. Exactly 10
            // stays active. Tiki masks are never culled and keep toggling out of view.
            if (m_camera.transform.position.y - m_obstacle.transform.position.y < -10f || m_camera.transform.position.y - m_obstacle.transform.position.y > 10f) {
                // SetActive runs only on a change of state.
                if (m_obstacle.gameObject.activeSelf) {
                    m_obstacle.gameObject.SetActive(false);
                }
            }
            // Reactivate it if its near of the camera
            else {
                // SetActive runs only on a change of state.
                if (!m_obstacle.gameObject.activeSelf) {
                    m_obstacle.gameObject.SetActive(true);
                }
            }
        }
    }

    /*
	*	Calls the reset of the level object
	*	
	*/
    public void reset() {
        // Call the reset of the obstacle
        if (m_obstacle != null) {
            // The active state is left to the next tick's culling check.
            m_obstacle.reset();
        }
    }

    /*
     * Draws the ranges of the respective obstacle
     * in the editor
     * 
     * */
    void OnDrawGizmos() {
        // Editor drawing only. These sizes are fixed here and do not follow the prefab colliders.
        Gizmos.color = Color.magenta;

        switch (type)
        {
            case Type.CLOUD:
                Gizmos.DrawWireCube(transform.position, new Vector3(2f, 1.3f, 1f));

                Gizmos.DrawLine(transform.position - Vector3.right * 1f - Vector3.up * 1.4f,
                    transform.position + Vector3.right * 1f - Vector3.up * 1.4f);

                Gizmos.color = Color.red;

                // Red marks show the world-x bounce limits at the marker's height.
                Gizmos.DrawLine(new Vector3(m_minPositionX, transform.position.y - 0.5f, 0f),
                    new Vector3(m_minPositionX, transform.position.y + 0.5f, 0f));
                Gizmos.DrawLine(new Vector3(m_maxPositionX, transform.position.y - 0.5f, 0f),
                    new Vector3(m_maxPositionX, transform.position.y + 0.5f, 0f));
                break;
            case Type.MACAW:
                Gizmos.DrawLine(transform.position - Vector3.right * 1f + Vector3.up * 0.9f,
                    transform.position + Vector3.right * 1f + Vector3.up * 0.9f);
                Gizmos.DrawLine(transform.position - Vector3.right * 1f - Vector3.up * 1.2f,
                    transform.position + Vector3.right * 1f - Vector3.up * 1.2f);

                // The circle sits 0.55 ahead in the travel direction, and zero speed counts as
                // left.
                Gizmos.DrawWireSphere(transform.position + Vector3.right * 0.55f * (m_speed <= 0f ? -1 : 1) + Vector3.up * -0.15f, 0.4f);

                Gizmos.color = Color.red;

                Gizmos.DrawLine(new Vector3(m_minPositionX, transform.position.y - 0.5f, 0f),
                    new Vector3(m_minPositionX, transform.position.y + 0.5f, 0f));
                Gizmos.DrawLine(new Vector3(m_maxPositionX, transform.position.y - 0.5f, 0f),
                    new Vector3(m_maxPositionX, transform.position.y + 0.5f, 0f));
                break;
            case Type.ROCK1:
                Gizmos.DrawWireSphere(transform.position + Vector3.up * -0.2f + Vector3.right * -0.1f, 0.8f);
                break;
            case Type.ROCK2:
                Gizmos.DrawWireSphere(transform.position + Vector3.up * -0.2f + Vector3.right * -0.1f, 0.6f);
                break;
            case Type.ROCK3:
                Gizmos.DrawWireSphere(transform.position + Vector3.up * -0.2f + Vector3.right * -0.1f, 0.8f);
                break;
            case Type.VINES:
                Gizmos.DrawWireCube(transform.position + Vector3.right * 0.1f,
                    new Vector3(3.2f, 0.8f, 1f));
                break;
            case Type.TIKIMASK:
                Gizmos.DrawWireCube(transform.position + Vector3.up * -0.2f, new Vector3(1f, 1.3f, 1f));
                Gizmos.DrawWireCube(transform.position + Vector3.up * -0.25f, new Vector3(2.3f, 0.4f, 1f));
                break;
        }
    }

}

using UnityEngine;

/// <summary>
/// Controls game camera. Its translations.
/// </summary>
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Game camera.
    /// </summary>
    public Camera m_camera;

    /// <summary>
    /// Difference in both axis to the player to set
    /// the camera according to it. This is used when
    /// the player fast mode is on.
    /// </summary>
    public Vector3 m_fastModePlayerPositon;
    
    /// <summary>
    /// Difference in both axis to the player to set
    /// the camera according to it. This is used when
    /// the player slow mode is on.
    /// </summary>
    public Vector3 m_slowModePlayerPosition;

    /// <summary>
    /// Camera slerp factor for changing between slow and
    /// fast modes.
    /// </summary>
    public float m_slerpCameraFactor;

    /// <summary>
    /// Must be set by loadPlayer before tick runs.
    /// </summary>
    private PlayerController m_player;

    // The actual position to the player according to player
    // mode (fast or slow).
    private Vector3 m_actualModePlayerPositionOffset;

    // Camera initial position.
    private Vector3 m_initPosition;

    // Camera end position.
    private Vector3 m_endPosition;

    // End position offset to be sure that camera is not moved
    // when last obstacle is not visible yet.
    private Vector3 m_endPositionOffset;
    
    // Next camera position.
    private Vector3 m_nextPosition;

    /// <summary>
    /// Load player to camera controller for comparing
    /// player position with the camera one.
    /// </summary>
    /// <param name="player"><c>PlayerController</c> object.</param>
    public void loadPlayer(PlayerController player)
    {
        // The camera position at this moment is where reset returns it.
        m_initPosition = transform.position;
        m_player = player;
        // Distance from the camera centre down to the bottom screen edge. For an orthographic
        // camera of size 5 at y 0, the bottom edge is at y -5, so the offset is (0, -5, 0).
        m_endPositionOffset = new Vector3(0f, m_camera.ScreenToWorldPoint(Vector3.zero).y - transform.position.y, 0f);
    }

    /// <summary>
    /// Configure a level. Computes end position according to <c>m_endPositionOffset</c>.
    /// </summary>
    /// <param name="endPosition">Camera end position at that level.</param>
    public void configureLevel(Vector3 endPosition)
    {
        // Needs loadPlayer first, since the offset comes from there. With an offset of -5 and
        // endPosition.y of -100, the camera stops at y -95, leaving the bottom edge at -100.
        m_endPosition = endPosition - m_endPositionOffset;
    }

    /// <summary>
    /// Returns game camera.
    /// </summary>
    /// <returns>Game camera.</returns>
    public Camera getCamera()
    {
        return m_camera;
    }
    
    /// <summary>
    /// Resets camera. Loads initial position.
    /// </summary>
    public void reset()
    {
        transform.position = m_initPosition;
        // Each run starts with the fast-mode offset.
        m_actualModePlayerPositionOffset = m_fastModePlayerPositon;
    }

    /// <summary>
    /// Updates current status. Comparing player position and
    /// game state. If player is fast or slow mode it sets camera
    /// position according to it.
    /// </summary>
    public void tick()
    {
        // The offset only eases while the player moves. When the player stops, it keeps its
        // current value.
        if (m_player.isMoving())
        {
            if (m_player.getMode() == PlayerController.Mode.FAST)
            {
                // Lerp moves m_slerpCameraFactor * deltaTime of the remaining gap each frame; with
                // a factor of 2 at 60 fps, that is about 3.3%. Unity clamps the fraction to 1, so
                // a large factor snaps straight to the target.
                m_actualModePlayerPositionOffset = Vector3.Lerp(m_actualModePlayerPositionOffset, m_fastModePlayerPositon, m_slerpCameraFactor * Time.deltaTime);
            }
            else
            {
                m_actualModePlayerPositionOffset = Vector3.Lerp(m_actualModePlayerPositionOffset, m_slowModePlayerPosition, m_slerpCameraFactor * Time.deltaTime);
            }
        }

        // Only y changes. Max keeps the camera from going below m_endPosition.y, however low the
        // player goes.
        transform.position = new Vector3(transform.position.x, Mathf.Max(m_player.getPosition().y - m_actualModePlayerPositionOffset.y, m_endPosition.y), transform.position.z);
        // The audio listener follows so sound is heard from the camera's position.
        SoundController.instance.setAudioListenerPosition(transform.position);
    }

    /// <summary>
    /// Paints the fast and slow mode camera offsets.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        // The spheres are drawn at the offsets taken as world positions, not around the player.
        Gizmos.DrawWireSphere(m_fastModePlayerPositon, 0.5f);
        Gizmos.DrawWireSphere(m_slowModePlayerPosition, 0.5f);
    }
}

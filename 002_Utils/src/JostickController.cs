/*
 * Turns one touch, picked by its index in Unity's touch array, into a virtual stick. The touch's
 * start point becomes the centre, and each later frame's offset yields two axes clamped to -1..1
 * and four direction flags. Offsets are pixels times m_pixelWorldDistance, so the dead zone, dpad
 * and limit distances are in world units unless m_useScreenPixelUnit is set. Start measures that
 * scale from m_camera, so the camera must be assigned before Start. A missing, ended or cancelled
 * touch resets all outputs.
 */
using UnityEngine;

public class JostickController : MonoBehaviour
{
    public Camera m_camera;
    public bool m_useScreenPixelUnit;
    public float m_deathZone;
    public float m_dpadMinDistance;
    public float m_limitDistance;
    public bool m_freezeX;
    public bool m_freezeY;
    public int m_touchId;

    private Touch m_currentTouch;
    private Vector2 m_initPosition;
    private Vector2 m_currentPosition;
    private float m_xAxis;
    private float m_yAxis;

    private bool m_up;
    private bool m_down;
    private bool m_left;
    private bool m_right;
    private bool m_touching;
    /// <summary>
    /// World units per screen pixel, or 1 in pixel mode.
    /// </summary>
    private float m_pixelWorldDistance;
    private float m_actualAngle;

    public void configure( Camera camera )
    {
        m_camera = camera;
    }

    public void reset()
    {
        m_xAxis = m_yAxis = 0;
        m_up = m_down = m_left = m_right = false;
        m_touching = false;
        // Moving the centre to the last position makes the next offset start from zero and puts
        // the gizmo rings at the release point.
        m_initPosition = m_currentPosition;
    }

    void Awake()
    {
        Input.multiTouchEnabled = true;
        if (m_dpadMinDistance > m_limitDistance) {
            Debug.LogWarning( "JostickController: dpad init distance must be between min and max distance" );
        }
        if (!m_freezeX && !m_freezeY) {
            Debug.LogWarning( "JostickController: at less one Axis must be freeze" );
        }
    }

    void Start()
    {
        if (!m_useScreenPixelUnit) {
            // World distance between two screen points one pixel apart along x.
            m_pixelWorldDistance = Vector3.Distance(
                m_camera.ScreenToWorldPoint( new Vector3( 0, 0, 0 ) ),
                m_camera.ScreenToWorldPoint( new Vector3( 1, 0, 0 ) ) );
        } else {
            m_pixelWorldDistance = 1;
        }
        reset();
    }

    void Update()
    {
        if (Input.touchCount > m_touchId) {
            m_currentTouch = Input.GetTouch( m_touchId );
            m_currentPosition = m_currentTouch.position;
            switch (m_currentTouch.phase) {
                case TouchPhase.Began:
                    m_initPosition = m_currentPosition;
                    m_touching = true;
                    break;
                case TouchPhase.Moved:
                    updateInfo();
                    break;
                case TouchPhase.Stationary:
                    updateInfo();
                    break;
                default:
                    reset();
                    break;
            }
        } else {
            reset();
        }
    }

    public float getXAxis()
    {
        return m_xAxis;
    }

    public float getYAxis()
    {
        return m_yAxis;
    }

    public bool up()
    {
    	return m_up;
    }

    public bool down()
    {
    	return m_down;
    }

    public bool left()
    {
    	return m_left;
    }

    public bool right()
    {
    	return m_right;
    }

    private void updateInfo()
    {
        // When m_freezeX is false the x offset is dropped; otherwise, when m_freezeY is false, the
        // y offset is dropped; with both true both axes are kept.
        if (!m_freezeX) {
            m_currentPosition.x = m_initPosition.x;
        } else if (!m_freezeY) {
            m_currentPosition.y = m_initPosition.y;
        }
        if (Vector2.Distance( m_initPosition, m_currentPosition ) * m_pixelWorldDistance > m_deathZone) {
            // Example: with scale 0.01 and m_limitDistance 2, a 100 pixel move right gives 100 *
            // 0.01 / 2 = 0.5, and 400 pixels clamps to 1.
            m_xAxis = Mathf.Clamp( (m_currentPosition.x - m_initPosition.x) * m_pixelWorldDistance / m_limitDistance, -1, 1 );
            m_yAxis = Mathf.Clamp( (m_currentPosition.y - m_initPosition.y) * m_pixelWorldDistance / m_limitDistance, -1, 1 );
            if ((Vector2.Distance( m_initPosition, m_currentPosition ) * m_pixelWorldDistance) > m_dpadMinDistance) {
                // Vector2.Angle gives 0 to 180 measured from the right, so offsets below the
                // centre are mirrored into 180 to 360. The bands overlap by 30 degrees to allow
                // diagonals. An offset of (10, 10) gives 45, setting up and right, and (-10, -10)
                // gives 360 - 135 = 225, setting down and left.
                m_actualAngle = (Vector2.Angle((m_currentPosition - m_initPosition), Vector2.right ));
                if (m_currentPosition.y < m_initPosition.y) {
                    m_actualAngle = 360 - m_actualAngle;
                }
                m_up    = ((m_actualAngle >= 30)  && (m_actualAngle <= 150));
                m_down  = ((m_actualAngle >= 210) && (m_actualAngle <= 330));
                m_right = ((m_actualAngle >= 300) || (m_actualAngle <= 60));
                m_left  = ((m_actualAngle >= 120) && (m_actualAngle <= 240));
            } else {
                m_up = m_down = m_left = m_right = false;
            }
        } else {
            m_xAxis = m_yAxis = 0;
            m_up = m_down = m_left = m_right = false;
        }
    }

    void OnDrawGizmos()
    {
        // Rings are drawn only while a touch is held: the dead zone, limit and dpad radii around
        // the start point, plus a small marker at the current position.
        if (m_touching) {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere( m_camera.ScreenToWorldPoint( (Vector3)m_initPosition ), m_deathZone );
            Gizmos.DrawWireSphere( m_camera.ScreenToWorldPoint( (Vector3)m_initPosition ), m_limitDistance );
            Gizmos.DrawWireSphere( m_camera.ScreenToWorldPoint( (Vector3)m_currentPosition ), 0.05f );
            Gizmos.color = Color.cyan;
            Gizmos.DrawWireSphere( m_camera.ScreenToWorldPoint( (Vector3)m_initPosition ), m_dpadMinDistance );
        }
    }
}

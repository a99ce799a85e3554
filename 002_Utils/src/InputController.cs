/*
 * Tracks every active touch by its index in Unity's touch array. For each touch it records the
 * start time, the start screen position and the latest screen position, and turns the touch's
 * ending into at most one swipe direction. Detected swipes sit in a list that Update empties at
 * the start of each frame with touches, and on the first frame without any. Callers read them in
 * that window through swipeUp and its siblings, optionally consuming them. reset clears all
 * tracking and pending swipes.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputController : MonoBehaviour
{
    public enum SwipeTypes
    {
    	UP,
    	DOWN,
    	LEFT,
    	RIGHT
    }

    /// <summary>
    /// Offsets are differences of screen positions, so this minimum is in pixels; the time limit is
    /// in seconds.
    /// </summary>
    public float m_minSwipeDist = 0.3f;
    public float m_maxSwipeTime = 0.5f;
    /// <summary>
    /// The perpendicular offset times this factor must stay below the main-axis offset, so 0.5
    /// allows sideways drift up to twice the main movement.
    /// </summary>
    public float m_minSwipeAxisDifferenceFactor = 0.5f;
    public Camera m_camera;

    private Touch m_currentTouch;
    private List<float> m_initTouchTimes;
    private List<SwipeTypes> m_swipes;

    private bool m_touching;
    /// <summary>
    /// These three lists run in parallel, indexed by a touch's position in Input.GetTouch rather
    /// than by fingerId. A slot is added on first use at that index and overwritten by later
    /// touches there.
    /// </summary>
    private List<Vector3> m_currentScreenTouchPosition;
    private List<Vector3> m_initScreenTouchPosition;
    private Vector3 m_actualDistance;

    void Awake()
    {
        Input.multiTouchEnabled = true;
        m_initTouchTimes = new List<float>();
        m_initScreenTouchPosition = new List<Vector3>();
        m_currentScreenTouchPosition = new List<Vector3>();
        m_swipes = new List<SwipeTypes>();
    }

    public void configure( Camera camera )
    {
        m_camera = camera;
    }

    public void reset()
    {
        m_initTouchTimes.Clear();
        m_initScreenTouchPosition.Clear();
        m_currentScreenTouchPosition.Clear();
        m_swipes.Clear();
        m_touching = false;
        m_actualDistance = Vector3.zero;
    }

    void Update()
    {
        if (Input.touchCount > 0) {
            m_swipes.Clear();
            for (int i = 0; i < Input.touchCount; i++) {
                m_currentTouch = Input.GetTouch( i );
                if (m_currentTouch.phase == TouchPhase.Began) {
                    // Only the first touch drives the touching flag.
                    if (i == 0) {
                        m_touching = true;
                    }
                    if (m_currentScreenTouchPosition.Count <= i) {
                        m_initTouchTimes.Add( Time.time );
                        m_currentScreenTouchPosition.Add( (Vector3)m_currentTouch.position );
                        m_initScreenTouchPosition.Add( (Vector3)m_currentTouch.position );
                    } else {
                        m_initTouchTimes[i] = Time.time;
                        m_currentScreenTouchPosition[i] = (Vector3)m_currentTouch.position;
                        m_initScreenTouchPosition[i] = (Vector3)m_currentTouch.position;
                    }
                } else if (m_currentTouch.phase == TouchPhase.Moved) {
                    // Only Moved updates the latest position; stationary frames leave it
                    // unchanged.
                    m_currentScreenTouchPosition[i] = (Vector3)m_currentTouch.position;
                } else if (m_currentTouch.phase == TouchPhase.Ended || m_currentTouch.phase == TouchPhase.Canceled) {
                    if (i == 0) {
                        m_touching = false;
                    }
                    detectSwipe( i );
                }
            }
        } else if (m_swipes.Count > 0) {
            m_swipes.Clear();
        }
    }

    public bool touching()
    {
        return m_touching;
    }

    /// <summary>
    /// Returns slot 0's latest position, which persists after the touch ends until reset, and
    /// returns zero before any touch. The screen z is 0 when passed to the camera.
    /// </summary>
    public Vector3 getActualTouchWorldPosition()
    {
        if (m_currentScreenTouchPosition.Count > 0) {
            return m_camera.ScreenToWorldPoint( m_currentScreenTouchPosition[0] );
        } else {
        	return Vector3.zero;
        }
    }

    public bool swipeUp( bool consume = true )
    {
        return checkSwipe( SwipeTypes.UP, consume );
    }

    public bool swipeDown( bool consume = true )
    {
        return checkSwipe( SwipeTypes.DOWN, consume );
    }

    public bool swipeLeft( bool consume = true )
    {
        return checkSwipe( SwipeTypes.LEFT, consume );
    }

    public bool swipeRight( bool consume = true )
    {
        return checkSwipe( SwipeTypes.RIGHT, consume );
    }

    /// <summary>
    /// Tests up, down, right, left in that order and records the first that passes, once per type.
    /// Example with factor 0.5 and offset (100, 40): up needs 50 &lt; 40 and fails, down fails, and
    /// right passes since 20 &lt; 100. An offset of (60, 40) gives up, since 30 &lt; 40. Touches
    /// held longer than m_maxSwipeTime record nothing.
    /// </summary>
    private void detectSwipe( int i )
    {
        if (Time.time - m_initTouchTimes[i] <= m_maxSwipeTime) {
            m_actualDistance = m_currentScreenTouchPosition[i] - m_initScreenTouchPosition[i];
            if ((m_actualDistance.y >= m_minSwipeDist) && (Mathf.Abs( m_actualDistance.x * m_minSwipeAxisDifferenceFactor ) < m_actualDistance.y)) {
                if (!m_swipes.Contains( SwipeTypes.UP )) {
                    m_swipes.Add( SwipeTypes.UP );
                }
            } else if ((m_actualDistance.y <= -m_minSwipeDist) && (Mathf.Abs( m_actualDistance.x * m_minSwipeAxisDifferenceFactor ) < -m_actualDistance.y)) {
                if (!m_swipes.Contains( SwipeTypes.DOWN )) {
                    m_swipes.Add( SwipeTypes.DOWN );
                }
            } else if ((m_actualDistance.x >= m_minSwipeDist) && (Mathf.Abs( m_actualDistance.y * m_minSwipeAxisDifferenceFactor ) < m_actualDistance.x)) {
                if (!m_swipes.Contains( SwipeTypes.RIGHT )) {
                    m_swipes.Add( SwipeTypes.RIGHT );
                }
            } else if ((m_actualDistance.x <= -m_minSwipeDist) && (Mathf.Abs( m_actualDistance.y * m_minSwipeAxisDifferenceFactor ) < -m_actualDistance.x)) {
                if (!m_swipes.Contains( SwipeTypes.LEFT )) {
                    m_swipes.Add( SwipeTypes.LEFT );
                }
            }
        }
    }

    /// <summary>
    /// With consume the type is removed, so a second query in the same frame returns false. Without
    /// consume the swipe stays until Update clears the list.
    /// </summary>
    private bool checkSwipe( SwipeTypes type, bool consume )
    {
        if (m_swipes.Contains( type )) {
            if (consume) {
                return m_swipes.Remove( type );
            }
            return true;
        }
        return false;
    }
}

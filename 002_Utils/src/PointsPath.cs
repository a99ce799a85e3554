/*
 * Lays a polyline through waypoint objects and maps a fraction of its total length to a point on
 * it. configureWayPoints runs from Awake on the serialized array and stores cumulative segment
 * lengths. getPathPosition searches those lengths and interpolates between the waypoints' current
 * positions.
 */
using UnityEngine;

public class PointsPath : MonoBehaviour
{
	public GameObject[] m_wayPoints;
    public Color drawLinesColor;

    private float m_length;
	private float[] m_pathLengths;

	private float m_objectPathPosition;
    private int m_objectPathIndex;

    void Awake()
    {
        configureWayPoints( m_wayPoints );
    }

    /// <summary>
    /// Configures the path.
    /// </summary>
    /// <description>
    /// This method configure an invisible path
    /// </description>
    /// <param name='wayPoints'>
    /// Minimium 2 points-gameObject
    /// </param>
    public void configureWayPoints( GameObject[] wayPoints )
    {
        // With fewer than two points the call only logs and keeps the previous path.
        if (wayPoints.Length < 2) {
            Debug.LogError("Path must have 2 or more waypoints");
            return;
        }

        m_wayPoints = wayPoints;

        // Find out the path length
        m_length = 0;
        // Entry i holds the distance from the first point to point i, so points at x 0, 3 and 7
        // give [0, 3, 7] and a length of 7.
        m_pathLengths = new float[wayPoints.Length];
        m_pathLengths[0] = 0;
        for (int i = 1; i < m_wayPoints.Length; i++) {
            m_length += Vector3.Distance( wayPoints[i-1].transform.position, wayPoints[i].transform.position );
            m_pathLengths[i] = m_length;
        }
    }

    public void setObjectInPath(GameObject obj, float unitaryPositionInPath)
    {
    	obj.transform.position = getPathPosition( unitaryPositionInPath );
    }

    public Vector3 getPathPosition(float unitaryPositionInPath)
    {
        // On that path 0.5 gives 3.5. The scan steps down from index 2 past 7 and stops at 3, then
        // (3.5 - 3) / (7 - 3) = 0.125 places the point at x 3.5. The fraction wraps modulo 1, so
        // 1.5 gives the same point.
        float relativeLengthPos = (unitaryPositionInPath % 1) * m_length;
        int index = m_wayPoints.Length - 1;
        while( m_pathLengths[index] > relativeLengthPos) index--;

        relativeLengthPos = (relativeLengthPos - m_pathLengths[index]) / (m_pathLengths[index+1] - m_pathLengths[index]);
        return Vector3.Lerp( m_wayPoints[index].transform.position, m_wayPoints[index+1].transform.position, relativeLengthPos);
    }

    public float getLength()
    {
    	return m_length;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = drawLinesColor;
        if (m_wayPoints != null) {
        	for(int index = 1; index < m_wayPoints.Length; index++){
                // Only the later point of each segment is checked for null.
                if (m_wayPoints[index] != null) {
        	    	Gizmos.DrawLine( m_wayPoints[index-1].transform.position, m_wayPoints[index].transform.position );
                }
        	}
        }
    }
}

/*
 * Fits a level's cascade between a start point and an end point and drives the level's obstacle
 * markers. load must run first, because it stores the end-game and player controllers, stretches
 * and centres the cascade, and collects the markers that tick and reset use. tick scrolls the
 * cascade texture each frame and ticks every marker. Progress is the player's distance from the
 * start divided by the distance from the start to the end playable point.
 */
using UnityEngine;

public class LevelController : MonoBehaviour 
{
	public float cascadeSpeed;
	public Transform m_markersParent;

	public Transform m_initGamePosition;
	public Transform m_endGamePosition;

	public GameObject m_cascade;
	public GameObject m_cascadeInitPart;

	LevelObstacleMarker[] m_markers;
	private EndGameController m_endGameController;
	private PlayerController m_playerController;

	private float timer;

	public void tick()
	{
		m_cascade.GetComponent<Renderer> ().material.mainTextureOffset += new Vector2 (0, cascadeSpeed * Time.deltaTime);

		foreach ( LevelObstacleMarker marker in m_markers) {
			marker.tick();	
		}
	}

	public void load(EndGameController endGameController, PlayerController playerController)
	{
		m_endGameController = endGameController;
		m_playerController = playerController;

		m_cascadeInitPart.transform.position = m_initGamePosition.position;

		float aux = m_cascade.transform.position.z;

		float prevYScale = m_cascade.transform.localScale.y;
		// The cascade's height becomes the vertical gap between the two points, and the texture is
		// tiled by new height over old height so it does not stretch. For example, an old scale of
		// 2 and a gap of 10 gives a tiling of 5.
		m_cascade.transform.localScale = new Vector3 (m_cascade.transform.localScale.x, m_initGamePosition.position.y - m_endGamePosition.position.y, m_cascade.transform.localScale.z);

		m_cascade.GetComponent<Renderer> ().material.SetTextureScale ("_MainTex", new Vector2 (1, m_cascade.transform.localScale.y / prevYScale));

		// Centred halfway between the two points, after which its original z is restored.
		m_cascade.transform.position = Vector3.Lerp (m_initGamePosition.position,  m_endGamePosition.position, 0.5f);

		m_cascade.transform.position = new Vector3 (m_cascade.transform.position.x, m_cascade.transform.position.y, aux);

		m_markers = m_markersParent.GetComponentsInChildren<LevelObstacleMarker> ();


		foreach ( LevelObstacleMarker marker in m_markers) {
			marker.load();
		}
	}

	public void reset()
	{
		foreach ( LevelObstacleMarker marker in m_markers) {
			marker.gameObject.SetActive(true);
		}
		foreach ( LevelObstacleMarker marker in m_markers) {
			marker.reset();
		}
	}

	private	void OnDrawGizmos()
	{
		Gizmos.color = Color.white;
		Gizmos.DrawLine ( m_endGamePosition.position - Vector3.right * 2.89f, m_endGamePosition.position + Vector3.right *2.89f);
		Gizmos.DrawLine ( m_initGamePosition.position - Vector3.right * 2.89f, m_initGamePosition.position + Vector3.right *2.89f);
	}

	public void hide()
	{
		gameObject.SetActive (false);
	}

	public void show()
	{
		m_endGameController.setPosition (m_endGamePosition.position);
		gameObject.SetActive (true);
	}

	public float getLevelPercentageComplete()
	{
		// Clamped to 0–100. A player 30 units from the start, with the end playable point 60 units
		// away, gives 50.
		return 100 * Mathf.Clamp01( Vector3.Distance (m_initGamePosition.position, m_playerController.getPosition ()) / Vector3.Distance (m_initGamePosition.position, m_endGameController.getEndPlayablePoint()));
	}

	public Vector3 getEndLevelPosition()
	{
		return m_endGamePosition.position;		
	}

}

/*
 * At start, stacks copies of a decoration downward from firstElement, each one renderer height
 * below the previous. It stops once the next copy would no longer be above m_lastPosition. Each
 * copy is parented here, keeps the original's scale and takes its name.
 */
using UnityEngine;

public class TilingDecoration : MonoBehaviour
{
	public GameObject firstElement;
	public Transform m_lastPosition;

	private GameObject m_lastElement;

	void Start() 
	{
		m_lastElement = firstElement.gameObject;

		while(m_lastElement.transform.position.y - firstElement.renderer.bounds.size.y > m_lastPosition.position.y)
		{
			GameObject newElement = (GameObject) Instantiate(m_lastElement);
			newElement.transform.parent = transform;
			newElement.transform.position = m_lastElement.transform.position - Vector3.up * firstElement.renderer.bounds.size.y;
			newElement.transform.localScale = m_lastElement.transform.localScale;
			newElement.transform.name = firstElement.name;

			m_lastElement = newElement;
		}
	}

	void Update() 
	{
	
	}
}

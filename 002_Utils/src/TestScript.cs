/*
 * Logs when the assigned joystick reports up or down, then resets it so its centre moves to the
 * current point.
 */
using UnityEngine;

public class TestScript : MonoBehaviour
{
    public JostickController m_jostick;
	void Awake()
	{
	
	}

	void Update()
	{
        if (m_jostick.up())
        {
            Debug.Log("Up");
            m_jostick.reset();
        }
        if (m_jostick.down())
        {
            Debug.Log("Down");
            m_jostick.reset();
        }
	}
}

/*
 * Drives the player's look. Each tick it tilts the pivot and shadow toward an orientation point
 * derived from horizontal speed. It fires Animator triggers for start, inflate, deflate and
 * bounce, and switches the circle collider between its inflated and deflated radius and centre. It
 * calls back into PlayerController when the start animation ends or a deflate or inflate finishes.
 * After initEndAnimation, Update moves the object itself and finally hides it and reports a win.
 */
using UnityEngine;

public class PlayerViewcontroller : MonoBehaviour 
{
	public const string RESET_TRIGGER = "Reset";
	public const string INIT_TRIGGER = "Start";
	public const string BOUNCE_TRIGGER = "Bounce";
	public const string ENDBOUNCE_TRIGGER = "EndBounce";
	public const string INFLATE_TRIGGER = "Inflate";
	public const string DEFLATE_TRIGGER = "Deflate";
	public const string DEFLATEOVERTIME_TRIGGER = "DeflateOvertime";

	public PlayerController m_mainController;
	public PlayerAnimationController m_animationController;

	public CircleCollider2D m_collider;
	public Vector2 m_colliderInflatePosition;
	public Vector2 m_colliderDeflatePosition;
	public float m_colliderInflateSize;
	public float m_colliderDeflateSize;

	public GameObject m_pivot;
	public Animator m_animator;
	public GameObject m_shadow;
	public GameObject m_shadowPivot;
	
	public float m_maxViewSpeed;
	public Vector2 m_orientationPointMaxDistance;
	public float m_resetOrientationFactor;

	public float m_endGameRelativeDistance;
	
	private Vector2 m_orientationPoint;
	private Vector2 m_actualSpeed;
	
	private bool m_bouncing;
	private bool m_endWinAnimation;
	private Vector2 m_endSpeed;

	private void Update()
	{
		if(m_endWinAnimation)
		{
			// Moves until within 0.2 of the target height or past it, then hides the player and
			// reports a win.
			if(Mathf.Abs(m_orientationPoint.y - transform.position.y)>0.2f && (m_orientationPoint.y - transform.position.y)*m_endSpeed.y>0f)
			{
				// Translate works in local space, so m_endSpeed is applied relative to this
				// object's own rotation.
				transform.Translate(m_endSpeed*Time.deltaTime);
			}
			else
			{
				hide();
				m_endWinAnimation = false;
				m_mainController.notifyEndGame(true);
			}
		}
	}

	public void tick(bool isMoving)
	{
		if(isMoving)
		{
			m_actualSpeed = m_mainController.getSpeed();
			// The point's x is horizontal speed as a share of m_maxViewSpeed, times the maximum
			// distance. For example, speed 2, max view speed 4 and distance 1 give x = 0.5; y
			// stays fixed.
			m_orientationPoint = new Vector2(m_actualSpeed.x/m_maxViewSpeed * m_orientationPointMaxDistance.x, m_orientationPointMaxDistance.y);
		}
		else if(m_orientationPoint.x < 0f)
		{
			// With no touch, x moves toward 0 at m_resetOrientationFactor per second and is
			// clamped so it never crosses zero.
			m_orientationPoint = new Vector2(m_orientationPoint.x + Time.deltaTime * m_resetOrientationFactor, m_orientationPoint.y);
			if(m_orientationPoint.x > 0f)
			{
				m_orientationPoint.x = 0f;
			}
		}
		else if(m_orientationPoint.x > 0f)
		{
			m_orientationPoint = new Vector2(m_orientationPoint.x - Time.deltaTime * m_resetOrientationFactor, m_orientationPoint.y);
			if(m_orientationPoint.x < 0f)
			{
				m_orientationPoint.x = 0f;
			}
		}
		// The angle is Atan2(x, -y): point (0.5, -1) gives about 26.6 degrees, and x = 0 gives 0.
		// The shadow pivot copies the same rotation.
		m_pivot.transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(m_orientationPoint.x, -m_orientationPoint.y)*Mathf.Rad2Deg);
		m_shadowPivot.transform.rotation = m_pivot.transform.rotation;
	}

	public void init()
	{
		m_animator.SetTrigger(INIT_TRIGGER);
	}

	public void reset()
	{
		show();
		m_animationController.reset();
		m_animator.SetTrigger(RESET_TRIGGER);
		m_pivot.transform.rotation = Quaternion.Euler(Vector3.zero);
		m_orientationPoint = new Vector2(0f, m_orientationPointMaxDistance.y);
		m_bouncing = false;
		m_endWinAnimation = false;
		
		// Reset returns to the deflated collider, matching PlayerController's FAST mode after its
		// own reset.
		m_collider.radius = m_colliderDeflateSize;
		m_collider.center = m_colliderDeflatePosition;

		hideShadow();
	}

	public void show()
	{
		gameObject.SetActive(true);
	}

	public void hide()
	{
		gameObject.SetActive(false);
	}

	public Quaternion getRotation()
	{
		return m_pivot.transform.rotation;
	}

	public void notifyEndInitAnimation()
	{
		// When the start animation is finished, the shadow appears and startPlayerMovement makes
		// the player controllable, so isInit turns true.
		showShadow();
		m_mainController.startPlayerMovement();
	}

	public void inflate()
	{
		m_bouncing = false;
		m_animator.SetTrigger(INFLATE_TRIGGER);
		m_collider.radius = m_colliderInflateSize;
		m_collider.center = m_colliderInflatePosition;
	}

	public void deflate(bool overTime)
	{
		m_bouncing = false;
		if(overTime)
		{
			m_animator.SetTrigger(DEFLATEOVERTIME_TRIGGER);
		}
		else
		{
			m_animator.SetTrigger(DEFLATE_TRIGGER);
		}
		// The collider shrinks at the start of the animation, while the mode change waits for
		// notifyDeflated.
		m_collider.radius = m_colliderDeflateSize;
		m_collider.center = m_colliderDeflatePosition;
	}

	public void initBounce()
	{
		m_animator.SetTrigger(BOUNCE_TRIGGER);
		m_bouncing = true;
	}

	public void endBounce()
	{
		m_animator.SetTrigger(ENDBOUNCE_TRIGGER);
		m_bouncing = false;
	}

	public bool isBouncingAnim()
	{
		return m_bouncing;
	}

	public void initEndAnimation()
	{
		m_actualSpeed = m_mainController.getSpeed();
		// The target point mirrors the current x and sits m_endGameRelativeDistance above the
		// current height; the pivot is turned toward it once.
		m_orientationPoint = new Vector2(-transform.position.x, transform.position.y + m_endGameRelativeDistance);
		m_pivot.transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(m_orientationPoint.x, -m_orientationPoint.y)*Mathf.Rad2Deg);
		m_shadowPivot.transform.rotation = m_pivot.transform.rotation;
		// The end velocity is the normalized offset (x, -m_endGameRelativeDistance) scaled by the
		// vertical speed at the end, so the motion keeps the speed it arrived with.
		m_endSpeed = m_actualSpeed.y * (transform.position - new Vector3(0f, transform.position.y + m_endGameRelativeDistance, transform.position.z)).normalized;
		m_endWinAnimation = true;
	}

	public void notifyDeflated()
	{
		m_mainController.notifyDeflated();
	}

	public void notifyInflated()
	{
		m_mainController.notifyInflated();
	}

	private void hideShadow()
	{
		m_shadow.SetActive(false);
	}

	private void showShadow()
	{
		m_shadow.SetActive(true);
	}

	private void OnDrawGizmos() 
	{
		// Draws the maximum and current orientation points and the end target height in the
		// editor.
		Gizmos.color = new Color(0f, 1f, 0f, 0.1f);
		Gizmos.DrawWireSphere(m_orientationPointMaxDistance, 0.1f);
		Gizmos.color = new Color(0f, 1f, 0f, 0.5f);
		Gizmos.DrawWireSphere(m_orientationPoint, 0.2f);
		Gizmos.color = new Color(0f, 0f, 1f, 0.5f);
		Gizmos.DrawWireSphere(new Vector3(0f, m_endGameRelativeDistance + transform.position.y), 0.2f);
	}
}

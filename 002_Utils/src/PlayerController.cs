/*
 * Moves the player for one level. PuffDivingGameController calls load once and then tick each
 * frame. The view's animations call back into startPlayerMovement, notifyDeflated and
 * notifyEndGame. Horizontally the player chases the touch through m_speedCurveX and stays within
 * ±m_limitPositionX. Vertically it accelerates along m_speedCurveY toward m_maxSpeed.y, or brakes
 * along m_brakeCurveY after bouncing off vines. A joystick flick up inflates into SLOW mode, which
 * deflates by itself after m_timeToBrake seconds, and a flick down deflates early; reset restores
 * the starting state.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour 
{
	public const string ROCK_TAG = "Rock";
	public const string CLOUD_TAG = "Cloud";
	public const string MACAW_TAG = "Macaw";
	public const string VINES_TAG = "Vines";
	public const string TIKIMASK_TAG = "TikiMask";
	public const string ENDPATH_TAG = "End";

	public enum Mode
	{
		FAST,
		SLOW
	}

	public PlayerViewcontroller m_view;
	public InputController m_input;
	public JostickController m_jostick;
	public GameObject m_player;
	public Transform m_initPosition;

	public Vector2 m_slowSpeed;
	public Vector2 m_fastSpeed;
	public AnimationCurve m_speedCurveX;
	public AnimationCurve m_speedCurveY;
	public AnimationCurve m_brakeCurveY;
	public float m_timeToMaxSpeed;
	public float m_timeToBrake;

	public float m_incrementBounceFactor;
	public float m_timeStopped;

	public AudioClip m_moveSound;
	public AudioClip m_speedUpSound;
	public AudioClip m_inflateSound;
	public AudioClip m_deflateSound;

	private PuffDivingGameController m_mainController;
	private CameraController m_cameraController;

	private float m_limitPositionX;

	private Mode m_mode;
	private Vector2 m_speed;
	private Vector2 m_maxSpeed;

	private float m_maxBrakeSpeed;
	private float m_speedTimer;
	private float m_stoppedTimer;

	private Vector3 m_mousePosition;
	private bool m_canMove;
	private bool m_playerInit;
	private bool m_calledDeflateOverTime;

	private GameObject m_endGameObject;

	public void load(PuffDivingGameController mainController, CameraController cameraController, float limitPositionX)
	{
		m_mainController = mainController;
		m_cameraController = cameraController;
		m_limitPositionX = limitPositionX;

		m_input.configure(m_cameraController.getCamera());
		m_jostick.configure(m_cameraController.getCamera());

		m_cameraController.loadPlayer(this);

		reset();
	}

	public void tick()
	{
		if(m_canMove)//movemos nuevo al jugador
		{
			if(m_input.touching())
			{
				m_mousePosition = m_input.getActualTouchWorldPosition();
				// A move sound plays only when the touch lies against the current horizontal
				// motion, so a turn or a start from rest makes a sound.
				if(m_mousePosition.x > m_player.transform.position.x)
				{
					if(m_speed.x <= 0f)
					{
						SoundController.instance.play(m_moveSound);
					}
				}
				else if(m_speed.x >= 0f)
				{
					SoundController.instance.play(m_moveSound);
				}
				// The gap to the touch is divided by the full play width. For example, with limit
				// 5, touch at 3 and player at -2, 5 / 10 = 0.5, so the speed is curve(0.5) ×
				// m_maxSpeed.x. Touches outside the limits can push the fraction past 1.
				m_speed.x = (m_mousePosition.x - m_player.transform.position.x)/(m_limitPositionX*2f);


				if(m_speed.x > 0f)
				{
					m_speed.x = m_speedCurveX.Evaluate(m_speed.x) * m_maxSpeed.x;
				}
				else
				{
					// The curve is evaluated on the magnitude and the sign is restored, so only
					// its positive half matters.
					m_speed.x = -m_speedCurveX.Evaluate(Mathf.Abs(m_speed.x)) * m_maxSpeed.x;
				}
				// The clamp keeps x inside ±m_limitPositionX; y is copied and z becomes 0.
				m_player.transform.position = new Vector3(Mathf.Clamp(m_player.transform.position.x + m_speed.x * Time.deltaTime, -m_limitPositionX, m_limitPositionX), m_player.transform.position.y);
				m_view.tick(true);
			}
			else
			{
				// Without a touch the view eases its tilt back and horizontal speed drops to zero
				// at once.
				m_view.tick(false);
				m_speed.x = 0f;
			}

			// Each flick is consumed with reset so it acts only once, and only a change of mode
			// has an effect.
			if(m_jostick.up())
			{
				m_jostick.reset();
				if(m_mode != Mode.SLOW)
				{
					inflate();
				}
			}
			else if(m_jostick.down())
			{
				m_jostick.reset();
				if(m_mode != Mode.FAST)
				{
					deflate(false);
				}
			}

			// In SLOW mode, m_stoppedTimer (set by inflate) counts down. At zero a single timed
			// deflate starts, guarded by m_calledDeflateOverTime until notifyDeflated clears it.
			if(!m_calledDeflateOverTime)
			{
				if(m_mode == Mode.SLOW)
				{
					if(m_stoppedTimer <= 0f)
					{
						m_calledDeflateOverTime = true;
						deflate(true);
					}
					else
					{
						m_stoppedTimer -= Time.deltaTime;
					}
				}
			}

			// A zero or negative y speed is the normal descent. While speed.y is still above
			// m_maxSpeed.y, the timer advances along m_speedCurveY. Once speed.y reaches or passes
			// m_maxSpeed.y it is pinned there and the timer is reset.
			if(m_speed.y <= 0f)
			{
				if(m_view.isBouncingAnim())
				{
					m_view.endBounce();
				}
				if(m_speed.y > m_maxSpeed.y)
				{
					m_speedTimer += Time.deltaTime;
					m_speed.y = m_speedCurveY.Evaluate(m_speedTimer/m_timeToMaxSpeed) * m_maxSpeed.y;
				}
				else
				{
					if(m_speedTimer != 0)
						m_speedTimer = 0f;

					m_speed.y = m_maxSpeed.y;
				}
			}
			else//frenando
			{
				// A positive y speed is set by a vine bounce. The timer runs down from
				// m_timeToBrake, scaling m_maxBrakeSpeed by m_brakeCurveY. At zero the rise stops,
				// and the next frame returns to the descent branch.
				m_speedTimer -= Time.deltaTime;
				m_speed.y = m_brakeCurveY.Evaluate(m_speedTimer/m_timeToBrake) * m_maxBrakeSpeed;
				if(m_speedTimer <= 0f)
				{
					m_speedTimer = 0f;
					m_speed.y = 0f;
				}
			}
			m_player.transform.position = new Vector3(m_player.transform.position.x, m_player.transform.position.y + m_speed.y * Time.deltaTime);
		}
		
		m_cameraController.tick();
	}

	public void init()
	{
		m_view.init();
	}

	/// <summary>
	/// isInit stays false after this until the view's start animation calls startPlayerMovement.
	/// </summary>
	public void reset()
	{
		stopPlayerMovement();
		m_cameraController.reset();
		m_player.transform.position = m_initPosition.position;

		m_view.reset();
		m_input.reset();

		m_playerInit = false;
		m_calledDeflateOverTime = false;
		m_speedTimer = 0f;
		m_stoppedTimer = 0f;
		m_mode = Mode.FAST;
		m_maxSpeed = m_fastSpeed;
		m_speed = Vector2.zero;
	}

	public bool isInit()
	{
		return m_playerInit;
	}

	public bool isMoving()
	{
		return m_canMove;
	}

	public Mode getMode()
	{
		return m_mode;
	}

	public Vector3 getPosition()
	{
		return m_player.transform.position;
	}

	public Vector2 getSpeed()
	{
		return m_speed;
	}

	public Quaternion getRotation()
	{
		return m_view.getRotation();
	}

	public void notifyCollision(Collider2D collider)
	{
		// Rocks, clouds, macaws and tiki masks all hide the player and stop its movement.
		if(collider.CompareTag(ROCK_TAG))
		{
			//explotamos
			m_player.SetActive(false);
			stopPlayerMovement();
		}
		else if(collider.CompareTag(CLOUD_TAG))
		{
			m_player.SetActive(false);
			stopPlayerMovement();
		}
		else if(collider.CompareTag(MACAW_TAG))
		{
			m_player.SetActive(false);
			stopPlayerMovement();
		}
		else if(collider.CompareTag(TIKIMASK_TAG))
		{
			m_player.SetActive(false);
			stopPlayerMovement();
		}
		else if(collider.CompareTag(VINES_TAG))
		{
			if(m_speed.y < 0f)//si vamos hacia abajo
			{
				//le damos la vuelta a la velocidad y reiniciamos la frenada
				m_speedTimer = m_timeToBrake;
				// The bounce reverses and amplifies the descent: speed.y = -4 with factor 0.5
				// gives -(-4 + -2) = 6 upward. That value also becomes the brake peak.
				m_speed.y = -(m_speed.y + m_incrementBounceFactor*m_speed.y);
				m_maxBrakeSpeed = m_speed.y;
				if(m_mode == Mode.FAST)
				{
					//Initiate rubber band animation
					m_view.initBounce();
				}
			}
		}
		else if(collider.CompareTag(ENDPATH_TAG))
		{
			// The end stops player control and forces the deflated look if the player is inflated.
			// It caps the vertical speed, which the view's end animation then reads.
			stopPlayerMovement();
			if(m_mode != Mode.FAST)
			{
				m_view.deflate(false);
			}
			m_speed.y = Mathf.Min(m_fastSpeed.y/2, m_speed.y);
			m_view.initEndAnimation();
		}
	}

	public void notifyEndGame(bool win)
	{
		m_mainController.notifyEndGame(win);
	}

	public void stopPlayerMovement()
	{
		m_canMove = false;
	}

	public void startPlayerMovement()
	{
		m_canMove = true;
		// The timer starts at m_timeToMaxSpeed, that is at curve time 1, before the first tick.
		m_speedTimer = m_timeToMaxSpeed;
		m_playerInit = true;
	}

	public bool isPlaying()
	{
		return m_canMove;
	}

	/// <summary>
	/// Moves m_speedTimer to the point on the curve matching the present speed relative to the new
	/// m_maxSpeed, so a mode switch continues from the current speed. The loop walks keys from the
	/// last down and stops at the first whose value is not above |speed.y / maxSpeed.y|; the timer
	/// takes the time of the next key. For example, keys (0,0), (0.5,0.5), (1,1) with ratio 0.7
	/// stop at key 1, giving m_timeToMaxSpeed × 1.
	/// </summary>
	private void reCalculateSpeedYTimer()
	{
		if(m_speed.y == 0)
		{
			m_speedTimer = 0f;
		}
		else if(m_speed.y <= 0f)
		{
			int i = 0;
			
			for(i = m_speedCurveY.keys.Length-1; i>=0 && m_speedCurveY[i].value > Mathf.Abs(m_speed.y/m_maxSpeed.y); i--);
			
			if(i == m_speedCurveY.keys.Length-1)
			{
				m_speedTimer = m_timeToMaxSpeed;
			}
			else
			{
				m_speedTimer = m_timeToMaxSpeed * m_speedCurveY[i+1].time;
			}
		}
		else
		{
			int i = 0;
			
			for(i = m_brakeCurveY.keys.Length-1; i>=0 && m_brakeCurveY[i].value > Mathf.Abs(m_speed.y/m_maxSpeed.y); i--);
			
			if(i == m_brakeCurveY.keys.Length-1)
			{
				m_speedTimer = m_timeToBrake;
			}
			else
			{
				m_speedTimer = m_timeToBrake * m_brakeCurveY[i+1].time;
			}
		}
	}

	private void inflate()
	{
		// Entering SLOW starts the auto-deflate countdown and swaps the speed cap. The timer is
		// realigned only while descending, so a bounce's braking continues unchanged.
		m_stoppedTimer = m_timeToBrake;
		m_mode = Mode.SLOW;
		m_maxSpeed = m_slowSpeed;
		if(m_speed.y <= 0f)
		{
			reCalculateSpeedYTimer();
		}
		m_view.inflate();
		SoundController.instance.play(m_inflateSound);
	}

	private void deflate(bool overTime)
	{
		// The mode stays SLOW here; it becomes FAST only when the view reports the end of the
		// deflate animation through notifyDeflated.
		if(overTime)
		{
			m_calledDeflateOverTime = true;
		}
		m_view.deflate(overTime);
		SoundController.instance.play(m_deflateSound);
	}

	public void notifyDeflated()
	{
		// Clearing the timed-deflate guard lets a later inflate deflate by itself again.
		m_calledDeflateOverTime = false;
		SoundController.instance.playDelayed(m_speedUpSound, 0.2f, 1f);
		m_stoppedTimer = 0f;
		m_mode = Mode.FAST;
		m_maxSpeed = m_fastSpeed;
		if(m_speed.y <= 0f)
		{
			reCalculateSpeedYTimer();
		}
	}

	public void notifyInflated()
	{

	}

	private void OnDrawGizmos() 
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(m_initPosition.transform.position, 0.1f);
	}	
}

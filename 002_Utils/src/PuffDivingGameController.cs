/*
 * Runs one round. load installs the comparer and text formatter for stored results and creates the
 * player and one LevelController per level prefab. start picks a level, shows the first-run help,
 * starts the countdown and resets everything. Each tick while PLAYING waits for the countdown,
 * starts the player's intro once, then accumulates time and completion percentage and ticks the
 * player until it stops. After notifyEndGame the result is stored once, the end-game controller
 * plays its win or loss sequence, and the state then moves to GAMEOVER.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuffDivingGameController : GameController 
{
	public const string SECONDS_KEY = "seconds";
	public const string PERCENTAGE_KEY = "percentage";

	public CountDownController m_countDown;
	public CameraController m_cameraController;
	public EndGameController m_endGameController;
	public float m_limitPositionX;
	public GameObject m_playerPrefab;
	public GameObject[] m_levelPrefabs;
	public GameObject m_macawPrefab;
	public GameObject m_cloudPrefab;
	public GameObject m_rock1Prefab;
	public GameObject m_rock2Prefab;
	public GameObject m_rock3Prefab;
	public GameObject m_vinesPrefab;
	public GameObject m_tikiMaskPrefab;
	public GameObject m_tutorialItem;
	public AudioClip m_backgroundSound;
	public AudioClip m_initGameSound;

	private PuffDivingGameGuiController m_gui;
	private List<LevelController> m_levelControllers;

	private PlayerController m_playerController;
	private LevelController m_actualLevelController;

	private float m_seconds;
	private float m_percentage;
	private bool m_endGame;
	private bool m_winGame;

	private bool m_initPlayer;

	public override void load() 
	{
		// Results with a time outrank those without, and two timed results compare inversely, so
		// 40 s sorts above 50 s. Untimed results compare by percentage, higher above lower, and
		// results with neither key rank lowest.
		DataItem.comparerFunction = delegate (DataItem result1, DataItem result2) 
		{ 
			if(result1.hasKey(SECONDS_KEY))
			{
				if(result2.hasKey(SECONDS_KEY))
				{
					return result2.get<float>(SECONDS_KEY).CompareTo(result1.get<float>(SECONDS_KEY));
				}
				else
				{
					return 1;
				}
			}
			else
			{
				if(result2.hasKey(SECONDS_KEY))
				{
					return -1;
				}
				else
				{
					if(result1.hasKey(PERCENTAGE_KEY))
					{
						if(result2.hasKey(PERCENTAGE_KEY))
						{
							return result1.get<float>(PERCENTAGE_KEY).CompareTo(result2.get<float>(PERCENTAGE_KEY));
						}
						else
						{
							return 1;
						}
					}
					else
					{
						if(result2.hasKey(PERCENTAGE_KEY))
						{
							return -1;
						}
						else
						{
							return 0;
						}
					}
				}
			}
		};

		// Shows the time if present, otherwise the percentage, and fixed zero text for values that
		// are not positive.
		DataItem.getStringValueFunction = delegate (DataItem result) 
		{ 
			if(result.hasKey(SECONDS_KEY))
			{
				if(result.get<float>(SECONDS_KEY) > 0)
				{
					return string.Format("{0:0..000}\"", result.get<float>(SECONDS_KEY));
				}
				else
				{
					return "0.000\"";
				}
			}
			else if(result.hasKey(PERCENTAGE_KEY))
			{
				if(result.get<float>(PERCENTAGE_KEY) > 0)
				{
					return string.Format("{0:0..00} %", result.get<float>(PERCENTAGE_KEY));	
				}
				else
				{
					return "0.00 %";
				}
			}
			else 
			{
				return string.Empty;
			}
		};

		instantiateControllers();
	}

	public override void start(int level = 0)
	{
		base.start(level);

		// Every level is hidden before the chosen one is shown, and level must be a valid index
		// into m_levelControllers.
		for(int i = 0; i<m_levelControllers.Count; i++)
		{
			m_levelControllers[i].hide();
		}

		m_actualLevelController = m_levelControllers[level];
		m_cameraController.configureLevel(m_actualLevelController.getEndLevelPosition());
		m_actualLevelController.show();
		m_tutorialItem.gameObject.SetActive(false);
		// On the first run this opens the help pop-up, which pauses time.
		HowToPlayController.instance.checkShowFirstTime();
		
		m_countDown.init();
		reset();

		SoundController.instance.playDelayed(m_initGameSound, 0.2f, 1f);
		SoundController.instance.playLoop(m_backgroundSound);
	}

	public void instantiateControllers()
	{
		// The static camera and prefabs on LevelObstacleMarker are set before the levels are
		// instantiated and loaded. The player is created before the levels because each level is
		// loaded with it.
		m_endGameController.load(m_cameraController.getCamera());

		m_playerController = ((GameObject)Instantiate(m_playerPrefab)).GetComponent<PlayerController>();
		m_playerController.transform.parent = transform;
		m_playerController.transform.localScale = Vector3.one;

		LevelObstacleMarker.m_camera = m_cameraController.getCamera();// this method is not nice, but work fast!
		LevelObstacleMarker.macawPrefab = m_macawPrefab;
		LevelObstacleMarker.cloudPrefab = m_cloudPrefab;
		LevelObstacleMarker.rock1Prefab = m_rock1Prefab;
		LevelObstacleMarker.rock2Prefab = m_rock2Prefab;
		LevelObstacleMarker.rock3Prefab = m_rock3Prefab;
		LevelObstacleMarker.vinesPrefab = m_vinesPrefab;
		LevelObstacleMarker.tickiMaskPrefab = m_tikiMaskPrefab;

		m_levelControllers = new List<LevelController>();
		foreach(GameObject levelPrefab in m_levelPrefabs)
		{
			LevelController levelController = ((GameObject)Instantiate(levelPrefab)).GetComponent<LevelController>();
			levelController.transform.parent = transform;
			levelController.transform.localPosition = Vector3.zero;
			levelController.load(m_endGameController, m_playerController);
			m_levelControllers.Add(levelController);
			levelController.hide();
		}

		// The player is loaded after the levels, and its reference and the camera are shared
		// statically with every LevelObstacle.
		m_playerController.load(this, m_cameraController, m_limitPositionX);
		LevelObstacle.m_player = m_playerController;
		LevelObstacle.m_camera = m_cameraController.getCamera();

		GameGUIController.instance.load();
		// The cast requires the GUI singleton to be a PuffDivingGameGuiController.
		m_gui = (PuffDivingGameGuiController)GameGUIController.instance;
	}

	public override void tick()
	{
		if(m_state == BasicState.PLAYING)
		{
			if(!m_countDown.isPlaying())
			{
				if(!m_playerController.isInit())
				{
					// Until the player's start animation finishes, init is sent only once because
					// m_initPlayer latches.
					if(!m_initPlayer)
					{
						m_playerController.init();
						m_initPlayer = true;
					}
				}
				else if(m_playerController.isPlaying())
				{
					// The tutorial item appears on the first frame the player actually moves.
					if(!m_tutorialItem.gameObject.activeSelf)
					{
						m_tutorialItem.gameObject.SetActive(true);
					}
					m_seconds += Time.deltaTime;
					m_percentage = m_actualLevelController.getLevelPercentageComplete();
					
					m_gui.setTime(m_seconds);
					m_gui.setPercentage(m_percentage);
					m_playerController.tick();
				}
				else if(m_endGame)
				{
					// On the first end frame this builds and stores the result, then starts the
					// win or loss sequence. Later frames wait for that sequence to finish before
					// stopping the music and going to GAMEOVER.
					if(!m_endGameController.isEndGameAnimationInitialized())
					{
						DataItem result = new DataItem();
						// A time is stored only for a full run, so partial runs rank by percentage
						// alone under the comparer above; 62.5 % stores just the percentage.
						if(m_percentage >= 100f)
						{
							result.set(SECONDS_KEY, m_seconds);
						}
						else
						{
							result.delete(SECONDS_KEY);
						}
						result.set(PERCENTAGE_KEY, m_percentage);
						setResult(result);

						if(m_winGame)
						{
							m_endGameController.notifyWinGame();
						}
						else
						{
							m_endGameController.notifyLostGame();
						}
					}
					else if(m_endGameController.isEndGameAnimationEnded())
					{
						SoundController.instance.stop(m_backgroundSound);
						setBasicState(BasicState.GAMEOVER);
					}
				}
			}

			// The level keeps ticking during the countdown and after the player stops.
			m_actualLevelController.tick();

			base.tick();
		}
	}


	public override void reset()
	{
		// This needs m_actualLevelController, so it works only after start has chosen a level.
		m_seconds = 0f;
		m_percentage = 0f;
		m_endGame = false;
		m_initPlayer = false;
		m_actualLevelController.reset();
		m_playerController.reset();
		m_endGameController.reset();
		GameGUIController.instance.reset();
	}

	private void OnDrawGizmos()
	{
		drawFrustum(m_cameraController.getCamera());
		Gizmos.color = Color.magenta;
		// Vertical lines at ±m_limitPositionX mark the horizontal play bounds, stretched far above
		// and below the camera.
		Gizmos.DrawLine(new Vector3(m_limitPositionX, 100000000 +  m_cameraController.getCamera().transform.position.y), new Vector3(m_limitPositionX, -100000000 + m_cameraController.getCamera().transform.position.y));
		Gizmos.DrawLine(new Vector3(-m_limitPositionX, 100000000 + m_cameraController.getCamera().transform.position.y), new Vector3(-m_limitPositionX, -100000000+ m_cameraController.getCamera().transform.position.y));
	}

	private void drawFrustum(Camera cam)
	{
		Vector3[] nearCorners = new Vector3[4]; //Approx'd nearplane corners
		Vector3[] farCorners = new Vector3[4]; //Approx'd farplane corners
		Plane[] camPlanes = GeometryUtility.CalculateFrustumPlanes(cam); //get planes from matrix
		// Unity returns the planes as left, right, bottom, top, near, far. After the swap, indices
		// 0 to 3 run left, bottom, right, top, so each pair i, i+1 are neighbouring sides.
		Plane temp = camPlanes[1]; camPlanes[1] = camPlanes[2]; camPlanes[2] = temp; //swap [1] and [2] so the order is better for the loop
		
		for (int i = 0; i < 4; i++) 
		{
			// Each corner is where the near or far plane meets two neighbouring side planes.
			nearCorners[i] = plane3Intersect(camPlanes[4], camPlanes[i], camPlanes[(i + 1) % 4]); //near corners on the created projection matrix
			farCorners[i] = plane3Intersect(camPlanes[5], camPlanes[i], camPlanes[(i + 1) % 4]); //far corners on the created projection matrix
		}
		
		for (int i = 0; i < 4; i++) 
		{
			Debug.DrawLine(nearCorners[i], nearCorners[(i + 1) % 4], Color.red, Time.deltaTime, true); //near corners on the created projection matrix
			Debug.DrawLine(farCorners[i], farCorners[(i + 1) % 4], Color.white, Time.deltaTime, true); //far corners on the created projection matrix
			Debug.DrawLine(nearCorners[i], farCorners[i], Color.green, Time.deltaTime, true); //sides of the created projection matrix
		}
	}

	/// <summary>
	/// Solves n·p + distance = 0 for all three planes, Unity's plane convention, with cross
	/// products. The divisor n1·(n2×n3) is zero when the planes do not meet in a single point.
	/// </summary>
	private Vector3 plane3Intersect(Plane p1, Plane p2, Plane p3)
	{
		//formula: http://www.cgafaq.info/wiki/Intersection_of_three_planes
		return ((-p1.distance * Vector3.Cross(p2.normal, p3.normal) +
		         -p2.distance * Vector3.Cross(p3.normal, p1.normal) +
		         -p3.distance * Vector3.Cross(p1.normal, p2.normal)) /
			(Vector3.Dot(p1.normal, Vector3.Cross(p2.normal, p3.normal))));
	}

	/// <summary>
	/// Reached when the player reports the end; tick reads these flags on a later frame once the
	/// player has stopped playing.
	/// </summary>
	public void notifyEndGame(bool win)
	{
		m_winGame = win;
		m_endGame = true;
	}
}

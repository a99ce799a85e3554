using SimpleJSON;
using UnityEngine;

/// <summary>
/// Base class to handle some game related actions. It may be overriden.
/// </summary>
public class GameController : MonoBehaviour {
    /// <summary>
    /// Basic game states.
    /// </summary>
    public enum BasicState
    {
        EMPTY,      // General state.
        PLAYING,    // Player is playing.
        GAMEOVER    // Game is Over.
    }

    /// <summary>
    /// <c>GameController</c> instance.
    /// </summary>
    public static GameController instance;

    /// <summary>
    /// Whether game controller it's in developing state or not.
    /// </summary>
    public bool developing;

    /// <summary>
    /// Level to be started in developing mode.
    /// </summary>
    public int developingLevel;

    /*
     * Game levels.
     */
    public int m_levels;

    /*
     * Game levels names.
     */
    public string[] m_levelNames;

    // Basic state.
    protected BasicState m_state;

    // Whether state has been changed or not, if so true. It is set to false after
    // changes initialization (e.g. in Start() method).
    protected bool m_statechanged;

    private bool m_isLoaded;

    // Actual level.
    private int m_actualLevel;

    /// <summary>
    /// Null until setResult is called.
    /// </summary>
    private DataItem m_lastResult;

    /// <summary>
    /// Sets the static instance that DataController reads in its own Start.
    /// </summary>
    void Start()
    {
        m_isLoaded = false;

        // Sets instance.
        instance = this;

        // Subclass setup runs before the controller reports itself loaded.
        load();

        m_isLoaded = true;

        if (developing)
        {
            start(developingLevel);
        }
        else
        {
            // Outside developing mode the object starts inactive, so Update and tick do nothing
            // until start() activates it.
            gameObject.SetActive(false);
        }
    }

    public virtual void load()
    {

    }

    /// <summary>
    /// Manages game state change.
    /// </summary>
    void Update()
    {
        tick();
    }

    public virtual void tick()
    {
        // Each state change is handled once. The flag is cleared in the handled cases, so the
        // results screen opens once per game over.
        if (m_statechanged)
        {
            switch (m_state)
            {
                case BasicState.PLAYING:
                    m_statechanged = false;
                    break;
                case BasicState.GAMEOVER:
                    m_statechanged = false;
                    if (!developing)
                    {
                        // The results screen is skipped in developing mode.
                        ResultsController.instance.show();
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Start game with a level.
    /// </summary>
    /// <param name="level">Level (0 by default).</param>
    public virtual void start(int level = 0)
    {
        if(!gameObject.activeSelf)
        {
            // Reactivating the object resumes Update, which drives tick.
            gameObject.SetActive(true);
        }

        // Set level.
        m_actualLevel = level;

        // Set BasicState.
        setBasicState(BasicState.PLAYING);

        if (!developing)
        {
            // The menu is only hidden outside developing mode.
            MenuController.instance.hide();
        }
    }

    /// <summary>
    /// Reset game and hides all objects.
    /// </summary>
    public void hide()
    {
        // Reset runs while the object is still active, before deactivation stops its updates.
        reset();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets the game.
    /// </summary>
    public virtual void reset()
    {

    }

    /// <summary>
    /// Set a new <c>BasicState</c>.
    /// </summary>
    /// <param name="newState">BasicState to be set.</param>
    public void setBasicState(BasicState newState)
    {
        // The new state is acted on by the next tick, not here.
        m_state = newState;
        m_statechanged = true;
    }

    /*
     * Gets.
     */

    /// <summary>
    /// Returns the total number of game levels.
    /// </summary>
    /// <returns>The number of levels.</returns>
    public int getLevelCount()
    {
        return m_levels;
    }

    /// <summary>
    /// Returns the actual level.
    /// </summary>
    /// <returns>Actual level.</returns>
    public int getActualLevel()
    {
        return m_actualLevel;
    }

    /// <summary>
    /// Returns the actual level name.
    /// </summary>
    /// <returns>Actual level name.</returns>
    public string getActualLevelName()
    {
        // m_levelNames needs an entry for every level index passed to start.
        return m_levelNames[m_actualLevel];
    }

    /// <summary>
    /// Returns the number of points in actual game.
    /// </summary>
    /// <returns>Points in actual game.</returns>
    public int getPoints()
    {
        // Always zero in this base class.
        return 0;
    }

    /// <summary>
    /// Returns the result of the last game played as <c>DataItem</c>.
    /// </summary>
    /// <returns>Game result.</returns>
    public DataItem getResult()
    {
        return m_lastResult;
    }

    /// <summary>
    /// Returns whether <c>GameController</c> has been loaded yet or not.
    /// </summary>
    /// <returns>True if <c>GameController</c> has been loaded. False otherwise.</returns>
    public bool isLoaded()
    {
        return m_isLoaded;
    }

    /// <summary>
    /// Sets the result of the last game played.
    /// </summary>
    /// <param name="newResult">Game result.</param>
    public void setResult(DataItem newResult)
    {
        m_lastResult = newResult;
    }
}

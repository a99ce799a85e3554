using UnityEngine;

/// <summary>
/// Base class to handle some GUI related actions.
/// </summary>
public class GameGUIController : MonoBehaviour
{
    // Key used to store that the how to play menu has been shown once.
    public const string HOWTOPLAYSHOWED_KEY = "HOWTOPLAYSHOWED_KEY";

    /// <summary>
    /// <c>GameGUIController</c> instance.
    /// </summary>
    public static GameGUIController instance;

    /// <summary>
    /// Whether game gui controller it's in developing state or not.
    /// </summary>
    public bool developing;

    /// <summary>
    /// Level to be started in developing mode.
    /// </summary>
    public int developingLevel;

    private bool m_isLoaded;

    // Actual level.
    private int m_actualLevel;

    /// <summary>
    /// Outside developing mode the GUI stays hidden until show() is called.
    /// </summary>
    void Start()
    {
        m_isLoaded = false;
        
        // Sets instance.
        instance = this;

        load();

        m_isLoaded = true;

        if (developing)
        {
            // Developing mode opens the GUI at developingLevel straight away.
            show(developingLevel);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Show GUI at a given game level.
    /// </summary>
    /// <param name="level">Level (0 by default).</param>
    public virtual void show(int level = 0)
    {
        if (!gameObject.activeSelf)
        {
            // An inactive object gets no Update calls, so it is activated first.
            gameObject.SetActive(true);
        }

        // Set level.
        m_actualLevel = level;
    }

    /// <summary>
    /// Hook for subclasses, run by Start before the GUI counts as loaded.
    /// </summary>
    public virtual void load() { }

    /// <summary>
    /// Hides GUI and resets it.
    /// </summary>
    public void hide()
    {
        // Reset runs before deactivation, as in GameController.hide.
        reset();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets the GUI.
    /// </summary>
    public virtual void reset()
    {

    }

    /// <summary>
    /// Returns whether <c>GameGUIController</c> has been loaded yet or not.
    /// </summary>
    /// <returns>True if <c>GameGUIController</c> has been loaded. False otherwise.</returns>
    public bool isLoaded()
    {
        return m_isLoaded;
    }

    /// <summary>
    /// Shows how to play dialog.
    /// </summary>
    public void showHowToPlay()
    {
        HowToPlayController.instance.show();
    }
}

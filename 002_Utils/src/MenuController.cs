using UnityEngine;

/// <summary>
/// Title screen holding the top panel. Starts the network and the track selector once the data is
/// loaded, and starts the track selected in the top panel.
/// </summary>
public class MenuController : MonoBehaviour
{
    /// <summary>
    /// <c>MenuController</c> instance.
    /// </summary>
    public static MenuController instance;

    public TopPanelController m_topPanel;

    private bool m_isInitialized;

    void Start()
    {
        instance = this;
    }

    /// <summary>
    /// DataController.init and TopPanelController.load run once, the first frame DataController is
    /// loaded.
    /// </summary>
    void Update()
    {
        if (!m_isInitialized && DataController.instance != null && DataController.instance.isLoaded())
        {
            m_isInitialized = true;
            DataController.instance.init();
            m_topPanel.load();
        }
    }

    public void show()
    {
        gameObject.SetActive(true);
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }

    public void onClickPlay()
    {
        int level = m_topPanel.getActualLevel();
        GameController.instance.start(level);
        GameGUIController.instance.show(level);
    }
}

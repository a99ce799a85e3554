/*
 * Shows the leaderboard for the selected level as rows built from a prefab, and switches between a
 * connect-info panel and the board by DataController's login state. loadData does the work and
 * runs from Start, from DataController's data-change listener, and whenever setActualLevel picks a
 * level. Update stores the current level's player data in its per-level slot and reveals the board
 * once logged in.
 */
using System.Collections.Generic;
using UnityEngine;

public class TopPanelController : MonoBehaviour
{
    public TopPanelTrackSelector m_trackSelector;
    public GameObject m_connectInfoPanel;
    public GameObject m_topPanel;
    public List<TopPanelItemController> topPanelItems;

    public GameObject m_scrollView;
    public GameObject m_topPanelItemPrefab;
    public int m_minItemsCreation;
    public float m_itemOffSetY;
    public float m_itemSizeY;

    private int m_actualLevel;
    private Dictionary<string,DataItem>[] m_playersDataLevel;
    private bool m_loadingData;

    public void load()
    {
        // The track selector is loaded only when the level count is not 1 and always starts
        // hidden; loadData shows it later when logged in or logging in.
        if (m_trackSelector != null) {
            if (GameController.instance.m_levels != 1) {
                m_trackSelector.load();
            }
            m_trackSelector.hide();
        }
    }

    void Start()
    {
        m_actualLevel = 0;
        // One slot per level, indexed by m_actualLevel.
        m_playersDataLevel = new Dictionary<string,DataItem>[GameController.instance.getLevelCount()];
        m_connectInfoPanel.SetActive( true );
        foreach (TopPanelItemController controller in topPanelItems) {
            controller.hide();
        }
        m_topPanel.SetActive( false );
        DataController.instance.addOnDataChangeListener( delegate() { loadData(); } );
        loadData();
    }

    void Update()
    {
        m_playersDataLevel[m_actualLevel] = DataController.instance.getLevelPlayersData( m_actualLevel );
        // When neither logged in nor logging in, this leaves the panels as loadData set them.
        if (DataController.instance.isLogged()) {
            if (m_connectInfoPanel.activeSelf) {
                m_connectInfoPanel.SetActive( false );
            }
            if (!m_topPanel.activeSelf) {
                m_topPanel.SetActive( true );
            }
        } else if (DataController.instance.isLogging()) {
            if (m_connectInfoPanel.activeSelf) {
                m_connectInfoPanel.SetActive( false );
            }
        }
    }

    public void loadData()
    {
        // A call arriving while a load is running is dropped, not queued.
        if (!m_loadingData) {
            m_loadingData = true;
            if (m_trackSelector != null) {
                if (DataController.instance.isLogged() || DataController.instance.isLogging()) {
                    m_trackSelector.show();
                } else {
                    m_trackSelector.hide();
                }
            }
            if (DataController.instance.getLevelPlayersData( m_actualLevel ).Count > 0) {
                List<DataItem> orderedData = DataController.instance.getLevelPlayersDataOrdered( m_actualLevel );
                // Rows are added in batches of m_minItemsCreation until there are at least as many
                // as data entries, which needs a batch size of at least 1. Each new row is placed
                // from the count before it is added: with offset 200, size 50 and 3 rows, the next
                // sits at 200 - 2 * 50 = 100.
                while (orderedData.Count > topPanelItems.Count) {
                    for (int count = 0; count < m_minItemsCreation; count++) {
                        TopPanelItemController item = ((GameObject)Instantiate( m_topPanelItemPrefab )).GetComponent<TopPanelItemController>();
                        item.transform.parent = m_scrollView.transform;
                        item.transform.localScale = Vector3.one;
                        item.transform.localPosition = new Vector3( 0, m_itemOffSetY - (topPanelItems.Count - 1) * m_itemSizeY, 0 );
                        topPanelItems.Add( item );
                    }
                }
                for (int count = 0; count < topPanelItems.Count; count++) {
                    if (orderedData.Count > count) {
                        // Ranks count from 1. Rows beyond the data are hidden, not destroyed, and
                        // are reused by later loads.
                        topPanelItems[count].show( orderedData[count], count + 1 );
                    } else {
                        topPanelItems[count].hide();
                    }
                }
                m_connectInfoPanel.SetActive( false );
                m_topPanel.SetActive( true );
            } else {
                for (int count = 0; count < topPanelItems.Count; count++) {
                    topPanelItems[count].hide();
                }
                // With no data the board's active state is left as it was; only the connect info
                // follows login state.
                m_connectInfoPanel.SetActive( !DataController.instance.isLogged() );
            }
            m_loadingData = false;
        }
    }

    public int getActualLevel()
    {
        return m_actualLevel;
    }

    public void setActualLevel( int actualLevel )
    {
        m_actualLevel = actualLevel;
        loadData();
    }
}

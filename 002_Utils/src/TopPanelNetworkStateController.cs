/*
 * Each frame shows DataController's sync state on an indicator as one of three sprite and text
 * pairs: updating or updated while connected, offline otherwise.
 */
using UnityEngine;

public class TopPanelNetworkStateController : MonoBehaviour
{
    public GameObject m_networkStateIndicator;
    public UISprite m_indicatorSprite;
    public UILabel m_indicatorLabel;
    public string m_updatedStateText;
    public string m_updatingStateText;
    public string m_offlineStateText;
    public Sprite m_updatedStateSprite;
    public Sprite m_updatingStateSprite;
    public Sprite m_offlineStateSprite;

    void Start()
    {
    }

    void Update()
    {
        // Nothing changes while DataController.instance is not yet set.
        if (DataController.instance != null) {
            if (DataController.instance.isLoaded() && DataController.instance.isLogged()) {
                // The indicator is switched on once loaded and logged in but never switched off
                // here, so a later logout shows the offline look on a visible indicator.
                if (!m_networkStateIndicator.activeSelf) {
                    m_networkStateIndicator.gameObject.SetActive( true );
                }
                if (DataController.instance.isConnected()) {
                    if (DataController.instance.isUpdating()) {
                        m_indicatorSprite.spriteName = m_updatingStateSprite.name;
                        m_indicatorLabel.text = m_updatingStateText;
                    } else {
                        m_indicatorSprite.spriteName = m_updatedStateSprite.name;
                        m_indicatorLabel.text = m_updatedStateText;
                    }
                } else {
                    m_indicatorSprite.spriteName = m_offlineStateSprite.name;
                    m_indicatorLabel.text = m_offlineStateText;
                }
            } else {
                // Before loading or login the offline look is set even while the indicator may
                // still be hidden.
                m_indicatorSprite.spriteName = m_offlineStateSprite.name;
                m_indicatorLabel.text = m_offlineStateText;
            }
        }
    }
}

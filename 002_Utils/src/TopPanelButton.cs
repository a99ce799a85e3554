/*
 * Polls DataController's login state at most once per m_minClickTime seconds and shows it as one
 * button's label and enabled state. Clicks are routed by the last polled state: inviting friends
 * when connected and starting a connection when disconnected.
 */
using UnityEngine;

public class TopPanelButton : MonoBehaviour
{
    public UILabel m_label;
    public UIButton m_button;
    public string m_connectString;
    public string m_inviteFriendsString;
    public float m_minClickTime;

    private float m_timer;
    private State m_actualState;

    private enum State
    {
        EMPTY,
        CONNECTED,
        DISCONECTED,
        CONNECTING
    }

    void Awake()
    {
        // Starting the timer at the interval makes the first Update poll at once. EMPTY differs
        // from every polled state, so the first poll always writes the label.
        m_timer = m_minClickTime;
        m_actualState = State.EMPTY;
    }

    void Update()
    {
        // The poll frame resets the timer without adding deltaTime, so with an interval of 0.5 at
        // 60 frames per second a poll comes roughly every 31 frames.
        if (m_timer >= m_minClickTime) {
            m_timer = 0;
            if (DataController.instance.isLogged()) {
                updateState( State.CONNECTED );
            } else if (DataController.instance.isLogging()) {
                updateState( State.CONNECTING );
            } else {
                updateState( State.DISCONECTED );
            }
        } else {
            m_timer += Time.deltaTime;
        }
    }

    public void onClickButton()
    {
        // EMPTY and CONNECTING do nothing on click.
        switch (m_actualState) {
            case State.CONNECTED:
            {
                MainNetworkController.instance.inviteFriends();
            } break;
            case State.DISCONECTED:
            {
                DataController.instance.connectNetwork();
            } break;
            case State.CONNECTING:
            {
                //Nothing
            } break;
        }
    }

    private void updateState( State newState )
    {
        if (m_actualState != newState) {
            m_actualState = newState;
            switch (m_actualState) {
                case State.CONNECTED:
                {
                    m_label.text = m_inviteFriendsString;
                    m_button.isEnabled = true;
                } break;
                case State.DISCONECTED:
                {
                    m_label.text = m_connectString;
                    m_button.isEnabled = true;
                } break;
                // While connecting, the connect text stays but the button is disabled.
                case State.CONNECTING:
                {
                    m_label.text = m_connectString;
                    m_button.isEnabled = false;
                } break;
            }
        }
    }
}

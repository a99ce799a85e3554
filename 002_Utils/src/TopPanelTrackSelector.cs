/*
 * Steps the main panel's selected level left or right on swipes or button clicks, wrapping at both
 * ends, and shows the level's sprite and name. Each step reads the current level back from the
 * main panel, so changes made there are respected, and setActualLevel makes the panel reload its
 * data.
 */
using UnityEngine;

public class TopPanelTrackSelector : MonoBehaviour
{
    public TopPanelController m_mainPanel;
    public InputController m_inputController;
    public UISprite m_levelSprite;
    public Sprite[] m_levelSprites;
    public UILabel m_levelLabels;

    private int m_actualLevel;

    public void load()
    {
        m_inputController.configure( m_inputController.camera );
        m_actualLevel = m_mainPanel.getActualLevel();
        // load sets only the label; the sprite first changes on a step.
        m_levelLabels.text = GameController.instance.m_levelNames[m_actualLevel];
    }

    void Update()
    {
        if (m_inputController.swipeLeft()) {
            onClickLeftButton();
        } else if (m_inputController.swipeRight()) {
            onClickRightButton();
        }
    }

    public void onClickLeftButton()
    {
        m_actualLevel = m_mainPanel.getActualLevel();
        m_actualLevel--;
        // With 3 levels, stepping left from 0 gives 2, and stepping right from 2 gives 0.
        if (m_actualLevel < 0) {
            m_actualLevel = GameController.instance.m_levels - 1;
        }
        m_mainPanel.setActualLevel( m_actualLevel );
        m_levelSprite.spriteName = m_levelSprites[m_actualLevel].name;
        m_levelLabels.text = GameController.instance.m_levelNames[m_actualLevel];
    }

    public void onClickRightButton()
    {
        m_actualLevel = m_mainPanel.getActualLevel();
        m_actualLevel++;
        if (m_actualLevel == GameController.instance.m_levels) {
            m_actualLevel = 0;
        }
        m_mainPanel.setActualLevel( m_actualLevel );
        m_levelSprite.spriteName = m_levelSprites[m_actualLevel].name;
        m_levelLabels.text = GameController.instance.m_levelNames[m_actualLevel];
    }

    public void hide()
    {
        gameObject.SetActive( false );
    }

    public void show()
    {
        gameObject.SetActive( true );
        // Resetting input on show drops pending swipes and touch tracking, so older input cannot
        // change the level.
        m_inputController.reset();
    }
}

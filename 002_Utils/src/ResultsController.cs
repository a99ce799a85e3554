using UnityEngine;

/// <summary>
/// Results pop-up opened at game over. It counts the game, keeps the result and offers retry or the
/// menu.
/// </summary>
public class ResultsController : PopUp
{
    public static ResultsController instance;

    public UILabel m_levelNameLabel;
    public UILabel m_resultLabel;
    public UILabel m_bestResultLabel;

    private int m_level;

    void Start()
    {
        instance = this;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The game is counted and stored even if the pop-up is still busy. The brag check runs before
    /// addResult, so it compares the result with the leaderboard as it was.
    /// </summary>
    public override void show()
    {
        DataItem result = GameController.instance.getResult();
        m_level = GameController.instance.getActualLevel();

        DataController.instance.addPlayedGame();
        BragController.instance.configurePosibleBrag(result, m_level);
        DataController.instance.addResult(result, m_level);

        m_levelNameLabel.text = GameController.instance.getActualLevelName();
        m_resultLabel.text = result.getValueString();
        m_bestResultLabel.text = DataController.instance.getBestResult(m_level).getValueString();

        AdsController.instance.showInterstitialAd();
        base.show();
        BragController.instance.checkShow();
    }

    public void onClickRetry()
    {
        if (m_canBeUsed)
        {
            hide();
            GameController.instance.start(m_level);
        }
    }

    public void onClickMenu()
    {
        if (m_canBeUsed)
        {
            hide();
            GameController.instance.hide();
            GameGUIController.instance.hide();
            MenuController.instance.show();
        }
    }
}

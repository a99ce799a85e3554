/*
 * A help pop-up that pauses the game while it is shown and puts time back to normal speed through
 * its hide-end action. It opens itself only on the first run, recorded by a flag in
 * EncryptedPlayerPrefs.
 */
using UnityEngine;

public class HowToPlayController : PopUp 
{
	public const string SHOWFIRSTTIME_KEY = "SHOWFIRSTTIME_KEY";

	public static HowToPlayController instance;
	
	private bool m_isLoaded;
	
	private void Start()
	{
		m_isLoaded = false;
		instance = this;
		m_canBeUsed = true;
		m_isLoaded = true;
		gameObject.SetActive(false);
	}

	public void checkShowFirstTime()
	{
		if(!EncryptedPlayerPrefs.hasKey(SHOWFIRSTTIME_KEY))
		{
			EncryptedPlayerPrefs.setInt(SHOWFIRSTTIME_KEY, 1);
			show();
		}
	}

	public override void show()
	{
		if(m_canBeUsed)
		{
			Time.timeScale = 0f;

			// The resume action is built once, so repeated shows reuse it.
			if(m_hideEndAction == null)
			{
				m_hideEndAction = delegate 
				{
					Time.timeScale = 1f;	
				};
			}
			base.show();
		}
	}

	public override void hide()
	{
		if(m_canBeUsed)
		{
			base.hide();
		}
	}

	public bool isLoaded()
	{
		return m_isLoaded;
	}
}

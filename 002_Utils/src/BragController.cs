/*
 * Decides after a level whether the logged-in player's new result beats someone on that level's
 * ordered player list and, if so, prepares and shows a popup that lets them send that player a
 * brag notification. configurePosibleBrag must run first: it finds both positions, fills the
 * labels and avatars, and sets m_mustShow, which checkShow then reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class BragController : PopUp {

	public static BragController instance;

	public UIButton m_bragButton;

	public UILabel m_upPlayerPositionLabel;
	public UILabel m_downPlayerPositionLabel;

	public UITexture m_upPlayerImageTexture;
	public UITexture m_downPlayerImageTexture;

	public UILabel m_downPlayerName;

	public AudioClip m_beatedOponentClip;

	public string m_bragMessageNameKey;
	public string m_bragMessage;

	bool m_mustShow;

	bool m_isLoaded;

	int m_actualPosition;
	int m_nextPosition;

	string m_playerId;
	string m_playerName;

	string m_braggedPlayerId;

	/**
	 * Start this instance.
	 *
	 * @method Start
	 */
	void Start () 
	{
		m_isLoaded = false;

		instance = this;

		m_mustShow = false;
		
		m_isLoaded = true;

		// The popup starts hidden once the instance is registered; checkShow is what brings it up.
		this.gameObject.SetActive(false);
	}

	public void configurePosibleBrag(DataItem result, int level = 0)
	{
		if (DataController.instance.isLogged())
		{
			// -1 means "not found" for both the player's current index and the first index the
			// result beats.
			m_actualPosition = m_nextPosition = -1;
		
			List<DataItem> players = DataController.instance.getLevelPlayersDataOrdered(level);

			if (players.Count > 0)
			{
				m_playerId = DataController.instance.getPlayerId();

				// The loop condition stops at the first entry whose id matches the logged-in
				// player.
				for(int i = 0; i < players.Count && m_actualPosition == -1; i++)
				{
					if (players[i].hasKey("id") && players[i].get<string>("id").Equals(m_playerId))
					{
						m_actualPosition = i;
					}
				}
				for(int i = 0; i < players.Count && m_nextPosition == -1; i++)
				{
					if (result.compareTo(players[i]) > 0)
					{
						m_nextPosition = i;
					}
				}

				// Show only when the result beats someone and is either unranked or lands above
				// the current spot. Example: current index 5, result beats index 2, so the labels
				// read "3" and "4".
				if (m_actualPosition == -1 && m_nextPosition != -1 || (m_actualPosition != -1 && m_nextPosition != -1 && m_nextPosition < m_actualPosition))
				{
					m_upPlayerPositionLabel.text = (m_nextPosition + 1).ToString();
					m_downPlayerPositionLabel.text = (m_nextPosition + 2).ToString();
					
					m_downPlayerName.text = players[m_nextPosition].get<string>("name");

					m_playerName = DataController.instance.getPlayerName();

					m_braggedPlayerId = players[m_nextPosition].get<string>("id");

					// Both avatars load through callbacks, so the textures may appear after the
					// popup is shown.
					DataController.instance.getPlayerData((DataItem data) => {
						DataController.instance.getPlayerAvatarTexture(data, (Texture2D texture) => {
							m_upPlayerImageTexture.mainTexture = texture;
						});
					});

					DataController.instance.getPlayerAvatarTexture(players[m_nextPosition], (Texture2D texture) => {
						m_downPlayerImageTexture.mainTexture = texture;
					});

					m_mustShow = true;
				}else{
					m_mustShow = false;
				}
			}else{
				m_mustShow = false;
			}
		}else{
			m_mustShow = false;
		}
	}

	public void checkShow()
	{
		if (m_mustShow)
		{
			// A sound is attached only when no end action is already set, so an existing one is
			// kept.
			if (m_showEndAction == null && m_beatedOponentClip != null)
			{
				m_showEndAction = ()=>{
					SoundController.instance.play(m_beatedOponentClip);
				};
			}

			m_bragButton.enabled = true;

			show();
		}
	}
	
	public void onClickClose()
	{
		if (m_canBeUsed)
		{
			hide();
		}
	}

	public void onClickBrag()
	{
		if (m_canBeUsed)
		{
			if (DataController.instance.isLogged())
			{
				// Every occurrence of the name key in the message is replaced by the sender's
				// name.
				DataController.instance.sendNotification(m_braggedPlayerId, m_bragMessage.Replace(m_bragMessageNameKey, m_playerName));
			}

			hide();
		}
	}
	/**
	 * Determines if is loaded.
	 *
	 * @method isLoaded
	 * @return {bool} True if this instance is loaded; otherwise, false.
	 */
	public bool isLoaded()
	{
		return m_isLoaded;
	}
}

/*
 * Coordinates Facebook and the game backend behind one singleton: login first signs into Facebook,
 * then hands its access token to YahooGamesNetworkController, and only when both succeed marks the
 * player logged and stores LOGGEDBEFORE_KEY so later sessions sign in automatically through
 * checkLogin. Result saving and notifications go to the backend only while that combined login
 * holds. getPlayersData builds the friend list from Facebook, asks the backend for every level's
 * data for those friends plus the player, and merges Facebook profile values into the rows before
 * returning them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainNetworkController : MonoBehaviour 
{
	public const string ISPLAYER_KEY = "isPlayer";
	public const string LOGGEDBEFORE_KEY="LOGGED_KEY";

	/// <summary>
	/// Set in Awake, so other scripts can use it from their Start onward.
	/// </summary>
	public static MainNetworkController instance;

	public FacebookNetworkController m_facebookController;
	public YahooGamesNetworkController m_ygnController;

	private bool m_isLogged;
	/// <summary>
	/// Guards against starting a second login chain while one is still waiting on Facebook or the
	/// backend.
	/// </summary>
	private bool m_isLogging;

	private void Awake()
	{
		instance = this;
		m_isLogged = false;
		m_isLogging = false;
	}

	public void checkLogin()
	{
		// Only players who completed a login before are signed in automatically; others must call
		// login themselves.
		if(EncryptedPlayerPrefs.hasKey(LOGGEDBEFORE_KEY))
		{
			StartCoroutine(loginCoroutine());
		}
	}

	private IEnumerator loginCoroutine()
	{
		// Polls once per frame until both controllers report loaded, because login does nothing
		// while either is not.
		while(!m_facebookController.isLoaded() || !m_ygnController.isLoaded())
		{
			yield return null;
		}

		login();
	}

	public void login()
	{
		// Also does nothing when the backend is already logged in and connected, so repeated calls
		// in that state are ignored.
		if(!m_isLogging && m_facebookController.isLoaded() && m_ygnController.isLoaded()  && (!m_ygnController.isLogged() || !m_ygnController.isConnected()))
		{
			m_isLogged = false;
			m_isLogging = true;
			
			m_facebookController.login( (bool fbLoginSuccess)=> 
			                           {
				
				if(fbLoginSuccess)
				{
					m_ygnController.login(m_facebookController.getAccessToken(),
					                      (bool ygnLoginSuccess) =>
					                      {
						
						if(ygnLoginSuccess)
						{
							m_isLogged = true;
							m_isLogging = false;

							// checkLogin only tests whether this key exists, not its value.
							EncryptedPlayerPrefs.setInt(LOGGEDBEFORE_KEY,1);
						}
						else
						{
							Debug.LogWarning("YAHOO GAMES NETWORK LOGIN FAILED");

							m_isLogged = false;
							m_isLogging = false;

						}
					});
				}
				else
				{
					Debug.LogWarning("FACEBOOK LOGIN FAILED");

					m_isLogged = false;
					m_isLogging = false;
					
				}
			});

		}
	}

	public void sendResult(int level,DataItem result, Action<bool> onSendResult)
	{
		if(m_isLogged)
		{
			m_ygnController.sendResult(level,result,onSendResult);
		}
		else
		{
			// Reports failure at once, without contacting the backend, when the combined login has
			// not finished.
			onSendResult(false);
		}
	}

	public void sendNotification(string userId,string message)
	{
		if(m_isLogged)
		{	
			// While not logged the message is dropped without notice.
			m_ygnController.sendNotification(userId,message);
		}
	}

	public void getPlayersData(Action<Dictionary<string,DataItem>[]> onGetPlayersData)
	{

		m_facebookController.getFacebookFriendsList( (Dictionary<string,Dictionary<string,object>> facebookFriends) => 
		                                            {
		
		                                            	//Envia la lista de amigos de Facebook a YGN para pedir los datos.
		                                            	//Result retorna los datos de amigos + yo (player)

		                                            	string[] myKeys = new string[facebookFriends.Keys.Count];
		                                            	facebookFriends.Keys.CopyTo(myKeys,0);
		                                            	List<string> keys = new List<string>(myKeys);

														for( int i = 0; i < keys.Count; i++)
														{	
															// Backend player ids are Facebook ids with an "fb"
															// prefix, so friend "123" is requested as "fb123".
															keys[i] = "fb" + keys[i];
														}

														// The player's own backend id is appended so the
														// reply also holds the player's rows.
														keys.Add( m_ygnController.getPlayerId()); 

		                                            	// Asks for all levels with an empty field list; the
		                                            	// reply arrives as one dictionary per level, indexed
		                                            	// by level number, each keyed by player id.
		                                            	m_ygnController.getAllPlayersData(keys,new List<string>(),


			                                              (Dictionary<string,DataItem>[] ygnPlayersData) =>
			                                              {
																for(int k = 0; k < ygnPlayersData.Length; k++)
																{
					                                                  if(ygnPlayersData[k] != null)
					                                                  {
					                                                  	foreach (KeyValuePair<string,DataItem> playerData in ygnPlayersData[k])
					
					                                                  	{
					                                                  		//Reemplaza los valores de YGN por los de facebook, a partir del key
																			//ya que estos son mas acutales.

																			if(facebookFriends.ContainsKey(playerData.Key.Substring(2)))
					                                                  		{
						                                                  		// The lookup above strips the two-character prefix,
						                                                  		// so row "fb123" matches Facebook friend "123"; such
						                                                  		// rows are marked as not being the player.
						                                                  		playerData.Value.set(ISPLAYER_KEY,false);
						                                                  		foreach (KeyValuePair<string,object> data in facebookFriends[playerData.Key.Substring(2)])
						                                                  		{
							                                                  		playerData.Value.set(data.Key,data.Value);
						                                                  		}
					                                                  		}
					                                                  	}
					
					                                                  	// The player's row is found under "fb" plus the
					                                                  	// Facebook user id, and is checked separately in
					                                                  	// each level's dictionary.
					                                                  	string playerId = "fb" + m_facebookController.getUserId(); 
					
					                                                  	if(ygnPlayersData[k].ContainsKey(playerId))
					                                                  	{	
						                                                  	// This reads the cached user data without a
						                                                  	// callback. It is null until the first fetch
						                                                  	// completes; the player's row then keeps the
						                                                  	// backend values.
						                                                  	Dictionary<string,object> facebookUserData = m_facebookController.getUserData();
						                                                  	// Marked as the player whether or not cached
						                                                  	// Facebook data exists.
						                                                  	ygnPlayersData[k][playerId].set(ISPLAYER_KEY,true);
						                                                  	
						                                                  	if(facebookUserData != null)
						                                                  	{
						                                                  		foreach (KeyValuePair<string,object> data in facebookUserData)
						                                                  		{
							                                                  		ygnPlayersData[k][playerId].set(data.Key,data.Value);
						                                                  		}
						                                                  	}
					                                                  	}
					                                                  }
		                                           				}

		                                                  	//Devuelve los resultados de jugadores + yo.

		                                                  	onGetPlayersData(ygnPlayersData);
			                                              }

		                                             );
		});
	}
	public string getPlayerId()
	{
		// The Facebook id is reset to an empty string on login and never set to null, so an empty
		// id counts as none until login finishes.
		if(!string.IsNullOrEmpty(m_facebookController.getUserId()))
		{
			// A Facebook id "123" gives "fb123", the same form used for friend keys in
			// getPlayersData.
			return "fb" + m_facebookController.getUserId();
		}
		return string.Empty;
	}

	public string getPlayerName()
	{
		// The name is null until the profile fetch after login succeeds; callers then get an empty
		// string.
		if(m_facebookController.getUserName() !=null)
		{
			return m_facebookController.getUserName();
		}
		return string.Empty;
	}

	public void getPlayerData(Action<DataItem> onGetPlayerData)
	{
		// If the profile request fails, the DataItem is built from null.
		m_facebookController.getUserData((Dictionary<string,object> data) => {onGetPlayerData(new DataItem(data));});
	}

	public void inviteFriends()
	{
		m_facebookController.inviteFriends();
	}

	public bool isLogged()
	{
		return m_isLogged;
	}

	public bool isLogging()
	{
		return m_isLogging;
	}

	public bool isConnected()
	{
		// Reflects only the backend connection, not the Facebook session.
		return m_ygnController.isConnected();
	}
}

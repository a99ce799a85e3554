using System;
using System.Collections.Generic;
using UnityEngine;
using PlayerIOClient;

public class YahooGamesNetworkController:MonoBehaviour
{
	public const string FIELD_DELIMITER="#";

	public const string SAVE_LEVEL_DATA="saveLevelData";
	public const string GET_PLAYERS_DATA="getPlayersData";

	public const string SERVER_LEVEL_KEY = "level";
	public const string SERVER_LEVELS_KEY = "levels";
	public const string SERVER_PLAYERID_KEY="playerId";

	public string m_YgnGameId;
	public string m_YgnRoomType;
	public bool m_testing;
	public string m_testingServer = "127.0.0.1";
	public int m_testingPort = 8184;
	public float m_reconnectionMinTime;

	public NotificationsNetworkController m_notificationNetworkController;

	private bool m_isLoaded;
	private bool m_isLogged;
	private bool m_isNotificationRegistered;
	private bool m_isRegisteringEndPoint;

	private Action<bool> m_onLoginAction;
	
	private Client m_client;
	private Connection m_connection;

	private Action<bool> m_onSendResultAction;
	private Action<Dictionary<string,DataItem>>[] m_onGetPlayersDataAction;
	private Action<Dictionary<string,DataItem>[]> m_onGetAllPlayersDataAction;

	private string m_endPointType;

	private string m_lastFacebookAccessToken;
	private bool m_logging;
	private float m_reconectionTimer;

	private void Start()
	{
		m_isLoaded = false;
		m_isLogged = false;
		m_isNotificationRegistered = false;
		m_isRegisteringEndPoint = false;
		m_client = null;
		m_reconectionTimer =0;
		// Single-level callbacks are indexed by level, so a level number must lie between 0 and
		// the level count minus 1.
		m_onGetPlayersDataAction = new Action<Dictionary<string,DataItem>>[GameController.instance.getLevelCount()];
		// The endpoint type is always Android, even though iOS notifications are also built.
		m_endPointType = NotificationsNetworkController.ENDPOINTTYPE_ANDROID;
		m_isLoaded = true;
	}

	private void Update()
	{
		// m_isRegisteringEndPoint stops a second Refresh from starting while one is in flight. On
		// any error both flags are cleared, so the next frame tries again.
		if(!m_isNotificationRegistered && !m_isRegisteringEndPoint && m_isLogged// logeado en YGN
		   && !m_isNotificationRegistered && m_client != null && m_notificationNetworkController.isLoaded() && m_notificationNetworkController.hasId()) 
		{
			m_isRegisteringEndPoint = true;
			
			//Actualiza los endpoints registrados por el cliente
			
			m_client.Notifications.Refresh(delegate()
			                               {
				
				//Verifica si ya esta registrada la maquina
				if(!containsRegisterEndPoint(m_client.Notifications.MyEndpoints,m_notificationNetworkController.getId()))
				{	
					//Si no existe, la registra en YGN

					m_client.Notifications.RegisterEndpoint(m_endPointType,m_notificationNetworkController.getId(),null,true,
					                                        delegate()
					                                        {
						m_isRegisteringEndPoint = false;
						m_isNotificationRegistered = true;

						
					},
					delegate(PlayerIOError error)
					{	
						Debug.LogError("YGN register endpoint error: " + error.Message);								
						m_isRegisteringEndPoint = false;
						m_isNotificationRegistered = false;
					});
				}
				else
				{
					//Si existe no hace nada (ya esta registrado este dispositivo en YGN)

					m_isRegisteringEndPoint = false;
					m_isNotificationRegistered = true;


				}
			},
			delegate(PlayerIOError error)
			                               {	
				
				Debug.LogError("YGN register endpoint error: " + error.Message);								
				m_isRegisteringEndPoint = false;
				m_isNotificationRegistered = false;
				
			});
		}

		//Funcion de reconexion
		if(m_isLogged)
		{
			// After a dropped connection, a silent reconnect runs every m_reconnectionMinTime
			// seconds. It passes false so a failure does not clear m_isLogged, and the retries
			// keep going.
			if(m_connection == null || (m_connection != null && !m_connection.Connected))
			{
				if(!m_logging)
				{
					m_reconectionTimer += Time.deltaTime;

					if(m_reconectionTimer >m_reconnectionMinTime)
					{
						m_reconectionTimer = 0;
						// Reconnection reuses the last Facebook token; if that token has expired,
						// every retry will fail.
						login(false, (bool logged) => { Debug.Log("Trying reconnect logged :" + logged); });
					}
				}
			}
		}
	}

	//Loguear en YGN
	public void login(string facebookAccessToken,Action<bool> onLoginAction = null )
	{
		m_lastFacebookAccessToken = facebookAccessToken;
		login(true,onLoginAction);
	}

	private void login(bool removeLoggedIfFail ,Action<bool> onLoginAction = null)
	{	
		m_logging = true;
		// Only one login callback is kept; a newer login replaces the callback of one still in
		// flight.
		m_onLoginAction = onLoginAction;

		PlayerIOClient.PlayerIO.QuickConnect.FacebookOAuthConnect(m_YgnGameId,m_lastFacebookAccessToken,string.Empty,null,delegate(Client client)
		{	
			//Conectado a YGN con las GAME API KEY y el TOKEN OAUTH proveido por facebook SDK
				
			m_client = client;
	       	Dictionary<string,string> userData = new Dictionary<string, string>();

			userData.Add("platform","ANDROID");

			if(m_testing)
			{
				m_client.Multiplayer.DevelopmentServer = new ServerEndpoint(m_testingServer, m_testingPort);	
			}

			// The old connection is closed before joining again. Without this, its handler and the
			// new one could both receive messages.
			if(m_connection != null)
			{
				m_connection.Disconnect();
			}
			
			m_client.Multiplayer.CreateJoinRoom(null , m_YgnRoomType, true, new Dictionary<string, string>(),userData,delegate(Connection connection)
			                                    {	
													m_connection = connection;
					
													// Removing the handler first means it is never
													// attached twice to the same connection.
													m_connection.OnMessage -= handleMessage;
													m_connection.OnMessage += handleMessage;
													
													m_isLogged = true;

													if(m_onLoginAction != null)
													{
														m_onLoginAction(true);
													}

													m_logging = false;
					
					

			}, delegate(PlayerIOError error)
			                                    {

													Debug.LogError("YGN connection error: " + error.Message);

													m_client = null;
													m_connection = null;

													if(removeLoggedIfFail)
													{
														m_isLogged = false;
													}

													if(m_onLoginAction != null)
													{
														m_onLoginAction(false);
													}

													m_logging = false;
			});

		}, delegate(PlayerIOError error)
		                                                   
		{
			//Fail, Login a YGN

			Debug.LogError("YGN connection error: " + error.ErrorCode);

			m_client = null;
			m_connection = null;

			if(removeLoggedIfFail)
			{
				m_isLogged = false;
			}

			if(m_onLoginAction != null)
			{
				m_onLoginAction(false);
			}

			m_logging = false;


			
		});
	}

	public void sendResult(int level,DataItem  resultData,Action<bool> onSendResultAction)
	{
		if(m_isLogged && m_client != null && m_connection != null)
		{	
			//Solo si esta logeado en YGN, envia el resultado

			m_client.BigDB.LoadMyPlayerObject(delegate(DatabaseObject data)	
			                                  
			{
				//Evalua si es posible sobrescribir el valor
				
				if(shouldOverride(data,resultData,level))
				{	
					
					List<object> dataList = new List<object>();
					List<object> dataListValue = new List<object>();

					dataList.Add(SERVER_LEVEL_KEY);
					dataListValue.Add(level);

					foreach (KeyValuePair<string,object> result in resultData.getDictionary())
					{
						dataList.Add(result.Key);
						dataListValue.Add(result.Value);
					}
					
					// Message layout: "level", then the result keys, then "#", then the level
					// number and the values in the same order. Example: [level, score, #, 3,
					// 1200].
					dataList.Add(FIELD_DELIMITER);
					dataList.AddRange(dataListValue);

					//Guarda el resultado del nivel
					
					m_connection.Send(SAVE_LEVEL_DATA,dataList.ToArray());
					// The callback is stored only after Send. A reply that arrives with no
					// callback stored is dropped, and a second save overwrites the pending
					// callback.
					m_onSendResultAction = onSendResultAction;
				}
				else
				{
					//No es posible guardar el resultado (es peor al anterior)

					m_onSendResultAction = null;
					// A result that does not beat the stored one still counts as success, since
					// nothing needed saving.
					onSendResultAction(true);
				}
				
			}, delegate(PlayerIOError error)
			{
				// The stored result could not be read, so nothing was sent.
				onSendResultAction(false);
			});	
		}
		else
		{
			
			//No fue posible mandar el resultado
			
			onSendResultAction(false);
		}
	}

	public void sendNotification(string userId, string message)
	{
		if(m_isLogged && m_client!= null && m_connection != null)
		{
			//Envia notificaciones asincronicas a los dispositivos sugeridos
			
			m_client.Notifications.Send(m_notificationNetworkController.createNotifications(userId,message),
			                            delegate()
			{	
				Debug.Log("YGN notification : sent");
				
			},
			delegate(PlayerIOError error) 
			{
				Debug.Log("YGN notification error: " + error.Message);
				
			});
		}
	}
	public void getPlayersData(int level,List<string> ids, List<string> fields,Action<Dictionary<string,DataItem>> onGetPlayersData)
	{

		if(m_isLogged && m_client!= null && m_connection != null)
		{	
			
			//Solicita los datos para cada jugador
			m_onGetPlayersDataAction[level] = onGetPlayersData;
			
			List<object> getDataList = new List<object>();
			// The request starts with the level. ids and fields come next, separated by "#".
			// getAllPlayersData sends -1 instead of a level to ask for every level.
			getDataList.Add(level);
			
			for(int i = 0 ; i < ids.Count; i++)
			{
				getDataList.Add(ids[i]);						
			}
			
			getDataList.Add(FIELD_DELIMITER);
			
			for(int i = 0; i < fields.Count; i++)
			{	
				getDataList.Add(fields[i]);
			}
			
			//Pide la informacion
			
			m_connection.Send(GET_PLAYERS_DATA,getDataList.ToArray());
		}
	}

	public void getAllPlayersData(List<string> ids, List<string> fields, Action<Dictionary<string,DataItem>[]> onGetAllPlayersData)
	{
		
		if(m_isLogged && m_client!= null && m_connection != null)
		{	
			
			//Solicita los datos para cada jugador
			m_onGetAllPlayersDataAction = onGetAllPlayersData;
			
			List<object> getDataList = new List<object>();
			getDataList.Add(-1);
			
			for(int i = 0 ; i < ids.Count; i++)
			{
				getDataList.Add(ids[i]);						
			}
			
			getDataList.Add(FIELD_DELIMITER);
			
			for(int i = 0; i < fields.Count; i++)
			{	
				getDataList.Add(fields[i]);
			}
			
			//Pide la informacion
			
			m_connection.Send(GET_PLAYERS_DATA,getDataList.ToArray());
		}
	}

	public string getPlayerId()
	{
		if(m_isLogged && m_client!=null)
		{
			return m_client.ConnectUserId;
		}

		return null;
	}

	private void handleMessage(object sender, Message message)
	{
		//Hubo respuesta del servidor YGN

		if(message.Type.Equals(SAVE_LEVEL_DATA))
		{	
			filterSaveResultMessage(message);
		}
		else if(message.Type.Equals(GET_PLAYERS_DATA))
		{
			filterPlayersDataMessage(message);
		}
	}

	public bool isLoaded()
	{
		return m_isLoaded && m_notificationNetworkController.isLoaded();
	}

	public bool isLogged()
	{
		return m_isLogged;
	}

	public bool isConnected()
	{
		return m_connection != null && m_connection.Connected;
	}

	private void filterSaveResultMessage(Message message)
	{
		if(m_onSendResultAction != null)
		{
			m_onSendResultAction(true);
			m_onSendResultAction = null;
		}
	}
	
	private void filterPlayersDataMessage(Message message)
	{

		Dictionary<string,DataItem>[] playersData = new Dictionary<string, DataItem>[GameController.instance.getLevelCount()];

		for(int i = 0; i < playersData.Length; i++)
		{
			playersData[i] = new Dictionary<string, DataItem>(); 
		}

		List<string> playerKeys = new List<string>();
		List<object> playerValues = new List<object>();
		
		bool nextIsValue = false;
		
		List<int> levels = new List<int>();
		
		//Filtra los datos obtenidos de YGN
		
		for(int i = 0 ; i < message.Count; i++)
		{
			// The reply alternates between a run of field names and a run of values, each closed
			// by "#". Each value run describes one player on one level and must include level and
			// playerId.
			if(message[(uint)i] is string && ((string)message[(uint)i]).Equals(FIELD_DELIMITER))//Delimitador de metadatos
			{
				if(nextIsValue)//Termina de construir los datos del jugador y comienza con el experto de otro nivel
				{
					//Construye los datos del jugador
					nextIsValue = false;
					DataItem playerData = new DataItem(null);
					
					
					for(int j = 0; j < playerKeys.Count;j++)
					{	
						playerData.set(playerKeys[j],playerValues[j]); //Crear el diccionario del jugador Ex(scores,medalIndex,...)
					}
					
					// The level read from the reply is used as an array index, so a level outside
					// 0 to the level count minus 1 throws.
					int level = playerData.get<int>(SERVER_LEVEL_KEY);//Obtiene el nivel del que se tiene que guardar la informacion
					
					if(!levels.Contains(level))
					{
						levels.Add(level);
					}
					
					string id = playerData.get<string>(SERVER_PLAYERID_KEY);//Obtiene el id del jugador que se tiene que guardar la informacion
					
					playerData.delete(SERVER_LEVEL_KEY);//Borra el diccionario del nivel, no se necesita
					playerData.delete(SERVER_PLAYERID_KEY);//Borra el id del jugador , no se necesita
					
					// A later record for the same player and level replaces the earlier one.
					playersData[level][id]  = playerData;//Guarda los datos obtenidos de un jugador en el diccionario en el lugar donde le corresponde soegun su id y su nivel
					
					playerKeys.Clear();//Limpia los keys de los metadatos del expeto
					playerValues.Clear();//Limpia los valores de los metadatos del experto
				}
				else
				{	
					nextIsValue = true;//Guarda los valores del experto
				}
			}
			else
			{
				if(nextIsValue)
				{
					playerValues.Add(message[(uint)i]);//Guarda los valores
				}
				else
				{
					// Any non-string value outside a value run throws an InvalidCastException.
					playerKeys.Add((string)message[(uint)i]); //Guarda los nombres de los campos
				}
			}
		}

		//Guarda los datos recibidos en cada uno de los niveles del arreglo general
		
		for(int i = 0; i < playersData.Length;i++)
		{

			// Single-level callbacks fire only for levels that appear in the reply, and once.
			if(levels.Contains(i) && playersData[i] != null && m_onGetPlayersDataAction[i] != null)
			{
				m_onGetPlayersDataAction[i](playersData[i]);
				m_onGetPlayersDataAction[i] = null;
			}

		}

		// The all-levels callback fires once, so not on replies to later single-level requests.
		if(m_onGetAllPlayersDataAction != null)
		{
			//Llama las notificaciones de los datos recibidos
			m_onGetAllPlayersDataAction(playersData);
			m_onGetAllPlayersDataAction = null;
		}
	}
	
	private bool shouldOverride(PlayerIOClient.DatabaseObject oldData, DataItem actualData, int level)
	{
		if(oldData != null)
		{
			DatabaseObject levelsData = (DatabaseObject)oldData[SERVER_LEVELS_KEY];
			if(levelsData != null && levelsData[level.ToString()] != null)
			{
				Dictionary<string,object> oldLevelData = new Dictionary<string, object>();
				
				foreach(KeyValuePair<string,object> data in (DatabaseObject)levelsData[level.ToString()])
				{
					oldLevelData.Add(data.Key,data.Value);
				}
				
				// A result is saved only when it compares strictly greater than the stored one; an
				// equal result is not saved. With no record for the level, the result is always
				// saved.
				return actualData.compareTo(new DataItem(oldLevelData))>0;
			}
			else
			{
				return true;
			}
		}
		else
		{
			return true;
		}
	}

	private bool containsRegisterEndPoint(NotificationEndpoint[] list, string endPointId)
	{
		bool contains =false;
		
		if(list != null && list.Length > 0)
		{
			int i =0;
			while(i < list.Length && !contains)
			{
				// The check stops at the first endpoint whose identifier matches the device id.
				if(list[i].Identifier.Equals(endPointId))
				{
					contains = true;
				}
				else
				{
					i++;
				}
			}
		}
		return contains;
	}
}

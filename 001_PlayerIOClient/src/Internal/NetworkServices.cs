/*
 * Provides the client's remote call layer and every request, reply and error message it exchanges.
 * A subclass implements the two Call forms, which send a message under a numeric method id; the
 * API helpers fill a request message from their parameters and use the callback form. Replies are
 * decoded into the matching result class, and failures into an exception by GetError<E>. Each
 * message class follows the same three-part pattern. Serialize writes only non-default fields
 * under fixed field numbers. Deserialize loops over field headers, skipping unknown ones and
 * throwing on a wrong wire type. CalculateSize memoizes its byte count per sizeCacheId token, and
 * the same token is handed down to nested messages.
 */
using System.Collections.Generic;
using System;

namespace PlayerIOClient.Internal
{
	internal abstract partial class NetworkServices
	{
		/// <summary>
		/// Blocking form of a remote call: send args under methodId and return the decoded reply.
		/// A, O and E fix the request, reply and error types for that method, and the new()
		/// constraints let a subclass create empty messages to deserialize into.
		/// UnityNetworkServices never returns from this form; it always throws.
		/// </summary>
		public abstract O Call<A, O, E>(int methodId, A args)
			where A : Message, new()
			where O : Message, new()
			where E : Exception;
		/// <summary>
		/// Non-blocking form of a remote call. success receives the decoded O and error receives an
		/// E. Either may be null: in UnityNetworkServices a null success just drops the reply,
		/// while a null error drops a decoded error body and logs only transport failures.
		/// </summary>
		public abstract void Call<A, O, E>(int methodId, A args, Callback<O> success, Callback<E> error)
			where A : Message, new()
			where O : Message, new()
			where E : Exception;
		/// <summary>
		/// Write-only. Besides callers setting it, UnityNetworkServices assigns it itself when a
		/// reply header carries a token, so every later request sends the new value.
		/// </summary>
		public abstract string PlayerToken { set; }

		#region API

		/// <summary>
		/// Sends a CreateJoinRoomArgs built from the parameters as method 27 through the callback
		/// form of Call. Under UnityNetworkServices this becomes a POST to endpointUrl + "/27". On
		/// success the caller gets a CreateJoinRoomInfo holding the room id, join key and endpoint
		/// list.
		/// </summary>
		public void CreateJoinRoom(string roomId, string roomType, bool visible, Dictionary<string, string> roomData, Dictionary<string, string> joinData, bool isDevRoom, Callback<CreateJoinRoomInfo> onSuccess, Callback<PlayerIOError> onError)
		{
			CreateJoinRoomArgs c = new CreateJoinRoomArgs();
			c.RoomId = roomId;
			c.RoomType = roomType;
			c.Visible = visible;
			// Converter.Convert turns each dictionary into the List<KeyValuePairArgs> the message
			// carries. Serialize later writes every non-null pair as its own field-4 (room data)
			// or field-5 (join data) entry.
			c.RoomData = Converter.Convert(roomData);
			c.JoinData = Converter.Convert(joinData);
			// A false IsDevRoom, like a false Visible, is left out of the serialized request
			// entirely, so the receiver sees an absent field.
			c.IsDevRoom = isDevRoom;

			// A null onSuccess is passed on as null rather than wrapped, so Call never gets a
			// wrapper around a null delegate. onError is handed through unchanged because its type
			// already matches Callback<PlayerIOError>.
			Call<CreateJoinRoomArgs, CreateJoinRoomInfo, PlayerIOError>(27, c, onSuccess == null ? null : new Callback<CreateJoinRoomInfo>((returnValue) => onSuccess(returnValue)), onError);
		}
		/// <summary>
		/// Reports an error as method 50 through the callback form, as the Unity transport
		/// allows no blocking call; the empty result is discarded and a failure is only logged.
		/// </summary>
		public void WriteError(string source, string error, string details, string stacktrace, Dictionary<string, string> extraData)
		{
			// Every field of WriteErrorRequest is optional on the wire. Null strings are omitted,
			// and a null or empty converted extraData list writes no field-5 entries.
			WriteErrorRequest c = new WriteErrorRequest();
			c.Source = source;
			c.Error = error;
			c.Details = details;
			c.Stacktrace = stacktrace;
			c.ExtraData = Converter.Convert(extraData);

			Call<WriteErrorRequest, WriteErrorResult, PlayerIOError>(50, c, null, null);
		}
		/// <summary>
		/// Sends lastVersion as method 213. The reply is a NotificationsRefreshResult with a
		/// version string and a list of NotificationsEndpointArgs. A null lastVersion produces a
		/// request with no fields.
		/// </summary>
		public void NotificationsRefresh(string lastVersion, Callback<NotificationsRefreshResult> onSuccess, Callback<PlayerIOError> onError)
		{
			NotificationsRefreshArgs c = new NotificationsRefreshArgs();
			c.LastVersion = lastVersion;

			// The lambda forwards the decoded result unchanged; it exists so that a null onSuccess
			// can stay null, as in CreateJoinRoom.
			Call<NotificationsRefreshArgs, NotificationsRefreshResult, PlayerIOError>(213, c, onSuccess == null ? null : new Callback<NotificationsRefreshResult>((returnValue) => onSuccess(returnValue)), onError);
		}
		/// <summary>
		/// Sends method 216. The reply type has the same two fields as the refresh reply: a version
		/// and an endpoint list.
		/// </summary>
		public void NotificationsRegisterEndpoints(string lastVersion, List<NotificationsEndpointArgs> endpoints, Callback<NotificationsRegisterEndpointsResult> onSuccess, Callback<PlayerIOError> onError)
		{
			NotificationsRegisterEndpointsArgs c = new NotificationsRegisterEndpointsArgs();
			c.LastVersion = lastVersion;
			// The caller's list object is stored in the request by reference, not copied. Each
			// non-null element later goes out as a separate field-2 entry, and null elements are
			// skipped.
			c.Endpoints = endpoints;

			Call<NotificationsRegisterEndpointsArgs, NotificationsRegisterEndpointsResult, PlayerIOError>(216, c, onSuccess == null ? null : new Callback<NotificationsRegisterEndpointsResult>((returnValue) => onSuccess(returnValue)), onError);
		}
		/// <summary>
		/// Sends method 219. The caller's onSuccess takes no arguments, so the wrapper discards the
		/// NotificationsSendResult, which has no fields anyway.
		/// </summary>
		public void NotificationsSend(List<NotificationArgs> notifications, Callback onSuccess, Callback<PlayerIOError> onError)
		{
			SendNotificationsArgs c = new SendNotificationsArgs();
			// The list is assigned by reference; an empty or null list produces a request with no
			// fields at all.
			c.Notifications = notifications;

			Call<SendNotificationsArgs, NotificationsSendResult, PlayerIOError>(219, c, onSuccess == null ? null : new Callback<NotificationsSendResult>((returnValue) => onSuccess()), onError);
		}
		/// <summary>
		/// Sends method 418 with a game id, an access token and client details, and hands the
		/// decoded FacebookOAuthConnectResult to onSuccess. That result carries a token string, a
		/// user id and a nested PlayerInsightStateArgs.
		/// </summary>
		public void FacebookOAuthConnect(string gameId, string accessToken, string partnerId, List<string> playerInsightSegments, string clientAPI, Dictionary<string, string> clientInfo, Callback<FacebookOAuthConnectResult> onSuccess, Callback<PlayerIOError> onError)
		{
			FacebookOAuthConnectArgs c = new FacebookOAuthConnectArgs();
			c.GameId = gameId;
			c.AccessToken = accessToken;
			c.PartnerId = partnerId;
			// Stored by reference. Each non-null string becomes its own field-4 entry, encoded as
			// a plain string rather than a nested message.
			c.PlayerInsightSegments = playerInsightSegments;
			c.ClientAPI = clientAPI;
			// clientInfo is converted like the room dictionaries in CreateJoinRoom, and ends up as
			// repeated field 6 of KeyValuePairArgs.
			c.ClientInfo = Converter.Convert(clientInfo);
			Call<FacebookOAuthConnectArgs, FacebookOAuthConnectResult, PlayerIOError>(418, c, onSuccess == null ? null : new Callback<FacebookOAuthConnectResult>((returnValue) => onSuccess(returnValue)), onError);
		}
		#endregion

		#region HELPER METHODS
		/// <summary>
		/// Decodes an error reply body into the exception type the caller expects. E is matched
		/// exactly, not by inheritance, so a PlayerIOError request reads the two-field
		/// PlayerIOErrorArgs layout and a PlayerIORegistrationError request reads the six-field
		/// registration layout. The stream must already be positioned at the error body;
		/// UnityNetworkServices.readHeader leaves it there after consuming the status bytes.
		/// </summary>
		public static E GetError<E>(System.IO.Stream errorStream) where E : System.Exception
		{
			if (typeof(E) == typeof(PlayerIOError))
			{
				PlayerIOErrorArgs error = Serializer.Deserialize<PlayerIOErrorArgs>(errorStream);
				// The raw int is cast to ErrorCode without a range check. A code the enum does not
				// name therefore becomes an unnamed ErrorCode value rather than an exception, and
				// an absent field 1 gives code 0.
				return new PlayerIOError((ErrorCode)error.Code, error.ErrorMessage) as E;
			}
			else if (typeof(E) == typeof(PlayerIORegistrationError))
			{
				PlayerIORegistrationErrorArgs error = Serializer.Deserialize<PlayerIORegistrationErrorArgs>(errorStream);
				// The four per-field messages are passed positionally in the order username,
				// password, email, captcha; any of them is null when the server left its field
				// out.
				return new PlayerIORegistrationError((ErrorCode)error.Code, error.ErrorMessage, error.UsernameError, error.PasswordError, error.EmailError, error.CaptchaError) as E;
			}
			else
			{
				return new Exception("Unexpected error type: " + typeof(E)) as E;
			}
		}
		#endregion

		#region HELPER CLASSES
		/// <summary>
		/// One string pair, with Key in field 1 and Value in field 2. It is the element type of the
		/// dictionary-like lists here: RoomData, JoinData, ExtraData, Configuration, Data,
		/// ClientInfo and PlayerInsightStateArgs.Segments.
		/// </summary>
		public class KeyValuePairArgs : Message
		{
			/// <summary>
			/// Token of the last CalculateSize call, compared by reference. When the same object is
			/// passed again, cachedSize is returned without recounting.
			/// </summary>
			private object cachedSizeId;
			/// <summary>
			/// Byte count computed for cachedSizeId. It is stale if Key or Value change while the
			/// same token is still in use.
			/// </summary>
			private int cachedSize;
			private string key;
			private string entryValue;
			public string Key
			{
				get
				{
					return key;
				}
				set
				{
					key = value;
				}
			}
			public string Value
			{
				get
				{
					return entryValue;
				}
				set
				{
					entryValue = value;
				}
			}
			/// <summary>
			/// Fields are written in field-number order. A null string is omitted, but an empty
			/// string is still written as a zero-length field, so null and "" remain different
			/// after a round trip.
			/// </summary>
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				if (this.Key != null)
				{
					writer.WriteTag(1, WireType.LengthDelimited);
					writer.WriteString(this.Key);
				}
				if (this.Value != null)
				{
					writer.WriteTag(2, WireType.LengthDelimited);
					writer.WriteString(this.Value);
				}
			}
			/// <summary>
			/// Reads until ReadHeader reports no more fields. A field that appears twice simply
			/// overwrites the earlier value, so the last occurrence wins, and unknown field numbers
			/// are skipped rather than rejected.
			/// </summary>
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								// Both fields must arrive length-delimited. Any other wire type
								// throws InvalidProtocolBufferException naming the field number
								// and a label.
								if (wt == WireType.LengthDelimited)
								{
									this.Key = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "Key");
								}
								break;
							}
						case 2:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.Value = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(2, "Value");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			/// <summary>
			/// Sums tag size plus length-prefixed string size for each non-null field. Under
			/// protobuf encoding, Key "id" with Value null costs 1 tag byte + 1 length byte + 2
			/// bytes = 4 bytes.
			/// </summary>
			public int CalculateSize(object sizeCacheId)
			{
				// Reference comparison of tokens. A sizing pass and the following write pass that
				// share one token count this pair once; a fresh token forces a recount.
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.Key != null)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetStringSize(this.Key);
				}
				if (this.Value != null)
				{
					num += MessageSize.GetTagSize(2) + MessageSize.GetStringSize(this.Value);
				}
				// Recorded only after a full count, so the cache never holds a partial sum.
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// Player count plus key/value segment list. It arrives nested as field 7 of
		/// FacebookOAuthConnectResult.
		/// </summary>
		public class PlayerInsightStateArgs : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			private int playersOnline;
			private List<KeyValuePairArgs> segments;
			public int PlayersOnline
			{
				get
				{
					return playersOnline;
				}
				set
				{
					playersOnline = value;
				}
			}
			public List<KeyValuePairArgs> Segments
			{
				get
				{
					return segments;
				}
				set
				{
					segments = value;
				}
			}
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				// A count of 0 is not written. Because an absent field leaves the default 0, zero
				// still reads back as zero.
				if (this.PlayersOnline != 0)
				{
					writer.WriteTag(1, WireType.Varint);
					writer.WriteInt32(this.PlayersOnline);
				}
				// Each non-null segment gets its own field-2 entry. A list [a, null, b] is sent as
				// two entries and reads back as [a, b].
				if (this.Segments != null && this.Segments.Count > 0)
				{
					foreach (var messageOn2 in this.Segments)
					{
						if (messageOn2 != null)
						{
							writer.WriteTag(2, WireType.LengthDelimited);
							writer.WriteMessage(messageOn2, sizeCacheId);
						}
					}
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								// PlayersOnline must arrive as a varint; a length-delimited or
								// fixed-width field 1 throws.
								if (wt == WireType.Varint)
								{
									this.PlayersOnline = reader.ReadInt32();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "PlayersOnline");
								}
								break;
							}
						case 2:
							{
								if (wt == WireType.LengthDelimited)
								{
									// The list is created only when the first field-2 entry
									// arrives. A message with no segments therefore leaves
									// Segments null rather than empty, and readers must check for
									// null.
									if (this.Segments == null)
									{
										this.Segments = new List<KeyValuePairArgs>();
									}
									// A fresh KeyValuePairArgs is filled from the nested bytes and
									// appended, so segments keep their arrival order.
									this.Segments.Add(reader.ReadMessage<KeyValuePairArgs>(new KeyValuePairArgs()));
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(2, "Segments");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			/// <summary>
			/// Adds a tag and nested message size for each non-null segment, passing the same token
			/// down. A nested pair already sized under this token is reused rather than recounted.
			/// </summary>
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.PlayersOnline != 0)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetInt32Size(this.PlayersOnline);
				}
				if (this.Segments != null && this.Segments.Count > 0)
				{
					foreach (var messageOn2 in this.Segments)
					{
						if (messageOn2 != null)
						{
							num += MessageSize.GetTagSize(2) + MessageSize.GetMessageSize(messageOn2, sizeCacheId);
						}
					}
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// Error body decoded by GetError when E is PlayerIOError: a numeric code in field 1 and
		/// message text in field 2.
		/// </summary>
		public class PlayerIOErrorArgs : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			private int code;
			private string errorMessage;
			public int Code
			{
				get
				{
					return code;
				}
				set
				{
					code = value;
				}
			}
			public string ErrorMessage
			{
				get
				{
					return errorMessage;
				}
				set
				{
					errorMessage = value;
				}
			}
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				// Code 0 is not written; an absent field reads back as 0, which GetError then
				// casts to ErrorCode.
				if (this.Code != 0)
				{
					writer.WriteTag(1, WireType.Varint);
					writer.WriteInt32(this.Code);
				}
				if (this.ErrorMessage != null)
				{
					writer.WriteTag(2, WireType.LengthDelimited);
					writer.WriteString(this.ErrorMessage);
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								if (wt == WireType.Varint)
								{
									this.Code = reader.ReadInt32();
								}
								else
								{
									// The exception labels used here are "ErrorCode" and
									// "Message", not the property names. Search for those labels
									// when tracing a decode failure.
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "ErrorCode");
								}
								break;
							}
						case 2:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.ErrorMessage = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(2, "Message");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			/// <summary>
			/// Example under protobuf encoding: Code 5 with ErrorMessage "bad" gives (1 + 1) + (1 +
			/// 1 + 3) = 7 bytes.
			/// </summary>
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.Code != 0)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetInt32Size(this.Code);
				}
				if (this.ErrorMessage != null)
				{
					num += MessageSize.GetTagSize(2) + MessageSize.GetStringSize(this.ErrorMessage);
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// Network address and port pair. CreateJoinRoomInfo carries a list of these as field 3.
		/// </summary>
		public class EndpointArgs : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			private string address;
			private int port;
			public string Address
			{
				get
				{
					return address;
				}
				set
				{
					address = value;
				}
			}
			public int Port
			{
				get
				{
					return port;
				}
				set
				{
					port = value;
				}
			}
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				// A null Address is omitted and a port of 0 is omitted. A message with neither set
				// serializes to zero bytes.
				if (this.Address != null)
				{
					writer.WriteTag(1, WireType.LengthDelimited);
					writer.WriteString(this.Address);
				}
				if (this.Port != 0)
				{
					writer.WriteTag(2, WireType.Varint);
					writer.WriteInt32(this.Port);
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.Address = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "Address");
								}
								break;
							}
						case 2:
							{
								// Port must be a varint; the value is taken as a signed int32,
								// with no range check against valid port numbers.
								if (wt == WireType.Varint)
								{
									this.Port = reader.ReadInt32();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(2, "Port");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			/// <summary>
			/// Example under protobuf encoding: Address "h" and Port 8 give (1 + 1 + 1) + (1 + 1) =
			/// 5 bytes.
			/// </summary>
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.Address != null)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetStringSize(this.Address);
				}
				if (this.Port != 0)
				{
					num += MessageSize.GetTagSize(2) + MessageSize.GetInt32Size(this.Port);
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// Request for method 27, filled by CreateJoinRoom. It uses six fields: two strings, two
		/// flags and two key/value lists.
		/// </summary>
		public class CreateJoinRoomArgs : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			private string roomId;
			private string roomType;
			private bool visible;
			private List<KeyValuePairArgs> roomData;
			private List<KeyValuePairArgs> joinData;
			private bool isDevRoom;
			public string RoomId
			{
				get
				{
					return roomId;
				}
				set
				{
					roomId = value;
				}
			}
			public string RoomType
			{
				get
				{
					return roomType;
				}
				set
				{
					roomType = value;
				}
			}
			public bool Visible
			{
				get
				{
					return visible;
				}
				set
				{
					visible = value;
				}
			}
			public List<KeyValuePairArgs> RoomData
			{
				get
				{
					return roomData;
				}
				set
				{
					roomData = value;
				}
			}
			public List<KeyValuePairArgs> JoinData
			{
				get
				{
					return joinData;
				}
				set
				{
					joinData = value;
				}
			}
			public bool IsDevRoom
			{
				get
				{
					return isDevRoom;
				}
				set
				{
					isDevRoom = value;
				}
			}
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				// Written strictly in field-number order 1 to 6. The reader does not depend on
				// that order, but CalculateSize must cover the same fields as this method.
				if (this.RoomId != null)
				{
					writer.WriteTag(1, WireType.LengthDelimited);
					writer.WriteString(this.RoomId);
				}
				if (this.RoomType != null)
				{
					writer.WriteTag(2, WireType.LengthDelimited);
					writer.WriteString(this.RoomType);
				}
				// False flags are omitted, so only a true Visible produces field 3; the same rule
				// applies to IsDevRoom and field 6.
				if (this.Visible)
				{
					writer.WriteTag(3, WireType.Varint);
					writer.WriteBool(this.Visible);
				}
				// Room data and join data share the element type but use separate field numbers 4
				// and 5. That is the only thing keeping the two lists apart in one stream.
				if (this.RoomData != null && this.RoomData.Count > 0)
				{
					foreach (var messageOn4 in this.RoomData)
					{
						if (messageOn4 != null)
						{
							writer.WriteTag(4, WireType.LengthDelimited);
							writer.WriteMessage(messageOn4, sizeCacheId);
						}
					}
				}
				if (this.JoinData != null && this.JoinData.Count > 0)
				{
					foreach (var messageOn5 in this.JoinData)
					{
						if (messageOn5 != null)
						{
							writer.WriteTag(5, WireType.LengthDelimited);
							writer.WriteMessage(messageOn5, sizeCacheId);
						}
					}
				}
				if (this.IsDevRoom)
				{
					writer.WriteTag(6, WireType.Varint);
					writer.WriteBool(this.IsDevRoom);
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				// Fields may arrive in any order, including interleaved list entries. Each entry
				// is appended to its own list in arrival order.
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.RoomId = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "RoomId");
								}
								break;
							}
						case 2:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.RoomType = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(2, "RoomType");
								}
								break;
							}
						case 3:
							{
								if (wt == WireType.Varint)
								{
									this.Visible = reader.ReadBool();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(3, "Visible");
								}
								break;
							}
						case 4:
							{
								if (wt == WireType.LengthDelimited)
								{
									// Created lazily, as with the other repeated fields, so no
									// room-data entries means RoomData stays null.
									if (this.RoomData == null)
									{
										this.RoomData = new List<KeyValuePairArgs>();
									}
									this.RoomData.Add(reader.ReadMessage<KeyValuePairArgs>(new KeyValuePairArgs()));
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(4, "RoomData");
								}
								break;
							}
						case 5:
							{
								if (wt == WireType.LengthDelimited)
								{
									if (this.JoinData == null)
									{
										this.JoinData = new List<KeyValuePairArgs>();
									}
									this.JoinData.Add(reader.ReadMessage<KeyValuePairArgs>(new KeyValuePairArgs()));
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(5, "JoinData");
								}
								break;
							}
						case 6:
							{
								if (wt == WireType.Varint)
								{
									this.IsDevRoom = reader.ReadBool();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(6, "IsDevRoom");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			/// <summary>
			/// Example under protobuf encoding: RoomId "r1", RoomType null, Visible true and no
			/// lists give (1 + 1 + 2) + (1 + 1) = 6 bytes. The nested lists add the tag plus each
			/// pair's own size.
			/// </summary>
			public int CalculateSize(object sizeCacheId)
			{
				// A cached size from an earlier token is reused only for that same token object.
				// Changing a field after sizing needs a new token before the next write.
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.RoomId != null)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetStringSize(this.RoomId);
				}
				if (this.RoomType != null)
				{
					num += MessageSize.GetTagSize(2) + MessageSize.GetStringSize(this.RoomType);
				}
				if (this.Visible)
				{
					num += MessageSize.GetTagSize(3) + MessageSize.GetBoolSize(this.Visible);
				}
				if (this.RoomData != null && this.RoomData.Count > 0)
				{
					foreach (var messageOn4 in this.RoomData)
					{
						if (messageOn4 != null)
						{
							num += MessageSize.GetTagSize(4) + MessageSize.GetMessageSize(messageOn4, sizeCacheId);
						}
					}
				}
				if (this.JoinData != null && this.JoinData.Count > 0)
				{
					foreach (var messageOn5 in this.JoinData)
					{
						if (messageOn5 != null)
						{
							num += MessageSize.GetTagSize(5) + MessageSize.GetMessageSize(messageOn5, sizeCacheId);
						}
					}
				}
				if (this.IsDevRoom)
				{
					num += MessageSize.GetTagSize(6) + MessageSize.GetBoolSize(this.IsDevRoom);
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// Reply to method 27, handed to CreateJoinRoom's onSuccess. It holds the room id, a join
		/// key string and any number of endpoints.
		/// </summary>
		public class CreateJoinRoomInfo : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			private string roomId;
			private string joinKey;
			private List<EndpointArgs> endpoints;
			public string RoomId
			{
				get
				{
					return roomId;
				}
				set
				{
					roomId = value;
				}
			}
			public string JoinKey
			{
				get
				{
					return joinKey;
				}
				set
				{
					joinKey = value;
				}
			}
			public List<EndpointArgs> Endpoints
			{
				get
				{
					return endpoints;
				}
				set
				{
					endpoints = value;
				}
			}
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				if (this.RoomId != null)
				{
					writer.WriteTag(1, WireType.LengthDelimited);
					writer.WriteString(this.RoomId);
				}
				if (this.JoinKey != null)
				{
					writer.WriteTag(2, WireType.LengthDelimited);
					writer.WriteString(this.JoinKey);
				}
				// Each non-null endpoint is written as a separate field-3 entry; null list
				// elements disappear.
				if (this.Endpoints != null && this.Endpoints.Count > 0)
				{
					foreach (var messageOn3 in this.Endpoints)
					{
						if (messageOn3 != null)
						{
							writer.WriteTag(3, WireType.LengthDelimited);
							writer.WriteMessage(messageOn3, sizeCacheId);
						}
					}
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.RoomId = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "RoomId");
								}
								break;
							}
						case 2:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.JoinKey = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(2, "JoinKey");
								}
								break;
							}
						case 3:
							{
								if (wt == WireType.LengthDelimited)
								{
									// When the reply has no field-3 entries, Endpoints stays null,
									// not an empty list.
									if (this.Endpoints == null)
									{
										this.Endpoints = new List<EndpointArgs>();
									}
									this.Endpoints.Add(reader.ReadMessage<EndpointArgs>(new EndpointArgs()));
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(3, "Endpoints");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			/// <summary>
			/// Counts the two strings plus a tag and nested size for each endpoint, reusing any
			/// EndpointArgs sizes cached under the same token.
			/// </summary>
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.RoomId != null)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetStringSize(this.RoomId);
				}
				if (this.JoinKey != null)
				{
					num += MessageSize.GetTagSize(2) + MessageSize.GetStringSize(this.JoinKey);
				}
				if (this.Endpoints != null && this.Endpoints.Count > 0)
				{
					foreach (var messageOn3 in this.Endpoints)
					{
						if (messageOn3 != null)
						{
							num += MessageSize.GetTagSize(3) + MessageSize.GetMessageSize(messageOn3, sizeCacheId);
						}
					}
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// Description of one room: id, type, user count and key/value room data. It follows the
		/// same omit-defaults rule as the rest.
		/// </summary>
		public class RoomInfoArgs : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			private string id;
			private string roomType;
			private int onlineUsers;
			private List<KeyValuePairArgs> roomData;
			public string Id
			{
				get
				{
					return id;
				}
				set
				{
					id = value;
				}
			}
			public string RoomType
			{
				get
				{
					return roomType;
				}
				set
				{
					roomType = value;
				}
			}
			public int OnlineUsers
			{
				get
				{
					return onlineUsers;
				}
				set
				{
					onlineUsers = value;
				}
			}
			public List<KeyValuePairArgs> RoomData
			{
				get
				{
					return roomData;
				}
				set
				{
					roomData = value;
				}
			}
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				if (this.Id != null)
				{
					writer.WriteTag(1, WireType.LengthDelimited);
					writer.WriteString(this.Id);
				}
				if (this.RoomType != null)
				{
					writer.WriteTag(2, WireType.LengthDelimited);
					writer.WriteString(this.RoomType);
				}
				// An OnlineUsers of 0 is not written and reads back as 0.
				if (this.OnlineUsers != 0)
				{
					writer.WriteTag(3, WireType.Varint);
					writer.WriteInt32(this.OnlineUsers);
				}
				if (this.RoomData != null && this.RoomData.Count > 0)
				{
					foreach (var messageOn4 in this.RoomData)
					{
						if (messageOn4 != null)
						{
							writer.WriteTag(4, WireType.LengthDelimited);
							writer.WriteMessage(messageOn4, sizeCacheId);
						}
					}
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.Id = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "Id");
								}
								break;
							}
						case 2:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.RoomType = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(2, "RoomType");
								}
								break;
							}
						case 3:
							{
								if (wt == WireType.Varint)
								{
									this.OnlineUsers = reader.ReadInt32();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(3, "OnlineUsers");
								}
								break;
							}
						case 4:
							{
								if (wt == WireType.LengthDelimited)
								{
									if (this.RoomData == null)
									{
										this.RoomData = new List<KeyValuePairArgs>();
									}
									// Each field-4 entry becomes one KeyValuePairArgs appended to
									// RoomData. Duplicate keys are kept as separate entries, since
									// nothing here merges them.
									this.RoomData.Add(reader.ReadMessage<KeyValuePairArgs>(new KeyValuePairArgs()));
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(4, "RoomData");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			/// <summary>
			/// Example under protobuf encoding: Id "a" and OnlineUsers 3, with all else default,
			/// give (1 + 1 + 1) + (1 + 1) = 5 bytes.
			/// </summary>
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.Id != null)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetStringSize(this.Id);
				}
				if (this.RoomType != null)
				{
					num += MessageSize.GetTagSize(2) + MessageSize.GetStringSize(this.RoomType);
				}
				if (this.OnlineUsers != 0)
				{
					num += MessageSize.GetTagSize(3) + MessageSize.GetInt32Size(this.OnlineUsers);
				}
				if (this.RoomData != null && this.RoomData.Count > 0)
				{
					foreach (var messageOn4 in this.RoomData)
					{
						if (messageOn4 != null)
						{
							num += MessageSize.GetTagSize(4) + MessageSize.GetMessageSize(messageOn4, sizeCacheId);
						}
					}
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// Request body for method 50, built by WriteError: four optional strings plus an ExtraData
		/// list.
		/// </summary>
		public class WriteErrorRequest : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			private string source;
			private string error;
			private string details;
			private string stacktrace;
			private List<KeyValuePairArgs> extraData;
			public string Source
			{
				get
				{
					return source;
				}
				set
				{
					source = value;
				}
			}
			public string Error
			{
				get
				{
					return error;
				}
				set
				{
					error = value;
				}
			}
			public string Details
			{
				get
				{
					return details;
				}
				set
				{
					details = value;
				}
			}
			public string Stacktrace
			{
				get
				{
					return stacktrace;
				}
				set
				{
					stacktrace = value;
				}
			}
			public List<KeyValuePairArgs> ExtraData
			{
				get
				{
					return extraData;
				}
				set
				{
					extraData = value;
				}
			}
			/// <summary>
			/// Each of the four strings is written only when non-null, and ExtraData entries follow
			/// as repeated field 5.
			/// </summary>
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				if (this.Source != null)
				{
					writer.WriteTag(1, WireType.LengthDelimited);
					writer.WriteString(this.Source);
				}
				if (this.Error != null)
				{
					writer.WriteTag(2, WireType.LengthDelimited);
					writer.WriteString(this.Error);
				}
				if (this.Details != null)
				{
					writer.WriteTag(3, WireType.LengthDelimited);
					writer.WriteString(this.Details);
				}
				if (this.Stacktrace != null)
				{
					writer.WriteTag(4, WireType.LengthDelimited);
					writer.WriteString(this.Stacktrace);
				}
				// Both a null list and an empty list produce no field-5 entries.
				if (this.ExtraData != null && this.ExtraData.Count > 0)
				{
					foreach (var messageOn5 in this.ExtraData)
					{
						if (messageOn5 != null)
						{
							writer.WriteTag(5, WireType.LengthDelimited);
							writer.WriteMessage(messageOn5, sizeCacheId);
						}
					}
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.Source = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "Source");
								}
								break;
							}
						case 2:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.Error = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(2, "Error");
								}
								break;
							}
						case 3:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.Details = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(3, "Details");
								}
								break;
							}
						case 4:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.Stacktrace = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(4, "Stacktrace");
								}
								break;
							}
						case 5:
							{
								if (wt == WireType.LengthDelimited)
								{
									if (this.ExtraData == null)
									{
										this.ExtraData = new List<KeyValuePairArgs>();
									}
									this.ExtraData.Add(reader.ReadMessage<KeyValuePairArgs>(new KeyValuePairArgs()));
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(5, "ExtraData");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			/// <summary>
			/// Mirrors Serialize field for field; a field added to one method has to be added to
			/// the other or the written length will not match.
			/// </summary>
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.Source != null)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetStringSize(this.Source);
				}
				if (this.Error != null)
				{
					num += MessageSize.GetTagSize(2) + MessageSize.GetStringSize(this.Error);
				}
				if (this.Details != null)
				{
					num += MessageSize.GetTagSize(3) + MessageSize.GetStringSize(this.Details);
				}
				if (this.Stacktrace != null)
				{
					num += MessageSize.GetTagSize(4) + MessageSize.GetStringSize(this.Stacktrace);
				}
				if (this.ExtraData != null && this.ExtraData.Count > 0)
				{
					foreach (var messageOn5 in this.ExtraData)
					{
						if (messageOn5 != null)
						{
							num += MessageSize.GetTagSize(5) + MessageSize.GetMessageSize(messageOn5, sizeCacheId);
						}
					}
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// Reply type for method 50. It has no fields: Serialize writes nothing and CalculateSize
		/// always gives 0.
		/// </summary>
		public class WriteErrorResult : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				// Every header is skipped rather than rejected, so a reply that does carry fields
				// still decodes without error.
				while (reader.ReadHeader(out tag, out wt))
				{
					reader.Skip(tag, wt);
				}
			}
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// Named value: a Name string and a nested ValueObjectArgs. It appears in
		/// ValueObjectArgs.ObjectProperties, DatabaseObjectArgs.Properties and
		/// DatabaseChangesetArgs.Changes. Together with ValueObjectArgs it forms a recursive tree
		/// of values.
		/// </summary>
		public class ObjectPropertyArgs : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			private string name;
			private ValueObjectArgs propertyValue;
			public string Name
			{
				get
				{
					return name;
				}
				set
				{
					name = value;
				}
			}
			public ValueObjectArgs Value
			{
				get
				{
					return propertyValue;
				}
				set
				{
					propertyValue = value;
				}
			}
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				if (this.Name != null)
				{
					writer.WriteTag(1, WireType.LengthDelimited);
					writer.WriteString(this.Name);
				}
				// Value is written as a nested message, with the token handed down so its size is
				// not recounted.
				if (this.Value != null)
				{
					writer.WriteTag(2, WireType.LengthDelimited);
					writer.WriteMessage(this.Value, sizeCacheId);
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.Name = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "Name");
								}
								break;
							}
						case 2:
							{
								if (wt == WireType.LengthDelimited)
								{
									// A second field-2 entry replaces Value entirely instead of
									// merging into it, so only the last nested value survives.
									this.Value = reader.ReadMessage<ValueObjectArgs>(new ValueObjectArgs());
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(2, "Value");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			/// <summary>
			/// Recursion depth follows the depth of the value tree: each nested ObjectPropertyArgs
			/// or ArrayPropertyArgs adds one level through ValueObjectArgs.
			/// </summary>
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.Name != null)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetStringSize(this.Name);
				}
				if (this.Value != null)
				{
					num += MessageSize.GetTagSize(2) + MessageSize.GetMessageSize(this.Value, sizeCacheId);
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// Holds one value of any supported kind. ValueType says which typed field matters. All
		/// typed fields exist on every instance, and each is written whenever it is non-default,
		/// regardless of ValueType. ArrayProperties and ObjectProperties nest further
		/// ValueObjectArgs through ArrayPropertyArgs and ObjectPropertyArgs.
		/// </summary>
		public class ValueObjectArgs : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			/// <summary>
			/// Defaults to ObjectValueType.String, the enum member numbered 0.
			/// </summary>
			private ObjectValueType valueType;
			private string stringValue;
			private int intValue;
			private uint uintValue;
			private long longValue;
			private bool boolValue;
			private float floatValue;
			private double doubleValue;
			private byte[] byteArrayValue;
			private long dateTimeValue;
			private List<ArrayPropertyArgs> arrayProperties;
			private List<ObjectPropertyArgs> objectProperties;
			public ObjectValueType ValueType
			{
				get
				{
					return valueType;
				}
				set
				{
					valueType = value;
				}
			}
			public string StringValue
			{
				get
				{
					return stringValue;
				}
				set
				{
					stringValue = value;
				}
			}
			public int IntValue
			{
				get
				{
					return intValue;
				}
				set
				{
					intValue = value;
				}
			}
			public uint UIntValue
			{
				get
				{
					return uintValue;
				}
				set
				{
					uintValue = value;
				}
			}
			public long LongValue
			{
				get
				{
					return longValue;
				}
				set
				{
					longValue = value;
				}
			}
			public bool BoolValue
			{
				get
				{
					return boolValue;
				}
				set
				{
					boolValue = value;
				}
			}
			public float FloatValue
			{
				get
				{
					return floatValue;
				}
				set
				{
					floatValue = value;
				}
			}
			public double DoubleValue
			{
				get
				{
					return doubleValue;
				}
				set
				{
					doubleValue = value;
				}
			}
			public byte[] ByteArrayValue
			{
				get
				{
					return byteArrayValue;
				}
				set
				{
					byteArrayValue = value;
				}
			}
			public long DateTimeValue
			{
				get
				{
					return dateTimeValue;
				}
				set
				{
					dateTimeValue = value;
				}
			}
			public List<ArrayPropertyArgs> ArrayProperties
			{
				get
				{
					return arrayProperties;
				}
				set
				{
					arrayProperties = value;
				}
			}
			public List<ObjectPropertyArgs> ObjectProperties
			{
				get
				{
					return objectProperties;
				}
				set
				{
					objectProperties = value;
				}
			}
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				// String is 0, so it is the one type not written. An absent field 1 reads back as
				// String, which keeps the round trip exact. Example: StringValue "x" of type
				// String emits only field 2.
				if (this.ValueType != ObjectValueType.String)
				{
					writer.WriteTag(1, WireType.Varint);
					// The enum is sent as its int value; for example ObjectValueType.DateTime goes
					// out as varint 8.
					writer.WriteInt32((int)this.ValueType);
				}
				if (this.StringValue != null)
				{
					writer.WriteTag(2, WireType.LengthDelimited);
					writer.WriteString(this.StringValue);
				}
				// An Int of value 0 is not written, so a zero Int sends only field 1 (ValueType
				// 1). The reader then sees IntValue at its default 0.
				if (this.IntValue != 0)
				{
					writer.WriteTag(3, WireType.Varint);
					writer.WriteInt32(this.IntValue);
				}
				// The unsigned field uses WriteUInt32 rather than the signed writer, matching
				// ReadUInt32 on the way in.
				if (this.UIntValue != 0)
				{
					writer.WriteTag(4, WireType.Varint);
					writer.WriteUInt32(this.UIntValue);
				}
				if (this.LongValue != 0)
				{
					writer.WriteTag(5, WireType.Varint);
					writer.WriteInt64(this.LongValue);
				}
				if (this.BoolValue)
				{
					writer.WriteTag(6, WireType.Varint);
					writer.WriteBool(this.BoolValue);
				}
				// The comparison treats -0f as equal to 0f, so negative zero is not written and
				// reads back as +0. NaN compares unequal to 0 and is written.
				if (this.FloatValue != 0f)
				{
					writer.WriteTag(7, WireType.Fixed32);
					writer.WriteFloat(this.FloatValue);
				}
				// The double uses Fixed64 and the float Fixed32. Their readers check for those
				// same wire types.
				if (this.DoubleValue != 0d)
				{
					writer.WriteTag(8, WireType.Fixed64);
					writer.WriteDouble(this.DoubleValue);
				}
				// Only null is omitted. An empty array still produces a field-9 entry of length 0.
				if (this.ByteArrayValue != null)
				{
					writer.WriteTag(9, WireType.LengthDelimited);
					writer.WriteBytes(this.ByteArrayValue);
				}
				// Uses the same 64-bit varint encoding as LongValue. Only the field number, 10
				// instead of 5, distinguishes the two.
				if (this.DateTimeValue != 0)
				{
					writer.WriteTag(10, WireType.Varint);
					writer.WriteInt64(this.DateTimeValue);
				}
				// Array slots go out as repeated field 11 and named properties as repeated field
				// 12. Null elements in either list are skipped.
				if (this.ArrayProperties != null && this.ArrayProperties.Count > 0)
				{
					foreach (var messageOn11 in this.ArrayProperties)
					{
						if (messageOn11 != null)
						{
							writer.WriteTag(11, WireType.LengthDelimited);
							writer.WriteMessage(messageOn11, sizeCacheId);
						}
					}
				}
				if (this.ObjectProperties != null && this.ObjectProperties.Count > 0)
				{
					foreach (var messageOn12 in this.ObjectProperties)
					{
						if (messageOn12 != null)
						{
							writer.WriteTag(12, WireType.LengthDelimited);
							writer.WriteMessage(messageOn12, sizeCacheId);
						}
					}
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								if (wt == WireType.Varint)
								{
									// Any int is accepted and cast, so a number outside 0 to 10
									// becomes an ObjectValueType with no named member rather than
									// an error.
									this.ValueType = (ObjectValueType)reader.ReadInt32();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "ValueType");
								}
								break;
							}
						case 2:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.StringValue = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(2, "String");
								}
								break;
							}
						case 3:
							{
								if (wt == WireType.Varint)
								{
									this.IntValue = reader.ReadInt32();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(3, "Int");
								}
								break;
							}
						case 4:
							{
								if (wt == WireType.Varint)
								{
									this.UIntValue = reader.ReadUInt32();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(4, "UInt");
								}
								break;
							}
						case 5:
							{
								if (wt == WireType.Varint)
								{
									this.LongValue = reader.ReadInt64();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(5, "Long");
								}
								break;
							}
						case 6:
							{
								if (wt == WireType.Varint)
								{
									this.BoolValue = reader.ReadBool();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(6, "Bool");
								}
								break;
							}
						case 7:
							{
								// The wire type must match exactly; for example, a float sent as a
								// varint throws on field 7 instead of being converted.
								if (wt == WireType.Fixed32)
								{
									this.FloatValue = reader.ReadFloat();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(7, "Float");
								}
								break;
							}
						case 8:
							{
								if (wt == WireType.Fixed64)
								{
									this.DoubleValue = reader.ReadDouble();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(8, "Double");
								}
								break;
							}
						case 9:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.ByteArrayValue = reader.ReadBytes();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(9, "ByteArray");
								}
								break;
							}
						case 10:
							{
								if (wt == WireType.Varint)
								{
									this.DateTimeValue = reader.ReadInt64();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(10, "DateTime");
								}
								break;
							}
						case 11:
							{
								if (wt == WireType.LengthDelimited)
								{
									// Lists are created lazily, so a value with no array slots or
									// object properties leaves both lists null.
									if (this.ArrayProperties == null)
									{
										this.ArrayProperties = new List<ArrayPropertyArgs>();
									}
									this.ArrayProperties.Add(reader.ReadMessage<ArrayPropertyArgs>(new ArrayPropertyArgs()));
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(11, "ArrayProperties");
								}
								break;
							}
						case 12:
							{
								if (wt == WireType.LengthDelimited)
								{
									if (this.ObjectProperties == null)
									{
										this.ObjectProperties = new List<ObjectPropertyArgs>();
									}
									this.ObjectProperties.Add(reader.ReadMessage<ObjectPropertyArgs>(new ObjectPropertyArgs()));
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(12, "ObjectProperties");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			/// <summary>
			/// Sums tag plus payload per present field, in the same order as Serialize. Under
			/// protobuf encoding a non-zero float costs tag + 4 bytes and a non-zero double tag +
			/// 8, whatever their magnitude.
			/// </summary>
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.ValueType != ObjectValueType.String)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetInt32Size((int)this.ValueType);
				}
				if (this.StringValue != null)
				{
					num += MessageSize.GetTagSize(2) + MessageSize.GetStringSize(this.StringValue);
				}
				if (this.IntValue != 0)
				{
					num += MessageSize.GetTagSize(3) + MessageSize.GetInt32Size(this.IntValue);
				}
				if (this.UIntValue != 0)
				{
					num += MessageSize.GetTagSize(4) + MessageSize.GetUInt32Size(this.UIntValue);
				}
				if (this.LongValue != 0)
				{
					num += MessageSize.GetTagSize(5) + MessageSize.GetInt64Size(this.LongValue);
				}
				if (this.BoolValue)
				{
					num += MessageSize.GetTagSize(6) + MessageSize.GetBoolSize(this.BoolValue);
				}
				if (this.FloatValue != 0f)
				{
					num += MessageSize.GetTagSize(7) + MessageSize.GetFloatSize(this.FloatValue);
				}
				if (this.DoubleValue != 0d)
				{
					num += MessageSize.GetTagSize(8) + MessageSize.GetDoubleSize(this.DoubleValue);
				}
				if (this.ByteArrayValue != null)
				{
					// An empty array still counts its tag and length prefix, matching the
					// zero-length entry Serialize writes.
					num += MessageSize.GetTagSize(9) + MessageSize.GetBytesSize(this.ByteArrayValue);
				}
				if (this.DateTimeValue != 0)
				{
					num += MessageSize.GetTagSize(10) + MessageSize.GetInt64Size(this.DateTimeValue);
				}
				if (this.ArrayProperties != null && this.ArrayProperties.Count > 0)
				{
					foreach (var messageOn11 in this.ArrayProperties)
					{
						if (messageOn11 != null)
						{
							num += MessageSize.GetTagSize(11) + MessageSize.GetMessageSize(messageOn11, sizeCacheId);
						}
					}
				}
				if (this.ObjectProperties != null && this.ObjectProperties.Count > 0)
				{
					foreach (var messageOn12 in this.ObjectProperties)
					{
						if (messageOn12 != null)
						{
							num += MessageSize.GetTagSize(12) + MessageSize.GetMessageSize(messageOn12, sizeCacheId);
						}
					}
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// One slot of an array value: an Index and a nested ValueObjectArgs. Slots are entries of
		/// ValueObjectArgs.ArrayProperties.
		/// </summary>
		public class ArrayPropertyArgs : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			private int index;
			private ValueObjectArgs propertyValue;
			public int Index
			{
				get
				{
					return index;
				}
				set
				{
					index = value;
				}
			}
			public ValueObjectArgs Value
			{
				get
				{
					return propertyValue;
				}
				set
				{
					propertyValue = value;
				}
			}
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				// Index 0 is not written, and an absent index reads back as 0. The first slot
				// therefore usually carries only field 2.
				if (this.Index != 0)
				{
					writer.WriteTag(1, WireType.Varint);
					writer.WriteInt32(this.Index);
				}
				if (this.Value != null)
				{
					writer.WriteTag(2, WireType.LengthDelimited);
					writer.WriteMessage(this.Value, sizeCacheId);
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								if (wt == WireType.Varint)
								{
									this.Index = reader.ReadInt32();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "Index");
								}
								break;
							}
						case 2:
							{
								if (wt == WireType.LengthDelimited)
								{
									// As in ObjectPropertyArgs, a repeated field 2 replaces the
									// earlier nested value.
									this.Value = reader.ReadMessage<ValueObjectArgs>(new ValueObjectArgs());
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(2, "Value");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			/// <summary>
			/// Slots are counted in list order. Nothing here sorts by Index or rejects duplicate
			/// indexes; they pass through as given.
			/// </summary>
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.Index != 0)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetInt32Size(this.Index);
				}
				if (this.Value != null)
				{
					num += MessageSize.GetTagSize(2) + MessageSize.GetMessageSize(this.Value, sizeCacheId);
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// A stored object: Key, Version, a property list and an unsigned Creator number.
		/// LoadMyPlayerObjectResult carries one as field 1.
		/// </summary>
		public class DatabaseObjectArgs : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			private string key;
			private string version;
			private List<ObjectPropertyArgs> properties;
			private uint creator;
			public string Key
			{
				get
				{
					return key;
				}
				set
				{
					key = value;
				}
			}
			public string Version
			{
				get
				{
					return version;
				}
				set
				{
					version = value;
				}
			}
			public List<ObjectPropertyArgs> Properties
			{
				get
				{
					return properties;
				}
				set
				{
					properties = value;
				}
			}
			public uint Creator
			{
				get
				{
					return creator;
				}
				set
				{
					creator = value;
				}
			}
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				if (this.Key != null)
				{
					writer.WriteTag(1, WireType.LengthDelimited);
					writer.WriteString(this.Key);
				}
				if (this.Version != null)
				{
					writer.WriteTag(2, WireType.LengthDelimited);
					writer.WriteString(this.Version);
				}
				// Each property is a nested ObjectPropertyArgs under field 3. Its ValueObjectArgs
				// subtree is written recursively through WriteMessage.
				if (this.Properties != null && this.Properties.Count > 0)
				{
					foreach (var messageOn3 in this.Properties)
					{
						if (messageOn3 != null)
						{
							writer.WriteTag(3, WireType.LengthDelimited);
							writer.WriteMessage(messageOn3, sizeCacheId);
						}
					}
				}
				// Creator is unsigned and omitted when 0; it is read back with ReadUInt32 to keep
				// the type.
				if (this.Creator != 0)
				{
					writer.WriteTag(4, WireType.Varint);
					writer.WriteUInt32(this.Creator);
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.Key = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "Key");
								}
								break;
							}
						case 2:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.Version = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(2, "Version");
								}
								break;
							}
						case 3:
							{
								if (wt == WireType.LengthDelimited)
								{
									if (this.Properties == null)
									{
										this.Properties = new List<ObjectPropertyArgs>();
									}
									this.Properties.Add(reader.ReadMessage<ObjectPropertyArgs>(new ObjectPropertyArgs()));
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(3, "Properties");
								}
								break;
							}
						case 4:
							{
								if (wt == WireType.Varint)
								{
									this.Creator = reader.ReadUInt32();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(4, "Creator");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			/// <summary>
			/// Example under protobuf encoding: Key "k", Version "1", no properties and Creator 7
			/// give (1 + 1 + 1) + (1 + 1 + 1) + (1 + 1) = 8 bytes.
			/// </summary>
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.Key != null)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetStringSize(this.Key);
				}
				if (this.Version != null)
				{
					num += MessageSize.GetTagSize(2) + MessageSize.GetStringSize(this.Version);
				}
				if (this.Properties != null && this.Properties.Count > 0)
				{
					foreach (var messageOn3 in this.Properties)
					{
						if (messageOn3 != null)
						{
							num += MessageSize.GetTagSize(3) + MessageSize.GetMessageSize(messageOn3, sizeCacheId);
						}
					}
				}
				if (this.Creator != 0)
				{
					num += MessageSize.GetTagSize(4) + MessageSize.GetUInt32Size(this.Creator);
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// Describes a change to one object, addressed by Table and Key: an optional OnlyIfVersion
		/// string, a list of changed properties and a FullOverwrite flag.
		/// </summary>
		public class DatabaseChangesetArgs : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			private string table;
			private string key;
			private string onlyIfVersion;
			private List<ObjectPropertyArgs> changes;
			private bool fullOverwrite;
			public string Table
			{
				get
				{
					return table;
				}
				set
				{
					table = value;
				}
			}
			public string Key
			{
				get
				{
					return key;
				}
				set
				{
					key = value;
				}
			}
			public string OnlyIfVersion
			{
				get
				{
					return onlyIfVersion;
				}
				set
				{
					onlyIfVersion = value;
				}
			}
			public List<ObjectPropertyArgs> Changes
			{
				get
				{
					return changes;
				}
				set
				{
					changes = value;
				}
			}
			public bool FullOverwrite
			{
				get
				{
					return fullOverwrite;
				}
				set
				{
					fullOverwrite = value;
				}
			}
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				if (this.Table != null)
				{
					writer.WriteTag(1, WireType.LengthDelimited);
					writer.WriteString(this.Table);
				}
				if (this.Key != null)
				{
					writer.WriteTag(2, WireType.LengthDelimited);
					writer.WriteString(this.Key);
				}
				// A null OnlyIfVersion is left out, so the message then carries no field 3 at all.
				if (this.OnlyIfVersion != null)
				{
					writer.WriteTag(3, WireType.LengthDelimited);
					writer.WriteString(this.OnlyIfVersion);
				}
				if (this.Changes != null && this.Changes.Count > 0)
				{
					foreach (var messageOn4 in this.Changes)
					{
						if (messageOn4 != null)
						{
							writer.WriteTag(4, WireType.LengthDelimited);
							writer.WriteMessage(messageOn4, sizeCacheId);
						}
					}
				}
				// FullOverwrite false is omitted, so the receiver sees an absent field 5 as false.
				if (this.FullOverwrite)
				{
					writer.WriteTag(5, WireType.Varint);
					writer.WriteBool(this.FullOverwrite);
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.Table = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "Table");
								}
								break;
							}
						case 2:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.Key = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(2, "Key");
								}
								break;
							}
						case 3:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.OnlyIfVersion = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(3, "OnlyIfVersion");
								}
								break;
							}
						case 4:
							{
								if (wt == WireType.LengthDelimited)
								{
									if (this.Changes == null)
									{
										this.Changes = new List<ObjectPropertyArgs>();
									}
									// Changes arrive as repeated field 4 and are appended in
									// arrival order. The list stays null if none arrive.
									this.Changes.Add(reader.ReadMessage<ObjectPropertyArgs>(new ObjectPropertyArgs()));
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(4, "Changes");
								}
								break;
							}
						case 5:
							{
								if (wt == WireType.Varint)
								{
									this.FullOverwrite = reader.ReadBool();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(5, "FullOverwrite");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			/// <summary>
			/// Mirrors Serialize: three optional strings, each change's nested size, and 2 bytes
			/// under protobuf encoding when FullOverwrite is true.
			/// </summary>
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.Table != null)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetStringSize(this.Table);
				}
				if (this.Key != null)
				{
					num += MessageSize.GetTagSize(2) + MessageSize.GetStringSize(this.Key);
				}
				if (this.OnlyIfVersion != null)
				{
					num += MessageSize.GetTagSize(3) + MessageSize.GetStringSize(this.OnlyIfVersion);
				}
				if (this.Changes != null && this.Changes.Count > 0)
				{
					foreach (var messageOn4 in this.Changes)
					{
						if (messageOn4 != null)
						{
							num += MessageSize.GetTagSize(4) + MessageSize.GetMessageSize(messageOn4, sizeCacheId);
						}
					}
				}
				if (this.FullOverwrite)
				{
					num += MessageSize.GetTagSize(5) + MessageSize.GetBoolSize(this.FullOverwrite);
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// Empty request body for method 103, sent by LoadMyPlayerObjectCall. All incoming fields
		/// are skipped and its size is always 0.
		/// </summary>
		public class LoadMyPlayerObjectArgs : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					reader.Skip(tag, wt);
				}
			}
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// Reply to method 103, holding at most one DatabaseObjectArgs. PlayerObject is null when
		/// the reply has no field 1.
		/// </summary>
		public class LoadMyPlayerObjectResult : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			private DatabaseObjectArgs playerObject;
			public DatabaseObjectArgs PlayerObject
			{
				get
				{
					return playerObject;
				}
				set
				{
					playerObject = value;
				}
			}
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				if (this.PlayerObject != null)
				{
					writer.WriteTag(1, WireType.LengthDelimited);
					writer.WriteMessage(this.PlayerObject, sizeCacheId);
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								if (wt == WireType.LengthDelimited)
								{
									// A second field-1 entry replaces the first object, so only
									// the last one is kept.
									this.PlayerObject = reader.ReadMessage<DatabaseObjectArgs>(new DatabaseObjectArgs());
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "PlayerObject");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.PlayerObject != null)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetMessageSize(this.PlayerObject, sizeCacheId);
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// One-shot caller for method 103. A subclass supplies Convert, which maps the raw reply to
		/// T. CallAsync sends the request over Channel, and a successful reply runs through Convert
		/// before reaching the caller's callback.
		/// </summary>
		public abstract class LoadMyPlayerObjectCall<T>
		{
			/// <summary>
			/// Must be assigned before CallAsync, which dereferences it without a check.
			/// </summary>
			public NetworkServices Channel;
			/// <summary>
			/// Set by the first CallAsync and never cleared in this class, so each instance
			/// performs at most one call. A second CallAsync throws "Caller already in use".
			/// </summary>
			private bool inUse;
			/// <summary>
			/// Saved so the private success method can reach it after the asynchronous reply
			/// arrives.
			/// </summary>
			private Callback<T> onSuccess;

			public abstract T Convert(LoadMyPlayerObjectResult output);

			public void CallAsync(Callback<T> onSuccess, Callback<PlayerIOError> onError)
			{
				if (inUse)
				{
					throw new Exception("Caller already in use");
				}
				inUse = true;
				this.onSuccess = onSuccess;
				// Only success is wrapped; onError goes straight to the channel, so errors skip
				// Convert entirely.
				Channel.Call<LoadMyPlayerObjectArgs, LoadMyPlayerObjectResult, PlayerIOError>(103, new LoadMyPlayerObjectArgs(), new Callback<LoadMyPlayerObjectResult>(success), onError);
			}

			private void success(LoadMyPlayerObjectResult output)
			{
				// Convert runs even when onSuccess is null, so its work happens regardless. If it
				// throws inside the Unity coroutine, the exception is caught there and logged.
				T result = Convert(output);
				if (onSuccess != null)
				{
					onSuccess(result);
				}
			}
		}
		/// <summary>
		/// Single-field request for method 213; a null LastVersion makes it an empty message.
		/// </summary>
		public class NotificationsRefreshArgs : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			private string lastVersion;
			public string LastVersion
			{
				get
				{
					return lastVersion;
				}
				set
				{
					lastVersion = value;
				}
			}
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				if (this.LastVersion != null)
				{
					writer.WriteTag(1, WireType.LengthDelimited);
					writer.WriteString(this.LastVersion);
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.LastVersion = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "LastVersion");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.LastVersion != null)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetStringSize(this.LastVersion);
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// Reply to method 213: a Version string and a list of endpoint descriptions. Its layout
		/// matches NotificationsRegisterEndpointsResult.
		/// </summary>
		public class NotificationsRefreshResult : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			private string version;
			private List<NotificationsEndpointArgs> endpoints;
			public string Version
			{
				get
				{
					return version;
				}
				set
				{
					version = value;
				}
			}
			public List<NotificationsEndpointArgs> Endpoints
			{
				get
				{
					return endpoints;
				}
				set
				{
					endpoints = value;
				}
			}
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				if (this.Version != null)
				{
					writer.WriteTag(1, WireType.LengthDelimited);
					writer.WriteString(this.Version);
				}
				if (this.Endpoints != null && this.Endpoints.Count > 0)
				{
					foreach (var messageOn2 in this.Endpoints)
					{
						if (messageOn2 != null)
						{
							writer.WriteTag(2, WireType.LengthDelimited);
							writer.WriteMessage(messageOn2, sizeCacheId);
						}
					}
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.Version = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "Version");
								}
								break;
							}
						case 2:
							{
								if (wt == WireType.LengthDelimited)
								{
									// Endpoints stays null when the reply lists none, so callers
									// need a null check before iterating.
									if (this.Endpoints == null)
									{
										this.Endpoints = new List<NotificationsEndpointArgs>();
									}
									this.Endpoints.Add(reader.ReadMessage<NotificationsEndpointArgs>(new NotificationsEndpointArgs()));
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(2, "Endpoints");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.Version != null)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetStringSize(this.Version);
				}
				if (this.Endpoints != null && this.Endpoints.Count > 0)
				{
					foreach (var messageOn2 in this.Endpoints)
					{
						if (messageOn2 != null)
						{
							num += MessageSize.GetTagSize(2) + MessageSize.GetMessageSize(messageOn2, sizeCacheId);
						}
					}
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// One notification endpoint: Type, Identifier, a key/value Configuration list and an
		/// Enabled flag. It appears both in the register request and in both replies.
		/// </summary>
		public class NotificationsEndpointArgs : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			private string type;
			private string identifier;
			private List<KeyValuePairArgs> configuration;
			private bool enabled;
			public string Type
			{
				get
				{
					return type;
				}
				set
				{
					type = value;
				}
			}
			public string Identifier
			{
				get
				{
					return identifier;
				}
				set
				{
					identifier = value;
				}
			}
			public List<KeyValuePairArgs> Configuration
			{
				get
				{
					return configuration;
				}
				set
				{
					configuration = value;
				}
			}
			public bool Enabled
			{
				get
				{
					return enabled;
				}
				set
				{
					enabled = value;
				}
			}
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				if (this.Type != null)
				{
					writer.WriteTag(1, WireType.LengthDelimited);
					writer.WriteString(this.Type);
				}
				if (this.Identifier != null)
				{
					writer.WriteTag(2, WireType.LengthDelimited);
					writer.WriteString(this.Identifier);
				}
				// Each configuration pair is its own field-3 entry; null pairs are skipped.
				if (this.Configuration != null && this.Configuration.Count > 0)
				{
					foreach (var messageOn3 in this.Configuration)
					{
						if (messageOn3 != null)
						{
							writer.WriteTag(3, WireType.LengthDelimited);
							writer.WriteMessage(messageOn3, sizeCacheId);
						}
					}
				}
				// Enabled false is omitted, so a disabled endpoint sent through here has no field
				// 4.
				if (this.Enabled)
				{
					writer.WriteTag(4, WireType.Varint);
					writer.WriteBool(this.Enabled);
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.Type = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "Type");
								}
								break;
							}
						case 2:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.Identifier = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(2, "Identifier");
								}
								break;
							}
						case 3:
							{
								if (wt == WireType.LengthDelimited)
								{
									if (this.Configuration == null)
									{
										this.Configuration = new List<KeyValuePairArgs>();
									}
									this.Configuration.Add(reader.ReadMessage<KeyValuePairArgs>(new KeyValuePairArgs()));
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(3, "Configuration");
								}
								break;
							}
						case 4:
							{
								if (wt == WireType.Varint)
								{
									this.Enabled = reader.ReadBool();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(4, "Enabled");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			/// <summary>
			/// Example under protobuf encoding: Type "t", Identifier null, no configuration and
			/// Enabled true give (1 + 1 + 1) + (1 + 1) = 5 bytes.
			/// </summary>
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.Type != null)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetStringSize(this.Type);
				}
				if (this.Identifier != null)
				{
					num += MessageSize.GetTagSize(2) + MessageSize.GetStringSize(this.Identifier);
				}
				if (this.Configuration != null && this.Configuration.Count > 0)
				{
					foreach (var messageOn3 in this.Configuration)
					{
						if (messageOn3 != null)
						{
							num += MessageSize.GetTagSize(3) + MessageSize.GetMessageSize(messageOn3, sizeCacheId);
						}
					}
				}
				if (this.Enabled)
				{
					num += MessageSize.GetTagSize(4) + MessageSize.GetBoolSize(this.Enabled);
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// Request for method 216: LastVersion plus the endpoints to register, each as a nested
		/// field-2 message.
		/// </summary>
		public class NotificationsRegisterEndpointsArgs : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			private string lastVersion;
			private List<NotificationsEndpointArgs> endpoints;
			public string LastVersion
			{
				get
				{
					return lastVersion;
				}
				set
				{
					lastVersion = value;
				}
			}
			public List<NotificationsEndpointArgs> Endpoints
			{
				get
				{
					return endpoints;
				}
				set
				{
					endpoints = value;
				}
			}
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				if (this.LastVersion != null)
				{
					writer.WriteTag(1, WireType.LengthDelimited);
					writer.WriteString(this.LastVersion);
				}
				if (this.Endpoints != null && this.Endpoints.Count > 0)
				{
					foreach (var messageOn2 in this.Endpoints)
					{
						if (messageOn2 != null)
						{
							writer.WriteTag(2, WireType.LengthDelimited);
							writer.WriteMessage(messageOn2, sizeCacheId);
						}
					}
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.LastVersion = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "LastVersion");
								}
								break;
							}
						case 2:
							{
								if (wt == WireType.LengthDelimited)
								{
									if (this.Endpoints == null)
									{
										this.Endpoints = new List<NotificationsEndpointArgs>();
									}
									this.Endpoints.Add(reader.ReadMessage<NotificationsEndpointArgs>(new NotificationsEndpointArgs()));
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(2, "Endpoints");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			/// <summary>
			/// Each endpoint's nested size, including its configuration pairs, is summed under the
			/// same token as the outer message.
			/// </summary>
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.LastVersion != null)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetStringSize(this.LastVersion);
				}
				if (this.Endpoints != null && this.Endpoints.Count > 0)
				{
					foreach (var messageOn2 in this.Endpoints)
					{
						if (messageOn2 != null)
						{
							num += MessageSize.GetTagSize(2) + MessageSize.GetMessageSize(messageOn2, sizeCacheId);
						}
					}
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// Reply to method 216, with the same Version-plus-endpoints layout and null-list behavior
		/// as NotificationsRefreshResult.
		/// </summary>
		public class NotificationsRegisterEndpointsResult : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			private string version;
			private List<NotificationsEndpointArgs> endpoints;
			public string Version
			{
				get
				{
					return version;
				}
				set
				{
					version = value;
				}
			}
			public List<NotificationsEndpointArgs> Endpoints
			{
				get
				{
					return endpoints;
				}
				set
				{
					endpoints = value;
				}
			}
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				if (this.Version != null)
				{
					writer.WriteTag(1, WireType.LengthDelimited);
					writer.WriteString(this.Version);
				}
				if (this.Endpoints != null && this.Endpoints.Count > 0)
				{
					foreach (var messageOn2 in this.Endpoints)
					{
						if (messageOn2 != null)
						{
							writer.WriteTag(2, WireType.LengthDelimited);
							writer.WriteMessage(messageOn2, sizeCacheId);
						}
					}
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.Version = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "Version");
								}
								break;
							}
						case 2:
							{
								if (wt == WireType.LengthDelimited)
								{
									if (this.Endpoints == null)
									{
										this.Endpoints = new List<NotificationsEndpointArgs>();
									}
									this.Endpoints.Add(reader.ReadMessage<NotificationsEndpointArgs>(new NotificationsEndpointArgs()));
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(2, "Endpoints");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.Version != null)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetStringSize(this.Version);
				}
				if (this.Endpoints != null && this.Endpoints.Count > 0)
				{
					foreach (var messageOn2 in this.Endpoints)
					{
						if (messageOn2 != null)
						{
							num += MessageSize.GetTagSize(2) + MessageSize.GetMessageSize(messageOn2, sizeCacheId);
						}
					}
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// Request for method 219. Its only field is repeated field 1 of NotificationArgs, so an
		/// empty or all-null list serializes to no fields.
		/// </summary>
		public class SendNotificationsArgs : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			private List<NotificationArgs> notifications;
			public List<NotificationArgs> Notifications
			{
				get
				{
					return notifications;
				}
				set
				{
					notifications = value;
				}
			}
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				if (this.Notifications != null && this.Notifications.Count > 0)
				{
					foreach (var messageOn1 in this.Notifications)
					{
						if (messageOn1 != null)
						{
							writer.WriteTag(1, WireType.LengthDelimited);
							writer.WriteMessage(messageOn1, sizeCacheId);
						}
					}
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								if (wt == WireType.LengthDelimited)
								{
									if (this.Notifications == null)
									{
										this.Notifications = new List<NotificationArgs>();
									}
									// Each field-1 entry appends one decoded NotificationArgs in
									// arrival order.
									this.Notifications.Add(reader.ReadMessage<NotificationArgs>(new NotificationArgs()));
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "Notifications");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.Notifications != null && this.Notifications.Count > 0)
				{
					foreach (var messageOn1 in this.Notifications)
					{
						if (messageOn1 != null)
						{
							num += MessageSize.GetTagSize(1) + MessageSize.GetMessageSize(messageOn1, sizeCacheId);
						}
					}
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// One notification: a Recipient, an EndpointType and a key/value Data list. Null strings
		/// and null pairs are left out when writing.
		/// </summary>
		public class NotificationArgs : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			private string recipient;
			private string endpointType;
			private List<KeyValuePairArgs> data;
			public string Recipient
			{
				get
				{
					return recipient;
				}
				set
				{
					recipient = value;
				}
			}
			public string EndpointType
			{
				get
				{
					return endpointType;
				}
				set
				{
					endpointType = value;
				}
			}
			public List<KeyValuePairArgs> Data
			{
				get
				{
					return data;
				}
				set
				{
					data = value;
				}
			}
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				if (this.Recipient != null)
				{
					writer.WriteTag(1, WireType.LengthDelimited);
					writer.WriteString(this.Recipient);
				}
				if (this.EndpointType != null)
				{
					writer.WriteTag(2, WireType.LengthDelimited);
					writer.WriteString(this.EndpointType);
				}
				if (this.Data != null && this.Data.Count > 0)
				{
					foreach (var messageOn3 in this.Data)
					{
						if (messageOn3 != null)
						{
							writer.WriteTag(3, WireType.LengthDelimited);
							writer.WriteMessage(messageOn3, sizeCacheId);
						}
					}
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.Recipient = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "Recipient");
								}
								break;
							}
						case 2:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.EndpointType = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(2, "EndpointType");
								}
								break;
							}
						case 3:
							{
								if (wt == WireType.LengthDelimited)
								{
									if (this.Data == null)
									{
										this.Data = new List<KeyValuePairArgs>();
									}
									this.Data.Add(reader.ReadMessage<KeyValuePairArgs>(new KeyValuePairArgs()));
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(3, "Data");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			/// <summary>
			/// Example under protobuf encoding: Recipient "u", EndpointType "e" and no data give (1
			/// + 1 + 1) + (1 + 1 + 1) = 6 bytes.
			/// </summary>
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.Recipient != null)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetStringSize(this.Recipient);
				}
				if (this.EndpointType != null)
				{
					num += MessageSize.GetTagSize(2) + MessageSize.GetStringSize(this.EndpointType);
				}
				if (this.Data != null && this.Data.Count > 0)
				{
					foreach (var messageOn3 in this.Data)
					{
						if (messageOn3 != null)
						{
							num += MessageSize.GetTagSize(3) + MessageSize.GetMessageSize(messageOn3, sizeCacheId);
						}
					}
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// Reply to method 219. It has no fields, every incoming header is skipped, and
		/// NotificationsSend discards it before calling onSuccess.
		/// </summary>
		public class NotificationsSendResult : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					reader.Skip(tag, wt);
				}
			}
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// Error body decoded by GetError when E is PlayerIORegistrationError. It has the same
		/// fields 1 and 2 as PlayerIOErrorArgs, plus four optional strings.
		/// </summary>
		public class PlayerIORegistrationErrorArgs : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			private int code;
			private string errorMessage;
			private string usernameError;
			private string passwordError;
			private string emailError;
			private string captchaError;
			public int Code
			{
				get
				{
					return code;
				}
				set
				{
					code = value;
				}
			}
			public string ErrorMessage
			{
				get
				{
					return errorMessage;
				}
				set
				{
					errorMessage = value;
				}
			}
			public string UsernameError
			{
				get
				{
					return usernameError;
				}
				set
				{
					usernameError = value;
				}
			}
			public string PasswordError
			{
				get
				{
					return passwordError;
				}
				set
				{
					passwordError = value;
				}
			}
			public string EmailError
			{
				get
				{
					return emailError;
				}
				set
				{
					emailError = value;
				}
			}
			public string CaptchaError
			{
				get
				{
					return captchaError;
				}
				set
				{
					captchaError = value;
				}
			}
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				// Fields 1 and 2 use the same numbers and wire types as PlayerIOErrorArgs, so a
				// plain error body also decodes here, leaving the four extra strings null.
				if (this.Code != 0)
				{
					writer.WriteTag(1, WireType.Varint);
					writer.WriteInt32(this.Code);
				}
				if (this.ErrorMessage != null)
				{
					writer.WriteTag(2, WireType.LengthDelimited);
					writer.WriteString(this.ErrorMessage);
				}
				if (this.UsernameError != null)
				{
					writer.WriteTag(3, WireType.LengthDelimited);
					writer.WriteString(this.UsernameError);
				}
				if (this.PasswordError != null)
				{
					writer.WriteTag(4, WireType.LengthDelimited);
					writer.WriteString(this.PasswordError);
				}
				if (this.EmailError != null)
				{
					writer.WriteTag(5, WireType.LengthDelimited);
					writer.WriteString(this.EmailError);
				}
				if (this.CaptchaError != null)
				{
					writer.WriteTag(6, WireType.LengthDelimited);
					writer.WriteString(this.CaptchaError);
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								if (wt == WireType.Varint)
								{
									this.Code = reader.ReadInt32();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "ErrorCode");
								}
								break;
							}
						case 2:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.ErrorMessage = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(2, "Message");
								}
								break;
							}
						case 3:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.UsernameError = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(3, "UsernameError");
								}
								break;
							}
						case 4:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.PasswordError = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(4, "PasswordError");
								}
								break;
							}
						case 5:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.EmailError = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(5, "EmailError");
								}
								break;
							}
						case 6:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.CaptchaError = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(6, "CaptchaError");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			/// <summary>
			/// Sums whichever of the six fields are present; a code of 0 and null strings
			/// contribute nothing.
			/// </summary>
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.Code != 0)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetInt32Size(this.Code);
				}
				if (this.ErrorMessage != null)
				{
					num += MessageSize.GetTagSize(2) + MessageSize.GetStringSize(this.ErrorMessage);
				}
				if (this.UsernameError != null)
				{
					num += MessageSize.GetTagSize(3) + MessageSize.GetStringSize(this.UsernameError);
				}
				if (this.PasswordError != null)
				{
					num += MessageSize.GetTagSize(4) + MessageSize.GetStringSize(this.PasswordError);
				}
				if (this.EmailError != null)
				{
					num += MessageSize.GetTagSize(5) + MessageSize.GetStringSize(this.EmailError);
				}
				if (this.CaptchaError != null)
				{
					num += MessageSize.GetTagSize(6) + MessageSize.GetStringSize(this.CaptchaError);
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// Request for method 418, built by FacebookOAuthConnect. It mixes single strings, a
		/// repeated plain-string field and a repeated key/value field.
		/// </summary>
		public class FacebookOAuthConnectArgs : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			private string gameId;
			private string accessToken;
			private string partnerId;
			private List<string> playerInsightSegments;
			private string clientAPI;
			private List<KeyValuePairArgs> clientInfo;
			public string GameId
			{
				get
				{
					return gameId;
				}
				set
				{
					gameId = value;
				}
			}
			public string AccessToken
			{
				get
				{
					return accessToken;
				}
				set
				{
					accessToken = value;
				}
			}
			public string PartnerId
			{
				get
				{
					return partnerId;
				}
				set
				{
					partnerId = value;
				}
			}
			public List<string> PlayerInsightSegments
			{
				get
				{
					return playerInsightSegments;
				}
				set
				{
					playerInsightSegments = value;
				}
			}
			public string ClientAPI
			{
				get
				{
					return clientAPI;
				}
				set
				{
					clientAPI = value;
				}
			}
			public List<KeyValuePairArgs> ClientInfo
			{
				get
				{
					return clientInfo;
				}
				set
				{
					clientInfo = value;
				}
			}
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				if (this.GameId != null)
				{
					writer.WriteTag(1, WireType.LengthDelimited);
					writer.WriteString(this.GameId);
				}
				if (this.AccessToken != null)
				{
					writer.WriteTag(2, WireType.LengthDelimited);
					writer.WriteString(this.AccessToken);
				}
				if (this.PartnerId != null)
				{
					writer.WriteTag(3, WireType.LengthDelimited);
					writer.WriteString(this.PartnerId);
				}
				if (this.PlayerInsightSegments != null && this.PlayerInsightSegments.Count > 0)
				{
					// Segments are raw strings under repeated field 4, each written with
					// WriteString rather than as a nested message. Null entries are skipped.
					foreach (var segment in this.PlayerInsightSegments)
					{
						if (segment != null)
						{
							writer.WriteTag(4, WireType.LengthDelimited);
							writer.WriteString(segment);
						}
					}
				}
				if (this.ClientAPI != null)
				{
					writer.WriteTag(5, WireType.LengthDelimited);
					writer.WriteString(this.ClientAPI);
				}
				if (this.ClientInfo != null && this.ClientInfo.Count > 0)
				{
					foreach (var messageOn6 in this.ClientInfo)
					{
						if (messageOn6 != null)
						{
							writer.WriteTag(6, WireType.LengthDelimited);
							writer.WriteMessage(messageOn6, sizeCacheId);
						}
					}
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.GameId = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "GameId");
								}
								break;
							}
						case 2:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.AccessToken = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(2, "AccessToken");
								}
								break;
							}
						case 3:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.PartnerId = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(3, "PartnerId");
								}
								break;
							}
						case 4:
							{
								if (wt == WireType.LengthDelimited)
								{
									if (this.PlayerInsightSegments == null)
									{
										this.PlayerInsightSegments = new List<string>();
									}
									// Each field-4 entry appends one string. The list stays null
									// when none arrive.
									this.PlayerInsightSegments.Add(reader.ReadString());
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(4, "PlayerInsightSegments");
								}
								break;
							}
						case 5:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.ClientAPI = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(5, "ClientAPI");
								}
								break;
							}
						case 6:
							{
								if (wt == WireType.LengthDelimited)
								{
									if (this.ClientInfo == null)
									{
										this.ClientInfo = new List<KeyValuePairArgs>();
									}
									this.ClientInfo.Add(reader.ReadMessage<KeyValuePairArgs>(new KeyValuePairArgs()));
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(6, "ClientInfo");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			/// <summary>
			/// Repeated strings are counted one tag plus one length-prefixed string each. Under
			/// protobuf encoding, segments ["a", "bc"] add (1 + 1 + 1) + (1 + 1 + 2) = 7 bytes.
			/// </summary>
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.GameId != null)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetStringSize(this.GameId);
				}
				if (this.AccessToken != null)
				{
					num += MessageSize.GetTagSize(2) + MessageSize.GetStringSize(this.AccessToken);
				}
				if (this.PartnerId != null)
				{
					num += MessageSize.GetTagSize(3) + MessageSize.GetStringSize(this.PartnerId);
				}
				if (this.PlayerInsightSegments != null && this.PlayerInsightSegments.Count > 0)
				{
					foreach (var segment in this.PlayerInsightSegments)
					{
						if (segment != null)
						{
							num += MessageSize.GetTagSize(4) + MessageSize.GetStringSize(segment);
						}
					}
				}
				if (this.ClientAPI != null)
				{
					num += MessageSize.GetTagSize(5) + MessageSize.GetStringSize(this.ClientAPI);
				}
				if (this.ClientInfo != null && this.ClientInfo.Count > 0)
				{
					foreach (var messageOn6 in this.ClientInfo)
					{
						if (messageOn6 != null)
						{
							num += MessageSize.GetTagSize(6) + MessageSize.GetMessageSize(messageOn6, sizeCacheId);
						}
					}
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// Reply to method 418. It holds a token, ids and redirect-map strings, a branding flag and
		/// a nested PlayerInsightStateArgs in field 7.
		/// </summary>
		public class FacebookOAuthConnectResult : Message
		{
			private object cachedSizeId;
			private int cachedSize;
			private string token;
			private string userId;
			private bool showBranding;
			private string gameFSRedirectMap;
			private string facebookUserId;
			private string partnerId;
			private PlayerInsightStateArgs playerInsightState;
			public string Token
			{
				get
				{
					return token;
				}
				set
				{
					token = value;
				}
			}
			public string UserId
			{
				get
				{
					return userId;
				}
				set
				{
					userId = value;
				}
			}
			public bool ShowBranding
			{
				get
				{
					return showBranding;
				}
				set
				{
					showBranding = value;
				}
			}
			public string GameFSRedirectMap
			{
				get
				{
					return gameFSRedirectMap;
				}
				set
				{
					gameFSRedirectMap = value;
				}
			}
			public string FacebookUserId
			{
				get
				{
					return facebookUserId;
				}
				set
				{
					facebookUserId = value;
				}
			}
			public string PartnerId
			{
				get
				{
					return partnerId;
				}
				set
				{
					partnerId = value;
				}
			}
			public PlayerInsightStateArgs PlayerInsightState
			{
				get
				{
					return playerInsightState;
				}
				set
				{
					playerInsightState = value;
				}
			}
			public void Serialize(MessageWriter writer, object sizeCacheId)
			{
				if (this.Token != null)
				{
					writer.WriteTag(1, WireType.LengthDelimited);
					writer.WriteString(this.Token);
				}
				if (this.UserId != null)
				{
					writer.WriteTag(2, WireType.LengthDelimited);
					writer.WriteString(this.UserId);
				}
				// ShowBranding false is omitted and reads back as false.
				if (this.ShowBranding)
				{
					writer.WriteTag(3, WireType.Varint);
					writer.WriteBool(this.ShowBranding);
				}
				if (this.GameFSRedirectMap != null)
				{
					writer.WriteTag(4, WireType.LengthDelimited);
					writer.WriteString(this.GameFSRedirectMap);
				}
				if (this.FacebookUserId != null)
				{
					writer.WriteTag(5, WireType.LengthDelimited);
					writer.WriteString(this.FacebookUserId);
				}
				if (this.PartnerId != null)
				{
					writer.WriteTag(6, WireType.LengthDelimited);
					writer.WriteString(this.PartnerId);
				}
				// The nested insight state is written only when present; a reply without field 7
				// leaves PlayerInsightState null.
				if (this.PlayerInsightState != null)
				{
					writer.WriteTag(7, WireType.LengthDelimited);
					writer.WriteMessage(this.PlayerInsightState, sizeCacheId);
				}
			}
			public void Deserialize(MessageReader reader)
			{
				int tag;
				WireType wt;
				while (reader.ReadHeader(out tag, out wt))
				{
					switch (tag)
					{
						case 1:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.Token = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(1, "Token");
								}
								break;
							}
						case 2:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.UserId = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(2, "UserId");
								}
								break;
							}
						case 3:
							{
								if (wt == WireType.Varint)
								{
									this.ShowBranding = reader.ReadBool();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(3, "ShowBranding");
								}
								break;
							}
						case 4:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.GameFSRedirectMap = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(4, "GameFSRedirectMap");
								}
								break;
							}
						case 5:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.FacebookUserId = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(5, "FacebookUserId");
								}
								break;
							}
						case 6:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.PartnerId = reader.ReadString();
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(6, "PartnerId");
								}
								break;
							}
						case 7:
							{
								if (wt == WireType.LengthDelimited)
								{
									this.PlayerInsightState = reader.ReadMessage<PlayerInsightStateArgs>(new PlayerInsightStateArgs());
								}
								else
								{
									throw new ProtocolBuffer.InvalidProtocolBufferException(7, "PlayerInsightState");
								}
								break;
							}
						default:
							{
								reader.Skip(tag, wt);
								break;
							}
					}
				}
			}
			/// <summary>
			/// Field 7's nested size includes the insight state's segments, each counted under the
			/// same token.
			/// </summary>
			public int CalculateSize(object sizeCacheId)
			{
				if (cachedSizeId == sizeCacheId)
				{
					return cachedSize;
				}
				int num = 0;
				if (this.Token != null)
				{
					num += MessageSize.GetTagSize(1) + MessageSize.GetStringSize(this.Token);
				}
				if (this.UserId != null)
				{
					num += MessageSize.GetTagSize(2) + MessageSize.GetStringSize(this.UserId);
				}
				if (this.ShowBranding)
				{
					num += MessageSize.GetTagSize(3) + MessageSize.GetBoolSize(this.ShowBranding);
				}
				if (this.GameFSRedirectMap != null)
				{
					num += MessageSize.GetTagSize(4) + MessageSize.GetStringSize(this.GameFSRedirectMap);
				}
				if (this.FacebookUserId != null)
				{
					num += MessageSize.GetTagSize(5) + MessageSize.GetStringSize(this.FacebookUserId);
				}
				if (this.PartnerId != null)
				{
					num += MessageSize.GetTagSize(6) + MessageSize.GetStringSize(this.PartnerId);
				}
				if (this.PlayerInsightState != null)
				{
					num += MessageSize.GetTagSize(7) + MessageSize.GetMessageSize(this.PlayerInsightState, sizeCacheId);
				}
				cachedSizeId = sizeCacheId;
				cachedSize = num;
				return num;
			}
		}
		/// <summary>
		/// These numbers are the on-wire values of ValueObjectArgs field 1, written via an int
		/// cast. Renumbering a member changes what is sent and how received values are read.
		/// </summary>
		public enum ObjectValueType : int
		{
			/// <summary>
			/// Zero is also what a ValueObjectArgs reads as its type when field 1 is absent.
			/// </summary>
			String = 0,
			Int = 1,
			UInt = 2,
			Long = 3,
			Bool = 4,
			Float = 5,
			Double = 6,
			ByteArray = 7,
			DateTime = 8,
			Array = 9,
			Obj = 10,
		}
		#endregion
	}
}

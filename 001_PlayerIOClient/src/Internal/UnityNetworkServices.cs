/*
 * Sends each call as a Unity WWW POST to endpointUrl/methodId, queued as a coroutine on
 * ActionQueue. When the download finishes, the coroutine reads a header that may carry a new
 * player token. It then decodes the result or the error into the callbacks. Blocking calls always
 * throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.IO;

namespace PlayerIOClient.Internal
{
	internal abstract partial class NetworkServices
	{
		public class UnityNetworkServices : NetworkServices
		{
			private string endpointUrl;
			private Hashtable headers = new Hashtable();

			public UnityNetworkServices(string endpointUrl)
			{
				this.endpointUrl = endpointUrl;
			}

			public override string PlayerToken
			{
				set
				{
					// Replaces the whole table, so playertoken is the only header sent from then
					// on.
					headers = new Hashtable { { "playertoken", value } };
				}
			}

			#region Network

			private WWW getRequest<A>(int method, Message args)
			{
				try
				{
					byte[] requestBytes = Serializer.Serialize(args);
					// An empty body is swapped for one zero byte, so a request body is always
					// present.
					return new WWW(endpointUrl + "/" + method, requestBytes.Length > 0 ? requestBytes : new byte[1], headers ?? new Hashtable());
				}
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
					throw;
				}
			}

			public override O Call<A, O, E>(int method, A args)
			{
				throw new PlayerIOError(ErrorCode.GeneralError, "Synchronous calls are not support with Unity3D, because they would stall the entire unity runtime");
			}
			public override void Call<A, O, E>(int method, A args, Callback<O> success, Callback<E> error)
			{
				ActionQueue.Enqueue(call(method, args, success, error));
			}

			private IEnumerator call<A, O, E>(int method, A args, Callback<O> success, Callback<E> error) where E : Exception where A : Message, new() where O : Message, new()
			{
				var request = getRequest<A>(method, args);
				yield return request;

				try
				{
					if (request.error == null)
					{
						using (MemoryStream response = new MemoryStream(request.bytes))
						{
							if (readHeader(response))
							{
								if (success != null)
									success(Serializer.Deserialize<O>(response));
							}
							else
							{
								if (error != null)
									error(GetError<E>(response));
							}
						}
					}
					else if (error != null)
					{
						// Only this exact text maps to NetworkIssue.
						if ("The request timed out.".Equals(request.error))
						{
							error(new PlayerIOError(ErrorCode.NetworkIssue, request.error) as E);
						}
						else
						{
							error(new PlayerIOError(ErrorCode.GeneralError, request.error) as E);
						}
					}
					else
					{
						Debug.LogError(new PlayerIOError(ErrorCode.GeneralError, request.error));
					}
				}
				catch (Exception e)
				{
					// Exceptions from decoding or from the callbacks end here and are only logged.
					Debug.LogError(e.ToString());
				}
			}

			private bool readHeader(System.IO.Stream responseStream)
			{
				bool success = responseStream.ReadByte() == 1;
				if (success)
				{
					// Read big-endian: bytes 0x01 0x02 give a length of 258.
					ushort bodyLength = (ushort)((responseStream.ReadByte() << 8) | responseStream.ReadByte());
					byte[] body = new byte[bodyLength];
					responseStream.Read(body, 0, body.Length);

					PlayerToken = System.Text.Encoding.UTF8.GetString(body, 0, body.Length);
				}

				// After the optional token block, this byte decides the outcome: 1 means the rest
				// is O, anything else an error body for GetError.
				return responseStream.ReadByte() == 1;
			}
			#endregion
		}
	}
}

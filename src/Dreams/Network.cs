/*
 * Runs HTTP POST requests off the Unity main thread and returns each result through a callback.
 * Post either resolves at once when the device is offline or queues a PostImp call. One worker
 * thread per Network drains that queue, and each PostImp only starts an asynchronous
 * HttpWebRequest. Its thread-pool callbacks write the body, read the reply in ProcessNetworkStream
 * and finish in ResolveSuccess or ResolveFailure, which fill the Response and post the callback
 * through UnityBroker.PostToUnity.
 */
using System;
using System.Net;
using System.Threading;
using System.Collections.Generic;

using UnityEngine;

namespace Dreams
{
	public class Network : Singleton<Network>
	{
		public delegate void Callback(Response response);

		/// <summary>
		/// Checked once per loop pass; OnDestroy clears it to end the worker thread.
		/// </summary>
		private bool mRunning = true;
		private List<Action> mNetworkCalls = new List<Action>();
		/// <summary>
		/// Used only for Wait/Pulse signalling, kept apart from the lock on mNetworkCalls that
		/// guards the queue contents.
		/// </summary>
		private System.Object mLoopLock = new System.Object();

		/// <summary>
		/// Each constructed Network starts its own worker thread running NetworkLoop.
		/// </summary>
		private Network()
		{
			(new Thread(NetworkLoop)).Start();
		}

		private void NetworkLoop()
		{
			// These ServicePointManager settings are process-wide and apply to requests created
			// afterwards: small writes go out without Nagle delay, POST bodies are sent without
			// waiting for a 100-Continue reply, and up to 16 connections per host are allowed.
			ServicePointManager.UseNagleAlgorithm = false;
			ServicePointManager.Expect100Continue = false;
			ServicePointManager.DefaultConnectionLimit = 16;
			// With no default proxy, requests connect directly; PostImp also clears each request's
			// Proxy.
			WebRequest.DefaultWebProxy = null;

			// Reused batch list, so the queue lock is released before any task runs.
			List<Action> tasks = new List<Action>();

			while (mRunning)
			{
				lock (mLoopLock)
				{
					// Sleeps only when nothing is queued, so calls added while the previous batch
					// ran are picked up without a new Pulse; Wait releases mLoopLock until
					// QueueNetworkCall or OnDestroy pulses it.
					if (mNetworkCalls.Count == 0)
						Monitor.Wait(mLoopLock);
				}

				lock (mNetworkCalls)
				{
					tasks.AddRange(mNetworkCalls);
					mNetworkCalls.Clear();
				}
					
				// Tasks run in queue order, and each PostImp returns after starting asynchronous
				// work, so the loop does not wait for responses.
				foreach (var task in tasks)
					task.Invoke();

				tasks.Clear();
			}
		}

		/// <summary>
		/// Adds the action before pulsing, so the woken loop finds it in the queue.
		/// </summary>
		void QueueNetworkCall(Action action)
		{
			lock (mNetworkCalls)
			{
				mNetworkCalls.Add(action);
			}

			lock (mLoopLock)
			{
				Monitor.Pulse(mLoopLock);
			}
		}

		void OnDestroy()
		{
			// After the Pulse wakes the loop, it still runs whatever is queued once more before
			// re-checking mRunning and exiting.
			mRunning = false;
			lock (mLoopLock)
			{
				Monitor.Pulse(mLoopLock);
			}
		}

		public static void Post(Callback callback, string url, byte[] body, string contentType, object tag)
		{
			// When offline, the callback runs synchronously on the caller's thread before Post
			// returns, with status 0, the request content type, a null body, no exception and zero
			// duration.
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				var offlineResponse = new Response(url, contentType, body);
				offlineResponse.Resolve(0, contentType, null, null, 0.0f, tag);

				callback.Invoke(offlineResponse);
				return;
			}

			// Reading Instance creates the Network singleton on first use; the queued lambda
			// captures every argument for PostImp.
			Instance.QueueNetworkCall(() => PostImp(callback, url, body, contentType, tag));
		}


		private static void PostImp(Callback callback, string url, byte[] body, string contentType, object tag)
		{
			// TickCount is in milliseconds, and the resolve methods turn the difference into
			// seconds, so 1500 elapsed ticks become 1.5.
			var startTicks = Environment.TickCount;
			var result = new Response(url, contentType, body);

			try
			{
				var request = (HttpWebRequest)WebRequest.Create(url);

				request.Method = "POST";
				request.ContentType = contentType;
				// A null body throws here, inside the outer try, and is reported through
				// ResolveFailure.
				request.ContentLength = body.Length;
				request.Proxy = null;

				var handle = request.BeginGetRequestStream((r) =>
				{
					try
					{
						// Disposing the stream completes the upload before the response is
						// requested.
						using (var stream = request.EndGetRequestStream(r))
						{
							stream.Write(body, 0, body.Length);
						}

						request.BeginGetResponse((webResponse) =>
						{
							try
							{
								ProcessNetworkStream(result, (HttpWebResponse)request.EndGetResponse(webResponse), startTicks, tag, callback);
							}
							catch (WebException ex)
							{
								// A WebException for an HTTP error status still carries a
								// response, so its status and body are read like a success; one
								// without a response (no connection) is reported as the failure.
								if (ex.Response == null)
									ResolveFailure(result, ex, startTicks, tag, callback);
								else
									ProcessNetworkStream(result, (HttpWebResponse)ex.Response, startTicks, tag, callback);
							}
						}, null);
					}
					catch (Exception ex)
					{
						// Covers failures while writing the body or while starting the response
						// phase.
						ResolveFailure(result, ex, startTicks, tag, callback);
					}

				}, null);

				// Only the request-stream phase is timed: if it does not complete within 3000 ms,
				// the request is aborted, and the aborted request reports its failure once.
				ThreadPool.RegisterWaitForSingleObject(handle.AsyncWaitHandle, (state, timedOut) =>
				{
					if (timedOut)
					{
						request.Abort();
					}

				}, null, 3000, true);
			}
			catch (Exception ex)
			{
				// Covers failures before any callback is set up, such as WebRequest.Create
				// rejecting the URL.
				ResolveFailure(result, ex, startTicks, tag, callback);
			}
		}

		/// <summary>
		/// Example: a Content-Length of 10 read as 4 then 6 bytes succeeds with a 10-byte body, but
		/// if the stream returns 0 after 4 bytes the result is a failure reading "Input truncated
		/// at 4 while expecting 10". A length of 0 gives an empty body.
		/// </summary>
		static void ProcessNetworkStream(Response result, HttpWebResponse response, int startTicks, object tag, Callback callback)
		{
			try
			{
				var bytesRead = 0;
                // The buffer is sized from Content-Length; a stream that ends early is reported as
                // truncated instead of returning partial data. Without a Content-Length (-1) the
                // body is read to its end.
                var totalSize = (int)response.ContentLength;
				var buffer = new byte[Math.Max(totalSize, 0)];

				using (var stream = response.GetResponseStream())
				{
					// For -1 the copied buffer is used and the while loop below is skipped,
					// because bytesRead 0 is not below -1.
					if (totalSize < 0)
					{
						var memory = new System.IO.MemoryStream();
						stream.CopyTo(memory);
						buffer = memory.ToArray();
					}
					while (bytesRead < totalSize)
					{
						var read = stream.Read(buffer, bytesRead, totalSize - bytesRead);
						if (read == 0)
						{						
							ResolveFailure(result, new Exception("Input truncated at " + bytesRead + " while expecting " + totalSize), startTicks, tag, callback);
							return;
						}

						bytesRead += read;
					}
				}

				ResolveSuccess(result, response, buffer, startTicks, tag, callback);
			}
			catch (Exception ex)
			{
				ResolveFailure(result, ex, startTicks, tag, callback);
			}
		}

		/// <summary>
		/// Error responses also arrive here through the WebException path, so the status may be any
		/// HTTP code, not only 2xx.
		/// </summary>
		static void ResolveSuccess(Response result, HttpWebResponse response, byte[] body, int startTicks, object tag, Callback callback)
		{
			result.Resolve(response.StatusCode, response.ContentType, body, null,
				(Environment.TickCount - startTicks) * 0.001f, tag);

			UnityBroker.PostToUnity(() => callback.Invoke(result));
		}

		static void ResolveFailure(Response result, Exception ex, int startTicks, object tag, Callback callback)
		{
			// Failures have status 0, an empty content type, a null body and the exception set,
			// which lets callers tell them apart from replies.
			result.Resolve(0, string.Empty, null, ex, (Environment.TickCount - startTicks) * 0.001f, tag);

			UnityBroker.PostToUnity(() => callback.Invoke(result));
		}
	}

	/// <summary>
	/// Holds the request details given at construction and the outcome written later by Resolve.
	/// </summary>
	public class Response
	{
		private HttpStatusCode mStatusCode;
		private string mContentType;
		private byte[] mBody;
		private Exception mException;
		private float mDuration;
		private object mTag;

		private string mUrl;
		private string mRequestContentType;
		private byte[] mRequestBody;

		// [Request]

		public Response(string url, string requestContentType, byte[] requestBody)
		{
			mUrl = url;
			mRequestContentType = requestContentType;
			mRequestBody = requestBody;
		}

		// [Response]

		public HttpStatusCode StatusCode { get { return mStatusCode; } }
		public string ContentType { get { return mContentType; } }
		public byte[] Body { get { return mBody; } }
		public Exception Exception { get { return mException; } }
		public float Duration { get { return mDuration; } }
		public object Tag { get { return mTag; } }

		public string Url { get { return mUrl; } }
		public string RequestContentType { get { return mRequestContentType; } }
		public byte[] RequestBody { get { return mRequestBody; } }

		/// <summary>
		/// Overwrites every outcome field on each call.
		/// </summary>
		public void Resolve(HttpStatusCode statusCode, string contentType, byte[] body, Exception exception, float duration, object tag)
		{
			mStatusCode = statusCode;
			mContentType = contentType;
			mBody = body;
			mException = exception;
			mDuration = duration;
			mTag = tag;
		}

		public override string ToString()
		{
			// {1} prints the status name and {5} its numeric value.
			return string.Format("[Post->{0}] {1}({5}) -> {2} {3} seconds\n{4}", mUrl, mStatusCode, mContentType, mDuration, mBody, (int)mStatusCode);
		}
	}
}

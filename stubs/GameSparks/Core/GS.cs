// Stand-in for the GameSparks SDK client (GS, GSInstance): no network; requests go to the in-process GSBackend and are answered a frame later.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameSparks.Core
{
	public static class GS
	{
		public static GSInstance Instance { get; } = new GSInstance();

		public static bool Available => Instance.Available;

		public static bool Authenticated => Instance.Authenticated;

		public static Action<bool> GameSparksAvailable
		{
			get => Instance.GameSparksAvailable;
			set => Instance.GameSparksAvailable = value;
		}

		public static void Initialise() => Instance.Initialise();

		public static void ShutDown() => Instance.ShutDown();

		public static void Disconnect() => Instance.Disconnect();
	}

	public sealed class GSInstance
	{
		private sealed class Pending
		{
			public string json;
			public int frame;
			public bool durable;
			public Action<GSObject> deliver;
		}

		private List<Pending> queue = new List<Pending>();
		private GSDispatcher dispatcher;
		private bool connecting;
		private int connectFrame;
		private int generation;
		private long nextRequestId;

		public Action<bool> GameSparksAvailable;

		public bool Available { get; private set; }

		public bool Authenticated => AuthToken != null;

		public string AuthToken { get; private set; }

		public string UserId { get; private set; }

		// The connection comes up a frame after initialisation, as the socket handshake would.
		public void Initialise()
		{
			if (Available || connecting) return;
			EnsureDispatcher();
			connecting = true;
			connectFrame = Time.frameCount;
		}

		public void ShutDown() => Disconnect();

		public void Disconnect()
		{
			connecting = false;
			generation++;
			queue.Clear();
			if (!Available) return;
			Available = false;
			Notify(false);
		}

		private void Notify(bool available)
		{
			try
			{
				GameSparksAvailable?.Invoke(available);
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
			}
		}

		internal void ResetClient()
		{
			connecting = false;
			generation++;
			queue.Clear();
			Available = false;
			AuthToken = null;
			UserId = null;
			GameSparksAvailable = null;
		}

		internal void Send(GSRequest request, Action<GSObject> deliver)
		{
			request.AddString("requestId", (++nextRequestId).ToString());
			queue.Add(new Pending { json = request.JSON, frame = Time.frameCount, durable = request.Durable, deliver = deliver });
			EnsureDispatcher();
		}

		private void EnsureDispatcher()
		{
			if (dispatcher != null) return;
			var go = new GameObject("GameSparksDispatcher") { hideFlags = HideFlags.HideAndDontSave };
			UnityEngine.Object.DontDestroyOnLoad(go);
			dispatcher = go.AddComponent<GSDispatcher>();
		}

		internal void Pump()
		{
			int frame = Time.frameCount;
			if (connecting && frame != connectFrame)
			{
				connecting = false;
				Available = true;
				Notify(true);
			}

			int gen = generation;
			var batch = queue;
			queue = new List<Pending>();
			var keep = new List<Pending>();
			foreach (var p in batch)
			{
				if (gen != generation) return;
				if (p.frame == frame || (!Available && p.durable))
				{
					keep.Add(p);
					continue;
				}

				Dictionary<string, object> answer;
				if (Available)
				{
					answer = GSBackend.Handle(p.json, AuthToken);
					if (answer.TryGetValue("authToken", out var token) && token is string t)
					{
						AuthToken = t;
						UserId = answer.TryGetValue("userId", out var id) ? id as string : null;
					}
				}
				else
				{
					answer = GSBackend.Timeout(p.json);
				}

				try
				{
					p.deliver(new GSObject(GSJson.ReadObject(GSJson.Write(answer))));
				}
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
				}
			}

			if (gen == generation) queue.InsertRange(0, keep);
		}
	}

	// The hidden object whose Update delivers the queued responses, as the SDK's platform object does.
	// Only the player's end (PlayerHost.Reset) destroys it; the client ends with it, so the next boot starts signed out, as a new process.
	public sealed class GSDispatcher : MonoBehaviour
	{
		public void Update()
		{
			GS.Instance.Pump();
		}

		public void OnDestroy()
		{
			GS.Instance.ResetClient();
		}
	}
}

// The part of the Unity player that the host drives: the object registry, messages found by name,
// the frame loop (Start, FixedUpdate, Update, coroutines, LateUpdate, end of frame, pending destruction),
// assets (prefabs kept out of the scene) and Reset between scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame is given this same length, one sixtieth of a second. In Unity the length of
		/// a frame is measured, so deltaTime varies from frame to frame.
		/// </summary>
		const float FrameTime = 1f / 60f;

		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> s_PendingDestroy = new List<Object>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Messages = new Dictionary<(Type, string, int), MethodInfo>();
		internal static bool s_InFrame;
		static bool s_InEndOfFrame;
		internal static int s_AssetDepth;

		public static void Frame()
		{
			s_InFrame = true;
			s_Objects.RemoveAll(o => o.m_Destroyed);
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			Input.BeginFrame();
			Time.BeginFrame(FrameTime);
			RunStarts();
			while (Time.s_FixedTime <= Time.s_Time)
			{
				Time.s_InFixed = true;
				Broadcast("FixedUpdate");
				Time.s_InFixed = false;
				Time.s_FixedTime += Time.fixedDeltaTime;
			}
			RunStarts();
			Broadcast("Update");
			RunCoroutines(false);
			Broadcast("LateUpdate");
			s_InEndOfFrame = true;
			RunCoroutines(true);
			s_InEndOfFrame = false;
			s_InFrame = false;
			var pending = s_PendingDestroy.ToArray();
			s_PendingDestroy.Clear();
			foreach (var o in pending)
				DestroyNow(o);
		}

		// Destroys every object (OnDisable, OnDestroy) and clears Resources, Time, Input and Screen.
		public static void Reset()
		{
			s_InFrame = false;
			s_InEndOfFrame = false;
			s_AssetDepth = 0;
			s_PendingDestroy.Clear();
			foreach (var go in s_Objects.ToArray())
				if ((object)go.transform.m_Parent == null)
					DestroyNow(go);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			Resources.Clear();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
		}

		// Inside this scope every new GameObject is an asset (a prefab): it gets no messages and is not in the scene.
		public static IDisposable BuildAsset()
		{
			s_AssetDepth++;
			return new AssetScope();
		}

		sealed class AssetScope : IDisposable
		{
			bool m_Disposed;

			public void Dispose()
			{
				if (!m_Disposed)
					s_AssetDepth--;
				m_Disposed = true;
			}
		}

		public static void SendMessageToAll(string message, params object[] args)
		{
			foreach (var b in s_Behaviours.ToArray())
				if (!b.m_Destroyed && b.m_Awoken && !b.m_GameObject.m_IsAsset && b.m_GameObject.activeInHierarchy)
					Send(b, message, args);
		}

		internal static IEnumerable<Component> LiveComponents()
		{
			foreach (var go in s_Objects.ToArray())
				if (!go.m_Destroyed && !go.m_IsAsset && go.activeInHierarchy)
					foreach (var c in go.m_Components.ToArray())
						yield return c;
		}

		static MethodInfo FindMessage(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			if (s_Messages.TryGetValue(key, out var found))
				return found;
			for (var t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc)
					{
						found = m;
						break;
					}
			return s_Messages[key] = found;
		}

		// Calls a message by name if the object's class has it; an exception is printed and the caller goes on.
		internal static object Send(Object target, string message, params object[] args)
		{
			var m = FindMessage(target.GetType(), message, args.Length);
			if (m == null)
				return null;
			try
			{
				return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		static void Broadcast(string message)
		{
			foreach (var b in s_Behaviours.ToArray())
				if (b.m_Started && b.m_OnEnableCalled && !b.m_Destroyed)
					Send(b, message);
		}

		static void RunStarts()
		{
			foreach (var b in s_Behaviours.ToArray())
				if (!b.m_Started && b.m_OnEnableCalled && !b.m_Destroyed)
				{
					b.m_Started = true;
					if (Send(b, "Start") is IEnumerator routine)
						StartCoroutine(b, routine);
				}
		}

		// Awake once, then OnEnable if enabled: for a behaviour whose object is active in the scene.
		internal static void Wake(MonoBehaviour b)
		{
			var go = b.m_GameObject;
			if (go.m_IsAsset || b.m_Destroyed)
				return;
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				Send(b, "Awake");
			}
			if (b.m_Enabled && !b.m_OnEnableCalled && !b.m_Destroyed && go.activeInHierarchy)
			{
				b.m_OnEnableCalled = true;
				Send(b, "OnEnable");
			}
		}

		internal static void Activate(GameObject go)
		{
			if (go.m_IsAsset || go.m_Destroyed)
				return;
			foreach (var c in go.m_Components.ToArray())
				if (c is MonoBehaviour b && go.activeInHierarchy)
					Wake(b);
			foreach (var t in go.transform.m_Children.ToArray())
				if (t.m_GameObject.m_ActiveSelf && go.activeInHierarchy)
					Activate(t.m_GameObject);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
				if (c is MonoBehaviour b)
					Disable(b);
			foreach (var t in go.transform.m_Children.ToArray())
				if (t.m_GameObject.m_ActiveSelf)
					Deactivate(t.m_GameObject);
		}

		static void Disable(MonoBehaviour b)
		{
			StopCoroutines(b);
			SendOnDisable(b);
		}

		// OnDisable, if it had OnEnable.
		static void SendOnDisable(MonoBehaviour b)
		{
			if (b.m_OnEnableCalled)
			{
				b.m_OnEnableCalled = false;
				Send(b, "OnDisable");
			}
		}

		internal static void EnabledChanged(MonoBehaviour b)
		{
			if (b.m_Enabled)
			{
				if ((object)b.m_GameObject != null && b.m_GameObject.activeInHierarchy)
					Wake(b);
			}
			else
				SendOnDisable(b);
		}

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.m_Destroyed)
				return;
			if (o is GameObject go)
			{
				if (go.activeInHierarchy)
					Deactivate(go);
				var p = go.transform.m_Parent;
				if ((object)p != null)
					p.m_Children.Remove(go.transform);
				Finish(go);
			}
			else if (o is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (o is Component c)
			{
				if (c is MonoBehaviour b)
					SendOnDestroy(b);
				c.m_GameObject.m_Components.Remove(c);
				c.m_Destroyed = true;
			}
			else
				o.m_Destroyed = true;
		}

		static void Finish(GameObject go)
		{
			go.m_Destroyed = true;
			foreach (var c in go.m_Components.ToArray())
			{
				if (c is MonoBehaviour b)
					SendOnDestroy(b);
				c.m_Destroyed = true;
			}
			foreach (var t in go.transform.m_Children.ToArray())
				Finish(t.m_GameObject);
		}

		// A behaviour going away: its coroutines stop, OnDisable if it had OnEnable (a destroyed object's were already
		// disabled), OnDestroy if it had Awake.
		static void SendOnDestroy(MonoBehaviour b)
		{
			Disable(b);
			if (b.m_Awoken)
				Send(b, "OnDestroy");
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = owner, m_Routine = routine };
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var co in s_Coroutines)
				if (ReferenceEquals(co.m_Owner, owner))
					co.m_Done = true;
		}

		// Runs a coroutine to its next yield and records what it waits for.
		static void Step(Coroutine co)
		{
			bool more;
			try
			{
				more = co.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more || co.m_Done)
			{
				co.m_Done = true;
				return;
			}
			object y = co.m_Routine.Current;
			co.m_WaitFrame = Time.frameCount + 1;
			if (y is IEnumerator nested)
				y = StartCoroutine(co.m_Owner, nested);
			else if (y is WaitForSeconds w)
				co.m_WaitUntil = Time.s_Time + w.m_Seconds;
			else if (y is WaitForEndOfFrame && s_InFrame && !s_InEndOfFrame)
				co.m_WaitFrame = Time.frameCount;
			co.m_Wait = y;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in s_Coroutines.ToArray())
			{
				if (co.m_Done)
					continue;
				if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy)
				{
					co.m_Done = true;
					continue;
				}
				if (Time.frameCount < co.m_WaitFrame || (co.m_Wait is WaitForEndOfFrame) != endOfFrame)
					continue;
				bool ready = co.m_Wait is WaitForSeconds ? Time.s_Time >= co.m_WaitUntil
					: co.m_Wait is Coroutine inner ? inner.m_Done
					: co.m_Wait is AsyncOperation op ? op.isDone
					: true;
				if (ready)
					Step(co);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}
	}
}

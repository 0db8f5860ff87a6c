// Stand-in for Unity's UnityEngine.Animation: animates nothing. Play(name) plays that clip's state, which counts as playing
// until its length (1 s unless set: this["clip"].length = ...) has passed in scaled time at its speed; states are kept by name.
// While a clip plays, its events (this["clip"].clip.AddEvent) call their function on the object's scripts once their time
// is reached. With playAutomatically, enabling the object plays clip. A MonoBehaviour here, so that the player loop runs it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : MonoBehaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		AnimationState playing;
		float playStartTime;
		float eventsFiredTo;

		public AnimationClip clip;
		public bool playAutomatically = true;

		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out AnimationState state))
				{
					states[name] = state = new AnimationState { name = name };
					state.clip.name = name;
				}
				return state;
			}
		}

		public bool isPlaying => playing != null && (Time.time - playStartTime) * playing.speed < playing.length;

		public bool Play(string name)
		{
			playing = this[name];
			playing.enabled = true;
			playing.weight = 1f;
			playing.time = 0f;
			playStartTime = Time.time;
			eventsFiredTo = -1f;
			return true;
		}

		public void Stop()
		{
			if (playing != null) playing.enabled = false;
			playing = null;
		}

		public void Sample() { }

		void OnEnable()
		{
			if (playAutomatically && clip != null) Play(clip.name);
		}

		void OnDisable()
		{
			Stop();
		}

		// Fires the events passed since the last frame.
		void Update()
		{
			if (playing == null || playing.speed == 0f) return;
			float to = Mathf.Min((Time.time - playStartTime) * playing.speed, playing.length);
			SendEvents(playing, eventsFiredTo, to);
			eventsFiredTo = to;
		}

		// Fires the state's clip events timed after from and up to to, as a SendMessage to every script on the object;
		// it stops once an event stops the clip playing or plays another. (Not Unity's: the game fires a sampled clip's events by hand.)
		public void SendEvents(AnimationState state, float from, float to)
		{
			AnimationState wasPlaying = playing;
			foreach (AnimationEvent evt in state.clip.events)
				if (evt.time > from && evt.time <= to)
					foreach (Component c in gameObject.GetComponents<Component>())
						if (c is MonoBehaviour b && b != this && b.isActiveAndEnabled && playing == wasPlaying)
							Engine.Send(b, evt.functionName);
		}
	}
}

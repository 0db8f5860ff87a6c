// Stand-in for Unity's UnityEngine.Animation: animates nothing. Play(name) plays that clip's state, which counts as playing
// until its length (1 s unless set: this["clip"].length = ...) has passed in scaled time at its speed; states are kept by name.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		AnimationState playing;
		float playStartTime;

		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out AnimationState state)) states[name] = state = new AnimationState { name = name };
				return state;
			}
		}

		public string clipName => playing?.name;

		public bool isPlaying => playing != null && (Time.time - playStartTime) * playing.speed < playing.length;

		public bool Play(string name)
		{
			playing = this[name];
			playing.enabled = true;
			playing.weight = 1f;
			playing.time = 0f;
			playStartTime = Time.time;
			return true;
		}

		public void Stop()
		{
			if (playing != null) playing.enabled = false;
			playing = null;
		}

		public void Sample() { }
	}
}

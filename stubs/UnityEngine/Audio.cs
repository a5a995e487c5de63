// Stand-in for the Unity engine (UnityEngine): not Unity's code; just enough for the game's scripts to run.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		float len;
		int sampleCount, channelCount, rate;
		AudioClip() { }
		public float length { get { return len; } }
		public int channels { get { return channelCount; } }
		public int frequency { get { return rate; } }
		/// <summary>
		/// The stream argument is ignored in this stub; in Unity it makes the clip stream its PCM
		/// data.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, sampleCount = lengthSamples, channelCount = channels, rate = frequency, len = frequency > 0 ? (float)lengthSamples / frequency : 0 };
		}
	}

	// Nothing is heard: playback is a clock that advances with the frames up to clip.length.
	public class AudioSource : Behaviour
	{
		AudioClip c;
		float t;
		bool playing;
		internal bool activated;
		public AudioClip clip
		{
			get { return c; }
			set
			{
				if (ReferenceEquals(c, value))
					return;
				c = value;
				playing = false;
				t = 0;
			}
		}
		public float volume { get; set; } = 1;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get { return playing; } }
		public float time { get { return t; } set { t = c == null ? 0 : Mathf.Clamp(value, 0, c.length); } }
		public void Play()
		{
			if (c == null)
				return;
			if (t >= c.length)
				t = 0;
			playing = true;
		}
		public void Stop()
		{
			playing = false;
			t = 0;
		}
		internal void OnActivate()
		{
			activated = true;
			if (isEnabled && playOnAwake && c != null)
				Play();
		}
		internal void OnDeactivate()
		{
			activated = false;
			playing = false;
		}
		internal void Advance(float dt)
		{
			if (!playing || !isActiveAndEnabled)
				return;
			t += dt;
			if (t < c.length)
				return;
			if (loop && c.length > 0)
				t %= c.length;
			else
				Stop();
		}
		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			base.CopyFrom(src, map);
			var s = (AudioSource)src;
			c = s.c;
			volume = s.volume;
			loop = s.loop;
			playOnAwake = s.playOnAwake;
		}
	}
}

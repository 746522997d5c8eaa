// Stand-in for the Unity engine's audio (AudioClip, AudioSource, AudioSettings) and the phone's speaker:
// mixes nothing, prints "Audio: <clip> pitch <p>" when a source starts sounding and plays it for
// clip.length / pitch seconds of frame time.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		int samples, channels, frequency;
		float[] data;

		public float length {
			get { return samples / (float)frequency; }
		}

		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
		}

		public bool SetData (float[] data, int offsetSamples) {
			Array.Copy (data, 0, this.data, offsetSamples * channels, data.Length);
			return true;
		}
	}

	// The device's output rate, which the host may set.
	public static class AudioSettings
	{
		public static int outputSampleRate = 44100;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		float wait = -1f, left;

		public AudioSource () {
			Player.sources.Add (this);
		}

		public bool isPlaying {
			get { return wait >= 0 || left > 0; }
		}

		public void Play () {
			wait = -1f;
			Console.WriteLine ("Audio: " + clip.name + " pitch " + pitch);
			left = clip.length / pitch;
		}

		public void PlayDelayed (float delay) {
			wait = delay;
		}

		internal void Tick (float deltaTime) {
			if (wait < 0) {
				left -= deltaTime;
			} else if ((wait -= deltaTime) < 0) {
				Play ();
			}
		}
	}
}

// Stand-in for Unity's AudioClip, AudioSource, ParticleSystem and Texture2D: they keep time and state, nothing is heard or drawn.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;

		// Host-facing: a blank clip of that length.
		public static AudioClip Create(string name, float length)
		{
			return new AudioClip { name = name, length = length };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		float playStart = float.NegativeInfinity;

		public bool isPlaying
		{
			get { return clip != null && Time.time < playStart + clip.length; }
		}

		public void Play()
		{
			playStart = Time.time;
		}

		public void Stop()
		{
			playStart = float.NegativeInfinity;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class Texture2D : Object
	{
	}
}

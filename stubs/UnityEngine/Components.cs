// Stands in for Unity's built-in components the game touches: AudioSource, AudioListener,
// Animation, Animator, Camera, Collider, BoxCollider and ParticleSystem.
// Nothing is heard or drawn: an AudioSource plays its clip for the clip's length in game time
// (Time.time); the Animation, Animator and ParticleSystem of placeholder objects hold no clips or
// particles, so they have nothing to play.
using System.Text;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		AudioClip m_Clip;
		bool m_Playing;
		// Position in the clip when playback (re)started at m_StartTime, or where it rests.
		float m_Offset;
		float m_StartTime;

		public float volume { get; set; } = 1f;

		public bool loop { get; set; }

		// Changing the clip stops the source.
		public AudioClip clip
		{
			get { return m_Clip; }
			set
			{
				Stop();
				m_Clip = value;
			}
		}

		public bool isPlaying
		{
			get
			{
				Advance();
				return m_Playing;
			}
		}

		// The playback position in seconds.
		public float time
		{
			get
			{
				Advance();
				if (!m_Playing)
				{
					return m_Offset;
				}
				float position = m_Offset + (Time.time - m_StartTime);
				if (loop && m_Clip.length > 0f)
				{
					position %= m_Clip.length;
				}
				return position;
			}
			set
			{
				m_Offset = value;
				m_StartTime = Time.time;
			}
		}

		// Ends playback once a clip that does not loop has run out.
		void Advance()
		{
			if (m_Playing && (m_Clip == null || (!loop && m_Offset + (Time.time - m_StartTime) >= m_Clip.length)))
			{
				m_Playing = false;
				m_Offset = 0f;
			}
		}

		// Starts from the set time (from the start when it was playing already); resumes after Pause.
		public void Play()
		{
			if (m_Clip == null)
			{
				return;
			}
			Advance();
			if (m_Playing)
			{
				m_Offset = 0f;
			}
			m_Playing = true;
			m_StartTime = Time.time;
		}

		public void Pause()
		{
			if (isPlaying)
			{
				m_Offset = time;
				m_Playing = false;
			}
		}

		public void Stop()
		{
			m_Playing = false;
			m_Offset = 0f;
		}
	}

	public class AudioListener : Behaviour
	{
	}

	public class Camera : Behaviour
	{
		public float depth { get; set; }
	}

	// Holds no clips: Play finds none to play.
	public class Animation : Behaviour
	{
		public bool isPlaying { get { return false; } }

		public bool Play(string animation)
		{
			return false;
		}

		public void Stop()
		{
		}
	}

	// Has no states to move through; it keeps what it is told.
	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1f;

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
		}

		public void StopPlayback()
		{
		}

		// The CRC-32 of the name, as Unity computes it.
		public static int StringToHash(string name)
		{
			return (int)Crc32.Compute(Encoding.UTF8.GetBytes(name));
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;
	}

	// Emits nothing, so a played system is done at once.
	public class ParticleSystem : Component
	{
		public bool isPlaying { get { return false; } }

		public void Play()
		{
		}
	}
}

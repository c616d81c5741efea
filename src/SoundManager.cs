/*
 * Plays background music, sound effects and voice clips through AudioSource components that a
 * persistent singleton adds to its own GameObject. Clips are loaded by name through
 * AssetBundleManager into three capped caches that evict the least recently used entry. Play calls
 * work only for names already cached, so a Load or LoadAsync call must finish first; the
 * isBgmLoaded, isSeLoaded and isVoiceLoaded flags report when a started load completes. Music has
 * two tracks so a CROSS play can fade one out while fading the other in. Fade coroutines are
 * stored so later calls can stop, pause, resume or replace them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
	/// <summary>
	/// MAX is the track count Awake allocates (2). DEFULT replaces the clip on the active track;
	/// CROSS moves playback to the other track.
	/// </summary>
	public enum eBgmType
	{
		DEFULT = 0,
		CROSS,
		MAX
	}

	/// <summary>
	/// One music AudioSource plus its running fade. BgmFadeInOut reads fadeType every frame to pick
	/// the direction and to decide whether to stop the source when the fade ends.
	/// </summary>
	public class BgmTrack
	{
		public AudioSource source = null;

		public IEnumerator fadeCoroutine = null;

		//0：フェードなし 1：フェードイン -1：フェードアウト
		public int fadeType = 0;
		
		public int	state = 0;

		public BgmTrack()
		{
			this.source			= null;

			this.fadeCoroutine	= null;
			this.fadeType		= 0;

			this.state			= 0;
		}
	}

	/// <summary>
	/// Direction of the voice fade; Unknown means no voice fade is running.
	/// </summary>
	private enum eInOut
	{
		IN = 0,
		OUT,
		Unknown
	}
	
	private BgmTrack[]			m_BgmTrack;
	/// <summary>
	/// Index, 0 or 1, of the track that DEFULT plays, StopBGM, the pause methods and IsPlayingBGM
	/// act on. Only a CROSS play changes it, through 1 - m_BgmActive.
	/// </summary>
	private int					m_BgmActive;
	
	/// <summary>
	/// Cap on SE sources; PlaySE adds sources lazily until the list reaches this count.
	/// </summary>
	public int					m_iMaxSE = 20;
	private List<AudioSource>	m_SeSources;
	
	private AudioSource			m_VoiceSource;

	/// <summary>
	/// Target music volume, read each frame by a fade that has no fixed start volume.
	/// SetVolumeBgmSe and PlaySE also apply it to SE sources.
	/// </summary>
	private float				m_BgmVolume = 1.0f;

	private eInOut				m_VoiceFadeType = eInOut.Unknown;
	/// <summary>
	/// Kept so stop, pause and replay calls can stop or restart the same enumerator.
	/// </summary>
	private IEnumerator			m_VoiceFadeCoroutine = null;

	private float				m_VoiceVolume = 1.0f;

	/// <summary>
	/// time holds Time.realtimeSinceStartup of the last add or load request for that name; AddCache
	/// evicts the entry with the smallest time.
	/// </summary>
	class SoundCache
	{
		public AudioClip clip;
		public float time;
		public SoundCache(AudioClip tClip, float tTime)
		{
			clip = tClip;
			time = tTime;
		}
	}
	
	private Dictionary<string, SoundCache>	m_BgmCache;
	private int								m_BgmCacheMax = 4;
	
	private Dictionary<string, SoundCache>	m_SeCache;
	private int								m_SeCacheMax = 16;

	private Dictionary<string, SoundCache>	m_VoiceCache;
	private int								m_VoiceCacheMax = 8;
	/// <summary>
	/// Value SetVoiceCacheMaxDefault restores after voiceCacheMax has been changed.
	/// </summary>
	private int								m_VoiceCacheMaxDefault = 8;

	/// <summary>
	/// Flipped by PauseBGM on every call; PauseResetPlayBGM acts only while it is true.
	/// </summary>
	private		bool			m_bPause = false;

	public bool isBgmLoaded, isSeLoaded, isVoiceLoaded;


	/// <summary>
	/// Refreshes an existing entry, adds a new one if there is room, and otherwise removes the
	/// oldest entries one pass at a time until Count is below tMax. Example: tMax 4 with entries
	/// stamped 1, 2, 3 and 4, adding at time 5 removes the entry stamped 1 (Count 3), breaks,
	/// unloads unused assets and adds the new entry. When tMax has been lowered, several passes
	/// run.
	/// </summary>
	private void AddCache(string tName, AudioClip tClip, Dictionary<string, SoundCache> tCache, int tMax)
	{
		float tTime = Time.realtimeSinceStartup;
		
		//キーがあれば更新
		if (tCache.ContainsKey(tName)) 
		{
			tCache[tName].clip = tClip;
			tCache[tName].time = tTime;
			return;
		}
		
		//最大数以下ならキーを追加して完了
		if (tCache.Count < tMax) 
		{
			tCache.Add(tName, new SoundCache(tClip, tTime));
			return;
		}
		
		//古いものから消して空きを作る
		while (true) 
		{
			//一番古いものを探す
			string key = null;
			// Starting min at the current time means only entries stamped strictly earlier can be
			// picked as oldest.
			float min = tTime;
			foreach (KeyValuePair<string, SoundCache> pair in tCache) 
			{
				if (pair.Value.time < min) 
				{
					key = pair.Key;
					min = pair.Value.time;
				}
			}
			
			//一番古いものキャッシュを消す
			if (!string.IsNullOrEmpty(key)) 
			{
				// Removing the entry only drops the dictionary reference; the clip's memory is
				// freed by the UnloadUnusedAssets call after the loop, and only if nothing else
				// still references the clip.
				tCache.Remove(key);
			}
			
			//空いたらループを抜ける
			if (tCache.Count < tMax)
			{
				break;
			}
		}
		
		//未使用のAssetを開放
		Resources.UnloadUnusedAssets();
		//キーを追加して完了
		tCache.Add(tName, new SoundCache(tClip, tTime));
	}
	
	public int voiceCacheMax
	{
		get { return m_VoiceCacheMax; }
		// A new cap affects only later AddCache calls; entries above a lowered cap stay until the
		// next new name is inserted.
		set { m_VoiceCacheMax = value; }
	}
	
	public void SetVoiceCacheMaxDefault()
	{
		m_VoiceCacheMax = m_VoiceCacheMaxDefault;
	}
	
	/// <summary>
	/// A duplicate instance destroys only this component, not its GameObject. The surviving
	/// instance builds every source and cache here, and every other method depends on them. SE
	/// sources are created later by PlaySE.
	/// </summary>
	public void Awake ()
	{	
		if (this != SingletonMonoBehaviour<SoundManager>.Instance) 
		{
			Destroy (this);
			return;
		}
		
		DontDestroyOnLoad (this.gameObject);
		// All returns true for an empty array, so a listener is added both when none exists and
		// when every existing one is disabled.
		if (FindObjectsOfType (typeof (AudioListener)).All (o => !((AudioListener)o).enabled))
		{
			this.gameObject.AddComponent<AudioListener> ();
		}
		
		int iBgmMax = (int)(eBgmType.MAX);				//BGMは2つ用意
		m_BgmActive = 0;
		m_BgmTrack = new BgmTrack[iBgmMax];
		for (int i = 0; i < iBgmMax; i++)
		{
			m_BgmTrack[i] = new BgmTrack();
			m_BgmTrack[i].source = this.gameObject.AddComponent<AudioSource> ();
		}
		
		m_SeSources = new List<AudioSource>();
		m_VoiceSource = this.gameObject.AddComponent<AudioSource> ();
		
		m_BgmCache = new Dictionary<string, SoundCache>();
		m_SeCache = new Dictionary<string, SoundCache>();
		m_VoiceCache = new Dictionary<string, SoundCache>();
	}
	
	
	#region BGM関係
	/// <summary>
	/// A name that is not cached returns silently. Volume comes from the user's iBgmVol on a 0 to
	/// 100 scale, so 80 gives 0.8. When fTime is above zero the track starts at volume 0 and fades
	/// in over fTime seconds.
	/// </summary>
	public void PlayBGM(string tName, bool bLoop = false, float fTime = 0f, eBgmType type = eBgmType.DEFULT)
	{
		Debug.LogWarning("-----サウンドマネージャでＢＧＭを鳴らす:" + tName + " Type:" + type);
		
		if(!m_BgmCache.ContainsKey(tName))
			return;

		if (type == eBgmType.DEFULT) 
		{
			BgmTrack tBgmTrack = m_BgmTrack [m_BgmActive];

			if (tBgmTrack.source.clip != null && tBgmTrack.source.isPlaying) 
			{
				if (tBgmTrack.source.clip == m_BgmCache[tName].clip) 
				{
					// Only a fade-out is cancelled and snapped back to full volume; a running
					// fade-in on the same clip is left to finish.
					if(tBgmTrack.fadeCoroutine != null && tBgmTrack.fadeType == -1)
					{
						StopCoroutine(tBgmTrack.fadeCoroutine);
						tBgmTrack.fadeCoroutine	= null;
						tBgmTrack.fadeType		= 0;
						
						m_BgmVolume				= SingletonMonoBehaviour<Applications>.Instance.AppUserData.iBgmVol / 100.0f;
						tBgmTrack.source.volume	= m_BgmVolume;
					}
					
					return;
				}

			// A fade left running on this track would keep changing the new clip's volume, or stop
			// it when the fade-out ends.
			if(tBgmTrack.fadeCoroutine != null)
					{
						StopCoroutine(tBgmTrack.fadeCoroutine);
						tBgmTrack.fadeCoroutine = null;
						tBgmTrack.fadeType = 0;
					}
			if (tBgmTrack.source.clip != null) 
				{
					tBgmTrack.source.Stop ();
					tBgmTrack.source.clip = null;
				}
			}
			
			tBgmTrack.source.clip = m_BgmCache [tName].clip;
			m_BgmVolume				= SingletonMonoBehaviour<Applications>.Instance.AppUserData.iBgmVol / 100.0f;
			
			if(fTime > 0.0f)	
			{
				tBgmTrack.source.volume = 0f;	
			}
			else
			{
				tBgmTrack.source.volume = m_BgmVolume;	
			}
			
			tBgmTrack.source.Play ();
			// Setting fadeType to 1 first makes BgmFadeInOut invert its falling curve into a rise
			// from 0 to m_BgmVolume.
			tBgmTrack.source.loop = bLoop;

			if(fTime > 0.0f)
			{
				tBgmTrack.fadeType = 1;
				
				tBgmTrack.fadeCoroutine = BgmFadeInOut(tBgmTrack, fTime, -1);
				StartCoroutine(tBgmTrack.fadeCoroutine);
			}
		} 
		else 
		{
			// If the active track is playing, it is stopped or faded out, the active index flips
			// and the other track is cleared before the new clip starts there. If the active track
			// is silent, the clip plays on it and no flip happens.
			BgmTrack tBgmTrack = m_BgmTrack [m_BgmActive];
			if (tBgmTrack.source.isPlaying) 
			{
				if(tBgmTrack.fadeCoroutine == null)
				{
					// An fTime of 0 cuts the outgoing track at once instead of fading it.
					if(fTime == 0f)
					{
						tBgmTrack.source.Stop();
						tBgmTrack.source.clip = null;
					}
					else
					{
						tBgmTrack.fadeType = -1;
						
						tBgmTrack.fadeCoroutine = BgmFadeInOut(tBgmTrack, fTime, -1);
						StartCoroutine(tBgmTrack.fadeCoroutine);
					}
				}
				else if(tBgmTrack.fadeType == 1)
				{
					StopCoroutine(tBgmTrack.fadeCoroutine);
					tBgmTrack.fadeCoroutine = null;
					tBgmTrack.fadeType = 0;
					
					tBgmTrack.fadeType = -1;
					
					// Passing the current volume makes the fade-out start where the fade-in had
					// reached, for example from 0.3 down to 0, instead of jumping to m_BgmVolume.
					tBgmTrack.fadeCoroutine = BgmFadeInOut(tBgmTrack, fTime, tBgmTrack.source.volume);
					StartCoroutine(tBgmTrack.fadeCoroutine);
				}

				m_BgmActive = 1 - m_BgmActive;

				tBgmTrack = m_BgmTrack [m_BgmActive];

 				// The other track may still hold a fade from an earlier crossfade; stopping it
 				// keeps that fade from ending by stopping the new clip.
 				if(tBgmTrack.fadeCoroutine != null)
 				{
 					StopCoroutine(tBgmTrack.fadeCoroutine);
 					tBgmTrack.fadeCoroutine = null;
 					tBgmTrack.fadeType = 0;
 				}
				if (tBgmTrack.source.clip != null) 
				{
					tBgmTrack.source.Stop ();
					tBgmTrack.source.clip = null;
				}
			}
			
			tBgmTrack.source.clip = m_BgmCache[tName].clip;
			m_BgmVolume				= SingletonMonoBehaviour<Applications>.Instance.AppUserData.iBgmVol / 100.0f;
			
			if(fTime > 0.0f)	
			{
				tBgmTrack.source.volume = 0f;	
			}
			else
			{
				tBgmTrack.source.volume = m_BgmVolume;	
			}

			tBgmTrack.source.Play ();
			tBgmTrack.source.loop = bLoop;
			
			Debug.LogWarning("●発音トラック:" + m_BgmActive + " " + tBgmTrack.source.clip.name);

			if(fTime > 0.0f)
			{
				tBgmTrack.fadeType = 1;
				
				tBgmTrack.fadeCoroutine = BgmFadeInOut(tBgmTrack, fTime, -1);
				StartCoroutine(tBgmTrack.fadeCoroutine);
			}
		}
	}
	
	/// <summary>
	/// Acts only on the active track. With fTime above zero, a running fade-out is left alone, a
	/// fade-in becomes a fade-out from its current volume, and otherwise a fade-out from
	/// m_BgmVolume starts.
	/// </summary>
	public void StopBGM(float fTime = 0f)
	{
		Debug.LogWarning("StopBGM");
		BgmTrack tBgmTrack = m_BgmTrack [m_BgmActive];

		if (tBgmTrack.source.clip == null) 
		{
			tBgmTrack.source.Stop ();

			if(tBgmTrack.fadeCoroutine != null)
			{
				StopCoroutine(tBgmTrack.fadeCoroutine);
				tBgmTrack.fadeCoroutine = null;
				tBgmTrack.fadeType = 0;
			}
			
			Debug.LogWarning("！！！！！！既にＢＧＭは停止されている");
			return;
		}
		
		if(fTime == 0f)
		{
			if(tBgmTrack.fadeCoroutine != null)
			{
				StopCoroutine(tBgmTrack.fadeCoroutine);
				tBgmTrack.fadeCoroutine = null;
				tBgmTrack.fadeType = 0;
			}
			tBgmTrack.source.Stop();
			tBgmTrack.source.clip = null;
		}
		else
		{
			if(tBgmTrack.fadeCoroutine != null)
			{
				if(tBgmTrack.fadeType == -1)
					return;
				
				StopCoroutine(tBgmTrack.fadeCoroutine);
				tBgmTrack.fadeCoroutine = null;
				tBgmTrack.fadeType = 0;
				
				tBgmTrack.fadeType = -1;
				
				tBgmTrack.fadeCoroutine = BgmFadeInOut(tBgmTrack, fTime, tBgmTrack.source.volume);
				StartCoroutine(tBgmTrack.fadeCoroutine);
				
				return;
			}
			
			Debug.LogWarning("-----サウンドマネージャでＢＧＭをフェードアウトさせる:" + fTime + " " + tBgmTrack.source.clip.name);
			tBgmTrack.fadeType = -1;
			
			tBgmTrack.fadeCoroutine = BgmFadeInOut(tBgmTrack, fTime, -1);
			StartCoroutine(tBgmTrack.fadeCoroutine);
		}
	}

	/// <summary>
	/// Each pass adds Time.fixedDeltaTime but yields a single rendered frame, so the length in real
	/// time depends on the frame rate. With the default fixed step of 0.02, a 1-second fade takes
	/// 50 frames. A tFadeVolume of -1 means the live m_BgmVolume is used as the base. When the fade
	/// ends, a fade-in only clears its state, while a fade-out also stops the source and clears its
	/// clip.
	/// </summary>
	private IEnumerator BgmFadeInOut(BgmTrack tBgmTrack, float fDuration, float tFadeVolume = -1)
	{
		if (tBgmTrack == null || tBgmTrack.source == null || tBgmTrack.source.clip == null)
		{
			yield break;
		}

		float fCurrentTime = 0f;

		while (fDuration > fCurrentTime)
		{
			fCurrentTime += Time.fixedDeltaTime;
			
			float tBgmVolume = m_BgmVolume;
			if(tFadeVolume != -1.0f)
				tBgmVolume = tFadeVolume;
			
			// The final step can push fCurrentTime past fDuration, making the product negative;
			// Clamp01 brings it to 0. Example: base 0.8 and a 1-second duration give 0.784 after
			// the first step.
			float fVolume = Mathf.Clamp01(tBgmVolume * (fDuration - fCurrentTime) / fDuration);
			
			if (fVolume < 0f)
			{
				fVolume = 0f;
			}
			else if (fVolume > tBgmVolume)
			{
				fVolume = tBgmVolume;
			}
			
			if (tBgmTrack.fadeType == 1) 
			{
				// A fade-in always rises toward m_BgmVolume, even when tFadeVolume was given. In
				// the example above, the first step gives 0.8 - 0.784 = 0.016.
				fVolume = m_BgmVolume - fVolume;
			}
			
			tBgmTrack.source.volume = fVolume;
			
			yield return null;
		}
		
		// Clearing the state lets later calls see that no fade is running.
		if (tBgmTrack.fadeType == 1) 
		{
			tBgmTrack.fadeCoroutine = null;
			tBgmTrack.fadeType = 0;
		}
		
		//鳴らしているＢＧＭのクリップが停止用に指定されたクリップなら停止する
		//もし停止予定ではない別のＢＧＭが鳴っていたら停止しない
		if (tBgmTrack.fadeType == -1) 
		{
			Debug.LogWarning("-----フェードアウトでＢＧＭを停止させました:" + tBgmTrack.source.clip.name);
			tBgmTrack.source.Stop ();
			tBgmTrack.source.clip = null;
			
			tBgmTrack.fadeCoroutine = null;
			tBgmTrack.fadeType = 0;
		}
	}
	
	/// <summary>
	/// Toggles between pause and resume. Restarting the stored enumerator continues the fade from
	/// its last yield rather than from the beginning.
	/// </summary>
	public void PauseBGM()
	{
		Debug.LogWarning("PauseBGM");
		BgmTrack tBgmTrack = m_BgmTrack [m_BgmActive];
		
		if(m_bPause)
		{
			tBgmTrack.source.Play();
			
			if(tBgmTrack.fadeCoroutine != null)
			{
				StartCoroutine(tBgmTrack.fadeCoroutine);
			}
		}
		else
		{
			if(tBgmTrack.fadeCoroutine != null)
			{
				StopCoroutine(tBgmTrack.fadeCoroutine);
			}
			tBgmTrack.source.Pause();
		}
		m_bPause = (m_bPause == true) ? false : true;
	}
	
	/// <summary>
	/// Resumes only when paused; unlike PauseBGM it never pauses.
	/// </summary>
	public void PauseResetPlayBGM()
	{
		Debug.LogWarning("PauseResetPlayBGM");
		
		if(m_bPause == false)
			return;
		
		BgmTrack tBgmTrack = m_BgmTrack [m_BgmActive];
		
		tBgmTrack.source.Play();
		
		if(tBgmTrack.fadeCoroutine != null)
		{
			StartCoroutine(tBgmTrack.fadeCoroutine);
		}
		
		m_bPause = false;
	}
	
	/// <summary>
	/// Checks only the active track, so an outgoing track still fading after a CROSS play is not
	/// counted. A paused source reports false.
	/// </summary>
	public bool IsPlayingBGM()
	{
		BgmTrack tBgmTrack = m_BgmTrack [m_BgmActive];
		return tBgmTrack.source.isPlaying;
	}
	
	/// <summary>
	/// A cache hit only refreshes the timestamp and does not set isBgmLoaded. On a miss, the
	/// coroutine waits for AssetBundleManager.Load to fill tData[0], then caches the clip and sets
	/// the flag.
	/// </summary>
	public IEnumerator LoadBGM(string tName)
	{
		//キャッシュにあればキャッシュを使用
		if (m_BgmCache.ContainsKey(tName)) 
		{
			m_BgmCache[tName].time = Time.realtimeSinceStartup;
			yield break;
		}

		// A coroutine cannot return a value, so Load passes the clip back through this one-element
		// array.
		AudioClip[] tData = new AudioClip[1];
		yield return StartCoroutine(AssetBundleManager.Load<AudioClip>(tName, tData, false, false));
		
		AddCache(tName, tData [0], m_BgmCache, m_BgmCacheMax);
		isBgmLoaded = true;
	}

	/// <summary>
	/// Returns true at once on a cache hit. On a miss it returns false and starts LoadBGM; the
	/// caller then polls isBgmLoaded.
	/// </summary>
	public bool LoadBGMAsync(string tName)
	{
		//キャッシュにあればキャッシュを使用
		if (m_BgmCache.ContainsKey(tName)) 
		{
			m_BgmCache[tName].time = Time.realtimeSinceStartup;
			isBgmLoaded = true;
			return isBgmLoaded;
		}
		isBgmLoaded = false;
		StartCoroutine(LoadBGM(tName));
		return isBgmLoaded;
	}

	/// <summary>
	/// Removing a name does not stop a track that is already playing its clip.
	/// </summary>
	public void ClearBGM(string strName)
	{
		if (m_BgmCache.ContainsKey (strName))
		{
			m_BgmCache.Remove (strName);
		}
	}
	
	public void ClearAllBGM()
	{
		m_BgmCache.Clear ();
	}
	
	/// <summary>
	/// The value is not written to user data, and PlayBGM and PlaySE overwrite m_BgmVolume from
	/// iBgmVol. A running fade without a fixed start volume picks up the new value on its next
	/// frame.
	/// </summary>
	public void SetVolumeBgmSe(float fVolume)
	{
		BgmTrack tBgmTrack = null;
		AudioSource tBgmSource = null;
		
		tBgmTrack = m_BgmTrack[m_BgmActive];
		tBgmSource = tBgmTrack.source;
		
		m_BgmVolume = fVolume;
		if(tBgmSource.clip != null && tBgmSource.isPlaying && tBgmTrack.fadeCoroutine == null)
		{
			tBgmSource.volume = m_BgmVolume;
		}
		
		AudioSource tSeSource = null;
		
		for (int i = 0; i < m_SeSources.Count; i++)
		{
			tSeSource = m_SeSources[i];
			
			tSeSource.volume = m_BgmVolume;
		}
	}
	
	/// <summary>
	/// Returns the index of the source the SE plays on, and -1 when it can't play.
	/// New sources are created only up to m_iMaxSE.
	/// </summary>
	public int PlaySE(string seName)
	{
		// Sources are never removed from the list, so the returned index stays valid for
		// StopSE(int) and IsPlayingSE.
		int index = -1;
		
		if (!m_SeCache.ContainsKey(seName)) 
		{
			return index;
		}
		
		// Paused sources also report isPlaying false, so one may be taken over here.
		AudioSource source = m_SeSources.Where (s => !s.isPlaying).FirstOrDefault ();
		if(source == null)
		{
			if(m_SeSources.Count >= m_iMaxSE)
			{
				Debug.LogWarning("SE AudioSource is full");
				return index;
			}
			
			source = this.gameObject.AddComponent<AudioSource>();
			m_SeSources.Add(source);			
		}
		index = m_SeSources.IndexOf(source);
		
		source.clip = m_SeCache[seName].clip;
		// SE volume comes from the music setting, so iBgmVol 50 gives 0.5. It also overwrites
		// m_BgmVolume.
		m_BgmVolume = SingletonMonoBehaviour<Applications>.Instance.AppUserData.iBgmVol / 100.0f;
		source.volume = m_BgmVolume;
		source.Play();
		return index;
	}
	
	/// <summary>
	/// Stops every SE source; their clips stay assigned.
	/// </summary>
	public void StopSE()
	{
		m_SeSources.ForEach(s => 
		                    { 
			s.Stop(); 
		});
	}
	
	/// <summary>
	/// Stops each source holding that name's cached clip. The name must be cached, or the
	/// dictionary indexer throws KeyNotFoundException.
	/// </summary>
	public void StopSE(string strName)
	{
		foreach (AudioSource sc in m_SeSources)
		{
			if(sc.clip == m_SeCache[strName].clip)
			{
				sc.Stop();
			}
		}
	}

	/// <summary>
	/// iNum is an index returned by PlaySE; an index outside the list throws.
	/// </summary>
	public void StopSE(int iNum)
	{
		m_SeSources[iNum].Stop();
	}
	
	public bool IsPlayingSE(int iNum)
	{
		return m_SeSources[iNum].isPlaying;
	}
	
	/// <summary>
	/// Same cache-hit and load pattern as LoadBGM, inserting into the SE cache.
	/// </summary>
	public IEnumerator LoadSE(string tName)
	{
		if (m_SeCache.ContainsKey(tName))
		{
			m_SeCache[tName].time = Time.realtimeSinceStartup;
			yield break;
		}

		AudioClip[] tData = new AudioClip[1];
		yield return StartCoroutine(AssetBundleManager.Load<AudioClip>(tName, tData, false, false));
		
		AddCache(tName, tData[0], m_SeCache, m_SeCacheMax);
		isSeLoaded = true;
	}
	
	
	public bool LoadSEAsync(string tName)
	{
		if (m_SeCache.ContainsKey(tName))
		{
			m_SeCache[tName].time = Time.realtimeSinceStartup;
			isSeLoaded = true;
			return isSeLoaded;
		}
		isSeLoaded = false;
		StartCoroutine (LoadSE (tName));

		return isSeLoaded;
	}
	
	public void ClearSE(string strName)
	{
		if (m_SeCache.ContainsKey(strName))
		{
			m_SeCache.Remove (strName);
		}
	}
	
	public void ClearAllSE()
	{
		m_SeCache.Clear ();
	}
	
	#endregion

	#region Voice関係
	public int PlayVoice(string strName)
	{
		// iVoiceVol is on a 0 to 100 scale, like the music setting.
		return PlayVoiceSetVolume(strName, (SingletonMonoBehaviour<Applications>.Instance.AppUserData.iVoiceVol / 100.0f));
	}
	
	public int PlayVoiceSetVolume(string strName, float fVolume, float fTime = 0f)
	{
		// Every path returns 1, so the result does not show whether anything played.
		int iVoiceSe = 1;
		
		if (m_VoiceCache.ContainsKey(strName))
		{
			if(m_VoiceSource.clip != null && m_VoiceSource.isPlaying)
			{
				// Replaying the clip that is already sounding does not restart it or seek to
				// fTime. It only cancels a fade-out and applies fVolume.
				if (m_VoiceSource.clip == m_VoiceCache[strName].clip) 
				{
					if(m_VoiceFadeCoroutine != null && m_VoiceFadeType == eInOut.OUT)
					{
						StopCoroutine(m_VoiceFadeCoroutine);
						m_VoiceFadeCoroutine	= null;
						m_VoiceFadeType 		= eInOut.Unknown;
						
						m_VoiceVolume			= fVolume;
						m_VoiceSource.volume	= m_VoiceVolume;						
					}
					return iVoiceSe;
				}
				
				if(m_VoiceFadeCoroutine != null)
				{
					StopCoroutine(m_VoiceFadeCoroutine);
					m_VoiceFadeCoroutine = null;
					m_VoiceFadeType = eInOut.Unknown;
				}
				
				if (m_VoiceSource.clip != null) 
				{
					m_VoiceSource.Stop ();
					m_VoiceSource.clip = null;
				}
			}
			
			m_VoiceSource.clip = m_VoiceCache[strName].clip;
			m_VoiceVolume = fVolume;
			m_VoiceSource.volume = m_VoiceVolume;
			// Setting time before Play makes playback start fTime seconds into the clip.
			m_VoiceSource.time = fTime;

			m_VoiceSource.Play ();
		}
		else
		{
			return iVoiceSe;
		}
		
		return iVoiceSe;
	}	
	
	/// <summary>
	/// Uses the same curve as BgmFadeInOut, but takes its direction from the fade argument and
	/// reads m_VoiceVolume every frame. With tFlag false, the shared fade fields are left untouched
	/// after a fade-out.
	/// </summary>
	private IEnumerator VoiceFadeInOut(AudioSource source, float fDuration, eInOut fade, bool tFlag = true)
	{
		if (source == null || source.clip == null) 
		{
			m_VoiceFadeCoroutine	= null;
			m_VoiceFadeType			= eInOut.Unknown;
			
			yield break;
		}
		
		float fCurrentTime = 0f;
		
		while (fDuration > fCurrentTime) 
		{
			fCurrentTime += Time.fixedDeltaTime;
			
			// There is no Clamp01 here; the checks below keep the value between 0 and
			// m_VoiceVolume.
			float fVolume = m_VoiceVolume * (fDuration - fCurrentTime) / fDuration;

			if (fVolume < 0f) 
			{
				fVolume = 0;
			} 
			else if (fVolume > m_VoiceVolume) 
			{
				fVolume = m_VoiceVolume;
			}
			
			if (fade == eInOut.IN) {
				fVolume = m_VoiceVolume - fVolume;
			}
			
			source.volume = fVolume;
			
			yield return null;
		}
		
		//鳴らしているＶＯＩＣＥのクリップが停止用に指定されたクリップなら停止する
		//もし停止予定ではない別のＶＯＩＣＥが鳴っていたら停止しない
		if (fade == eInOut.OUT) 
		{
			Debug.LogWarning("-----フェードアウトでＶＯＩＣＥを停止させました:" + source.clip.name);
			source.Stop ();
			source.clip = null;

			if(tFlag == true)
			{
				m_VoiceFadeCoroutine	= null;
				m_VoiceFadeType			= eInOut.Unknown;
			}
		}
	}
	
	/// <summary>
	/// With fTime above zero, a running fade-out is kept; any other case starts a new fade-out from
	/// m_VoiceVolume and records it in the shared fields.
	/// </summary>
	public void StopVoice(float fTime = 0f)
	{
		AudioSource tVoiceSource = m_VoiceSource;
		
		if (tVoiceSource.clip == null) 
		{
			tVoiceSource.Stop ();
			
			if(m_VoiceFadeCoroutine != null)
			{
				StopCoroutine(m_VoiceFadeCoroutine);
				m_VoiceFadeCoroutine = null;
				m_VoiceFadeType = eInOut.Unknown;
			}
			
			Debug.LogWarning("！！！！！！既にＶＯＩＣＥは停止されている");
			return;
		}
		
		if(fTime == 0f)
		{
			if(m_VoiceFadeCoroutine != null)
			{
				StopCoroutine(m_VoiceFadeCoroutine);
				m_VoiceFadeCoroutine = null;
				m_VoiceFadeType = eInOut.Unknown;
			}
			tVoiceSource.Stop();
			tVoiceSource.clip = null;
		}
		else
		{
			if(m_VoiceFadeCoroutine != null && m_VoiceFadeType == eInOut.OUT)
				return;
			
			Debug.LogWarning("-----サウンドマネージャでＶＯＩＣＥをフェードアウトさせる:" + fTime + " " + tVoiceSource.clip.name);
			m_VoiceFadeCoroutine = VoiceFadeInOut(tVoiceSource, fTime, eInOut.OUT);
			m_VoiceFadeType = eInOut.OUT;
			StartCoroutine(m_VoiceFadeCoroutine);
		}
	}

	/// <summary>
	/// Same logic as StopVoice, but the caller can yield on this to wait until the fade-out has
	/// stopped the source.
	/// </summary>
	public IEnumerator StopVoiceWait(float fTime = 0f)
	{
		AudioSource tVoiceSource = m_VoiceSource;
		
		if (tVoiceSource.clip == null) 
		{
			tVoiceSource.Stop ();
			
			if(m_VoiceFadeCoroutine != null)
			{
				StopCoroutine(m_VoiceFadeCoroutine);
				m_VoiceFadeCoroutine = null;
				m_VoiceFadeType = eInOut.Unknown;
			}
			
			Debug.LogWarning("！！！！！！既にＶＯＩＣＥは停止されている");
			yield break;
		}
		
		if(fTime == 0f)
		{
			if(m_VoiceFadeCoroutine != null)
			{
				StopCoroutine(m_VoiceFadeCoroutine);
				m_VoiceFadeCoroutine = null;
				m_VoiceFadeType = eInOut.Unknown;
			}
			tVoiceSource.Stop();
			tVoiceSource.clip = null;
		}
		else
		{
			if(m_VoiceFadeCoroutine != null && m_VoiceFadeType == eInOut.OUT)
				yield break;
			
			Debug.LogWarning("-----サウンドマネージャでＶＯＩＣＥをフェードアウトさせる:" + fTime + " " + tVoiceSource.clip.name);
			m_VoiceFadeCoroutine = VoiceFadeInOut(tVoiceSource, fTime, eInOut.OUT);
			m_VoiceFadeType = eInOut.OUT;
			yield return StartCoroutine(m_VoiceFadeCoroutine);
		}
	}
	
	public bool IsPlayVoice()
	{
		AudioSource tVoiceSource = m_VoiceSource;
		
		return tVoiceSource.isPlaying;
	}
	
	/// <summary>
	/// Returns null when nothing is playing, including while paused.
	/// </summary>
	public string GetPlayingVoiceName()
	{
		AudioSource tVoiceSource = m_VoiceSource;
		
		if(tVoiceSource.isPlaying == false)
			return null;
		
		return tVoiceSource.clip.name;
	}
	
	/// <summary>
	/// Takes an explicit state instead of toggling. Resuming calls Play and restarts the stored
	/// fade enumerator from its last yield.
	/// </summary>
	public void PauseVoice(bool bPause)
	{
		AudioSource tVoiceSource = m_VoiceSource;
		
		if(bPause)
		{
			if(m_VoiceFadeCoroutine != null)
			{
				StopCoroutine(m_VoiceFadeCoroutine);
			}
			tVoiceSource.Pause();
		}
		else
		{
			tVoiceSource.Play();
			
			if(m_VoiceFadeCoroutine != null)
			{
				StartCoroutine(m_VoiceFadeCoroutine);
			}
		}
	}
	
	public AudioSource GetVoiceAudioSource()
	{
		return m_VoiceSource;
	}
	
	/// <summary>
	/// Returns null for a name that is not cached.
	/// </summary>
	public AudioClip GetVoiceAudioClip(string strName)
	{
		if (!m_VoiceCache.ContainsKey (strName))
			return null;
		return m_VoiceCache [strName].clip;
	}
	
	/// <summary>
	/// The cap passed to AddCache is m_VoiceCacheMax as it stands when the load finishes.
	/// </summary>
	public IEnumerator LoadVoice(string tName)
	{
		if (m_VoiceCache.ContainsKey (tName)) 
		{
			m_VoiceCache[tName].time = Time.realtimeSinceStartup;
			yield break;
		}
		
		AudioClip[] tData = new AudioClip[1];
		yield return StartCoroutine(AssetBundleManager.Load<AudioClip>(tName, tData, false, false));

		AddCache(tName, tData[0], m_VoiceCache, m_VoiceCacheMax);
		isVoiceLoaded = true;
	}
	
	public bool LoadVoiceAsync(string tName)
	{
		if (m_VoiceCache.ContainsKey (tName)) 
		{
			m_VoiceCache[tName].time = Time.realtimeSinceStartup;
			isVoiceLoaded = true;
			return isVoiceLoaded;
		}
		isVoiceLoaded = false;
		StartCoroutine(LoadVoice(tName));

		return isVoiceLoaded;
	}
	
	public void ClearVoice(string strName)
	{
		if (m_VoiceCache.ContainsKey(strName))
		{
			m_VoiceCache.Remove (strName);
		}
	}
	
	public void ClearAllVoice()
	{
		m_VoiceCache.Clear ();
	}
	
	/// <summary>
	/// A running fade picks up the new value through m_VoiceVolume on its next frame, so the
	/// source's volume is set directly only when no fade is active or the source is not playing.
	/// </summary>
	public void SetVolumeVoice(float fVolume)
	{
		AudioSource tVoiceSource = m_VoiceSource;
		
		m_VoiceVolume = fVolume;
		
		if(tVoiceSource.clip != null)
		{
			if(tVoiceSource.isPlaying == false || (tVoiceSource.isPlaying && m_VoiceFadeCoroutine == null))
			{
				tVoiceSource.volume = m_VoiceVolume;
			}
		}
	}
	#endregion
}

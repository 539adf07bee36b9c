/*
 * Keeps a singleton MonoBehaviour with five AudioSources and a table of clips keyed by sound name.
 * Init must run before playback so that names resolve to clips. getInstance returns s_Instance,
 * which only Awake sets, and calls GameUtil.getInstance first while it is still null.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {
	// トラック 0:BGM 1:ジングル 2-4:効果音
	private const int TRACK_NUM = 5;

	private static SoundManager s_Instance = null;

	private AudioSource[]	m_src;
	private Hashtable		m_clip = new Hashtable();

	/*********************************************************************/
	public static SoundManager getInstance() {
		if( s_Instance == null ) {
			GameUtil.getInstance();
		}
		return s_Instance;
	}
	void Awake() {
		s_Instance = this;
		m_src = new AudioSource[TRACK_NUM];
		for( int i = 0; i < TRACK_NUM; i++ ) {
			m_src[i] = gameObject.AddComponent<AudioSource>();
		}
	}
	// 音の読み込み（ファイルが無い音は無音）
	public void Init( string path, string[] sndlist, bool isStream ) {
		for( int i = 0; i < sndlist.Length; i++ ) {
			// A null path counts as empty, so the key alone is the resource path. A repeated name
			// keeps the clip loaded last.
			m_clip[ sndlist[i] ] = Resources.Load<AudioClip>( ( path ?? string.Empty ) + sndlist[i] );
		}
	}
	/*********************************************************************/
	public void BgmPlay( string name, bool isLoop = true ) {
		AudioSource src = m_src[GameUtil.TRACK_BGM];
		if( src.isPlaying && src.clip.name == name ) {
			return;	//同じBGMは鳴らし続ける
		}
		// An unknown name gives a null clip from the Hashtable, so nothing is heard.
		src.clip = (AudioClip)m_clip[name];
		src.loop = isLoop;
		src.Play();
	}
	public void BgmStop() {
		m_src[GameUtil.TRACK_BGM].Stop();
	}
	public void StopAll() {
		for( int i = 0; i < TRACK_NUM; i++ ) {
			m_src[i].Stop();
		}
	}
	public void SePlay( int track, string name ) {
		// A new effect replaces whatever is on that track, so overlapping effects need different
		// tracks. A track outside 0 to 4 throws.
		m_src[track].clip = (AudioClip)m_clip[name];
		m_src[track].loop = false;
		m_src[track].Play();
	}
	public void SeStop( int track ) {
		m_src[track].Stop();
	}
}

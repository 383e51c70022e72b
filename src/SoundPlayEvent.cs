/*
 * Plays one clip through the SoundManager when the object is enabled, either at once or after
 * m_StartWaitTime seconds counted down in Update, and stops that clip by name when the object is
 * disabled. If the clip or manager is missing when the object is enabled, a flag lets Start try
 * once more. With m_IsDestroy set, the object destroys itself once its sound player has stopped.
 */
using UnityEngine;

//--------------------------------------------------------.
//. 踏んだ時に操作する音のイベント
//--------------------------------------------------------.
public class SoundPlayEvent : MonoBehaviour {

	[Header("・再生する音")]
	public AudioClip	m_AudioClip;
	[Header("・ループするか")]
	public bool			m_IsLoop		= false;
	[Header("・フェードイン時間")]
	public float		m_FadeInTime	= 0.0f;
	[Header("・開始までの待機時間")]
	public float		m_StartWaitTime	= 0.0f;
	//---------------------------------------------------.
	//・再生後殺すか
	//---------------------------------------------------.
	[Header("・再生後殺すか")]
	public bool			m_IsDestroy = false;

	//---------------------------------------------------.
	//・SE用フラグ
	//---------------------------------------------------.
	private bool m_IsNotFindSoundManager = false;

	private SoundPlayer m_SoundPlayer = null;
	//--------------------------------------------------------.
	//. ゲーム開始
	//--------------------------------------------------------.
	void Start () {
		// When OnEnable ran before SoundManager existed, playback is retried once in Start; a
		// positive wait leaves it to Update, as in OnEnable.
		if ( true == m_IsNotFindSoundManager && m_StartWaitTime <= 0.0f )
		{
			PlaySE();
		}
	}
	
	//--------------------------------------------------------.
	//. 更新
	//--------------------------------------------------------.
	void Update () {
		//------------------------------.
		//. 再生し終わったら殺す
		//------------------------------.
		if ( true == m_IsDestroy )
		{
			// Destruction waits until PlaySE has returned a player; until then nothing is
			// destroyed.
			if ( m_SoundPlayer != null )
			{
				if ( m_SoundPlayer.IsPlay() == false )
				{
					Destroy( this.gameObject );
				}
			}
		}

		// The wait is used only once: it is zeroed when the clip plays, so a later re-enable plays
		// at once in OnEnable.
		if ( m_StartWaitTime > 0.0f )
		{
			m_StartWaitTime -= Time.deltaTime;
			if ( m_StartWaitTime < 0.0f )
			{
				m_StartWaitTime = 0.0f;
				PlaySE();
			}
		}
	}


	public void OnEnable()
	{
		if ( m_AudioClip != null && SoundManager.Instance != null )
		{
			if ( m_StartWaitTime > 0.0f )
			{
			}
			else
			{
				PlaySE();
			}
		}
		else
		{
			m_IsNotFindSoundManager = true;
		}
	}

	//--------------------------------------------------------.
	//. 無効になったら音を止める
	//--------------------------------------------------------.
	public void OnDisable()
	{
		if ( m_AudioClip != null )
		{
			if( SoundManager.Instance != null )
			{
				// Stops by the clip's name whether or not the clip was played.
				SoundManager.Instance.StopSE( m_AudioClip.name );
			}
		}
	}

	//-----------------------------------.
	//. Se再生
	//-----------------------------------.
	private void PlaySE()
	{
		if ( m_AudioClip != null )
		{
			if( SoundManager.Instance != null )
			{
				m_SoundPlayer = SoundManager.Instance.PlaySE( m_AudioClip, m_IsLoop, m_FadeInTime );
			}
		}
		// The flag clears after any attempt, even when nothing played, so Start does not play the
		// clip a second time.
		m_IsNotFindSoundManager = false;

	}

}

using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// ネズミ食べ物ミニゲームのギミッククラス
/// </summary>
public class GimmickMouse : MonoBehaviour
{
	[Header("・食べ物を置く位置")]
	public GameObject m_FoodPos;
	[Header("・正解の食べ物")]
	public ItemData.eTYPE_LIST m_AnsType;
	public GameObject m_FullObj;
	public GameObject m_ShadowObj;
	public float m_WaitTime;
	[Header("・食べるＳＥ")]
	public AudioClip m_EatSe;
	[Header("・成功ＳＥ")]
	public AudioClip m_SucSe;

	/// <summary>
	/// 状態遷移待機用ステップ
	/// </summary>
	private enum eSTEP_LIST : int
	{
		NONE = 0,
		START,
		WAIT,
		EAT,
		END,
	}
	private eSTEP_LIST m_eStep;

	/// <summary>
	/// アニメーター
	/// </summary>
	private Animator m_Animator;

	/// <summary>
	/// 成功判定格納用
	/// </summary>
	private bool m_IsSuc;

	/// <summary>
	/// 口を開けるアニメーションが終わったのかを格納
	/// </summary>
	private bool m_IsEatEnd;

	/// <summary>
	/// 時間格納用
	/// </summary>
	private float m_Time;

	/// <summary>
	/// 初期化
	/// </summary>
	void Start ()
	{
		m_Animator = GetComponent<Animator>();
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update ()
	{
		// START plays the eating sound and loads m_WaitTime; EAT starts the animation; END waits
		// for EventChangeObj before returning to NONE.
		switch(m_eStep)
		{
			case eSTEP_LIST.START:
				m_Time = m_WaitTime;
				SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(m_EatSe);
				m_eStep = eSTEP_LIST.WAIT;
				break;
			case eSTEP_LIST.WAIT:
				m_Time -= Time.deltaTime;
				if(m_Time < 0)
				{
					m_eStep = eSTEP_LIST.EAT;
				}
				break;
			case eSTEP_LIST.EAT:
				m_Animator.SetTrigger("EatTrigger");
				m_eStep = eSTEP_LIST.END;
				break;
			case eSTEP_LIST.END:
				if(m_IsEatEnd)
				{
					m_eStep = eSTEP_LIST.NONE;
				}
				break;
		}
	}

	/// <summary>
	/// 食べ始め
	/// </summary>
	/// <param name="isSuc"></param>
	public void StartEat(bool isSuc)
	{
		//食べ関連の状態を初期化し、STEPを開始させる
		m_IsEatEnd = false;
		m_IsSuc = isSuc;
		m_eStep = eSTEP_LIST.START;
	}

	/// <summary>
	/// オブジェクトの表示切替イベント
	/// </summary>
	public void EventChangeObj()
	{
		//食べるアニメーションの口が開くフレームで、完成したObjを表示する
		if (m_IsSuc)
		{
			m_FullObj.SetActive(true);
			//SE再生
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(m_SucSe);
		}
		m_IsEatEnd = true;
	}

	/// <summary>
	/// 食べ物削除イベント
	/// </summary>
	public void EventDelete()
	{
		//食べるアニメーションの口閉じタイミングできえるようにしている
		if(m_IsSuc)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// 食べられる状態か（食べ中でない）
	/// </summary>
	/// <returns></returns>
	public bool CanEat()
	{
		return m_eStep == eSTEP_LIST.NONE;
	}
}

/*
 * Counts taps on three animals and succeeds when each animal has been tapped exactly its
 * configured number of times. OnPointerClick matches the tapped object to one of the three
 * Animators. It ignores the tap while that animator is already in its pushed state, and otherwise
 * plays the push sound, fires the IsPush trigger and raises that animal's count. IsSuc compares
 * all three counts with their targets, and OnDisable sets them back to zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 動物のミニゲームのギミッククラス
/// </summary>
public class GimmickAnimal : GimmickBase, IPointerClickHandler
{
	[Header("・ウサギのAnimator")]
	public Animator m_RabitAnimator;
	[Header("・カエルのAnimator")]
	public Animator m_FrogAnimator;
	[Header("・アヒルのAnimator")]
	public Animator m_DuckAnimator;
	[Header("・ウサギを押す正解回数")]
	public int m_AnsRabit;
	[Header("・カエルを押す正解回数")]
	public int m_AnsFrog;
	[Header("・アヒルを押す正解回数")]
	public int m_AnsDuck;
	[Header("・ボタン押下時ＳＥ")]
	public AudioClip m_PushSe;

	/// <summary>
	/// カウント
	/// </summary>
	private int m_RabitCnt;
	private int m_FrogCnt;
	private int m_DuckCnt;

	/// <summary>
	/// Animstate名
	/// </summary>
	private int m_RabitState;
	private int m_FrogState;
	private int m_DuckState;

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Start()
	{
		base.Start();
		// These are the full-path hashes of each animal's pushed state. A click is refused while
		// layer 0 is in this state, so one push counts only once per animation.
		m_RabitState = Animator.StringToHash("Base Layer.an_stg03_04_key_a");
		m_FrogState = Animator.StringToHash("Base Layer.an_stg03_04_key_b");
		m_DuckState = Animator.StringToHash("Base Layer.an_stg03_04_key_c");
	}

	/// <summary>
	/// 成功判定
	/// </summary>
	/// <returns></returns>
	protected override bool IsSuc()
	{
		// Counts only grow, so once any count passes its target (for example a fourth tap when
		// m_AnsRabit is 3), success stays out of reach until OnDisable resets the counts.
		return m_RabitCnt == m_AnsRabit && m_FrogCnt == m_AnsFrog && m_DuckCnt == m_AnsDuck;
	}

	/// <summary>
	/// ボタン押下イベント
	/// </summary>
	/// <param name="eventData"></param>
	public void OnPointerClick(PointerEventData eventData)
	{
		//成功してない、且つアニメーション中でなければボタン押下可能
		if(!IsSuc())
		{
			if(eventData.pointerEnter == m_RabitAnimator.gameObject)
			{
				if(m_RabitAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash != m_RabitState)
				{
					//SE再生
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(m_PushSe);

					m_RabitAnimator.SetTrigger("IsPush");
					m_RabitCnt++;
				}
			}
			else if(eventData.pointerEnter == m_FrogAnimator.gameObject)
			{
				if(m_FrogAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash != m_FrogState)
				{
					//SE再生
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(m_PushSe);

					m_FrogAnimator.SetTrigger("IsPush");
					m_FrogCnt++;
				}
			}
			else if(eventData.pointerEnter == m_DuckAnimator.gameObject)
			{
				if(m_DuckAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash != m_DuckState)
				{
					//SE再生
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(m_PushSe);

					m_DuckAnimator.SetTrigger("IsPush");
					m_DuckCnt++;
				}
			}
		}
	}

	/// <summary>
	/// Object非表示になったとき
	/// </summary>
	void OnDisable()
	{
		m_RabitCnt = 0;
		m_FrogCnt = 0;
		m_DuckCnt = 0;
	}
}

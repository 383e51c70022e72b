/*
 * Runs a one-shot cross-fade as a per-frame step machine: after m_WaitTime it makes m_NextObj
 * visible at zero alpha, then over m_FadeTime raises its sprites' alpha while lowering this
 * object's sprite and the fade-out parts, and finally swaps the end objects and destroys itself.
 * Chained fades work through SetPause: any CrossFadeEvent on the next object's sprites is held in
 * START until this fade finishes and releases it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrossFadeEvent : MonoBehaviour
{
	private enum eSTEP_LIST
	{
		NONE = 0,
		START,
		WAIT,
		FADE_START,
		FADE_WAIT,
		FADE_END,
		MAX
	}

	[Header("・クロスフェードで表示するObj")]
	public GameObject m_NextObj;
	[Header("・クロスフェード時間")]
	public float m_FadeTime;
	[Header("・初期待機時間")]
	public float m_WaitTime;
	[Header("・クロスフェード開始時に表示されるObj")]
	public List<GameObject> m_VisiblePartObj;
	[Header("・一緒にフェードアウトするObj")]
	public List<SpriteRenderer> m_FadeoutPartObj;
	[Header("・クロスフェード終了時に表示されるObj")]
	public List<GameObject> m_EndVisiblePartObj;
	[Header("・クロスフェード終了時に非表示にされるObj")]
	public List<GameObject> m_EndHiddenPartObj;
	[Header("・フェード中に一時的に無効にするObj")]
	public List<GameObject> m_InvalidList;
	[Header("・このObjをフェードさせないか")]
	public bool m_IsThisObjNotFade;
	[Header("・このObjをころさせないか")]
	public bool m_IsThisObjNotDestory;
	private bool m_IsFadePause;


	private eSTEP_LIST m_eStep;
	/// <summary>
	/// Starts empty so the loops over it do nothing when no next object is set; Start fills it,
	/// including inactive renderers.
	/// </summary>
	private SpriteRenderer[] m_NextSpriteList = new SpriteRenderer[0];
	private SpriteRenderer m_ThisSprite;
	private float m_Time;

	//Start
	private void Start()
	{
		if (m_NextObj)
		{
			m_NextSpriteList = m_NextObj.GetComponentsInChildren<SpriteRenderer>(true);
		}

		m_ThisSprite = this.GetComponent<SpriteRenderer>();

		m_eStep = eSTEP_LIST.START;
	}

	//Update
	private void Update()
	{
		switch (m_eStep)
		{
			case eSTEP_LIST.START:
				// A paused instance stays in this step every frame until another fade calls
				// SetPause(false).
				if (!m_IsFadePause)
				{
					if (m_NextObj)
					{
						//次
						foreach (var srcObj in m_NextSpriteList)
						{
							CrossFadeEvent src = srcObj.gameObject.GetComponent<CrossFadeEvent>();
							if (src)
							{
								src.SetPause(true);
							}
                        }
					}

					m_Time = m_WaitTime;
					foreach (var item in m_InvalidList)
					{
						item.SetActive(false);
                    }

					m_eStep = eSTEP_LIST.WAIT;
				}
				break;
			case eSTEP_LIST.WAIT:
				m_Time -= Time.deltaTime;
				if (m_Time < 0.0f)
				{
					foreach (var item in m_VisiblePartObj)
					{
						if (item)
						{
							item.SetActive(true);
						}
					}
					m_eStep = eSTEP_LIST.FADE_START;
				}
				break;
			case eSTEP_LIST.FADE_START:
				if (m_NextObj)
				{
					m_NextObj.SetActive(true);

					foreach (var obj in m_NextSpriteList)
					{
						if (obj)
						{
							Color color = obj.color;

							//透過状態にセット
							color.a = 0.0f;

							obj.color = color;
						}
					}
				}

				//時間追加
				m_Time = m_FadeTime;

				m_eStep = eSTEP_LIST.FADE_WAIT;
				break;
			case eSTEP_LIST.FADE_WAIT:
				m_Time -= Time.deltaTime;

				Color nowColor;
				//透過度合
				float rate = 1.0f - (m_Time / m_FadeTime);
				if (rate > 1.0f)
				{
					rate = 1.0f;
				}

				//立ち絵
				if (m_NextSpriteList.Length > 0)
				{
					foreach (var obj in m_NextSpriteList)
					{
						if (obj)
						{
							//透過度変更
							nowColor = obj.color;
							nowColor.a = rate;
							obj.color = nowColor;
						}
					}
				}

				//フェードアウト予定オブジェクト
				rate = (m_Time / m_FadeTime);
				if (rate < 0.0f)
				{
					rate = 0.0f;
				}

				//絵を変えるのを画像の時とスプライトの時がある
				if (!m_IsThisObjNotFade)
				{
					nowColor = m_ThisSprite.color;
					nowColor.a = rate;
					m_ThisSprite.color = nowColor;
				}

				foreach (var obj in m_FadeoutPartObj)
				{
					//透過度変更
					nowColor = obj.color;
					nowColor.a = rate;
					obj.color = nowColor;
				}

				// The step ends on the frame m_Time drops below zero, after the clamped final
				// alphas have been applied.
				if (m_Time < 0.0f)
				{
					m_eStep = eSTEP_LIST.FADE_END;
				}
				break;
			case eSTEP_LIST.FADE_END:
				//次
				if (m_NextSpriteList.Length > 0)
				{
					foreach (var srcObj in m_NextSpriteList)
					{
						if (srcObj)
						{
							CrossFadeEvent src = srcObj.gameObject.GetComponent<CrossFadeEvent>();
							if (src)
							{
								src.SetPause(false);
							}
						}
					}
				}

				//クロスフェードで表示される
				foreach (var obj in m_EndVisiblePartObj)
				{
					if (obj)
					{
						obj.SetActive(true);
					}
				}
				//クロスフェードで消える
				foreach (var obj in m_EndHiddenPartObj)
				{
					if (obj)
					{
						obj.SetActive(false);
					}
				}

				//自分を破壊する
				if (!m_IsThisObjNotDestory)
				{
					// Destroy takes effect at the end of the frame, so the loops below still run
					// this frame.
					Destroy(this.gameObject);
				}

				//フェードアウト予定オブジェクト
				foreach (var obj in m_FadeoutPartObj)
				{
					Destroy(obj.gameObject);
				}

				//無効になっていたのを戻す
				foreach (var item in m_InvalidList)
				{
					item.SetActive(true);
				}

				// NONE is matched by no case, so the component stays idle afterward.
				m_eStep = eSTEP_LIST.NONE;
				break;
			default:
				break;
		}
	}

	//ポーズ指定
	public void SetPause(bool isPause)
	{
		m_IsFadePause = isPause;
	}
}

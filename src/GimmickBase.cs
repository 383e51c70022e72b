/*
 * Base for puzzle gimmicks: a subclass supplies IsSuc, polled every frame in CHECK, and may
 * override ExecSuc. On success it disables m_SucInvalidList, plays the success sound, fires
 * m_Events and waits m_WaitTime. It then restores those objects, hides and shows the listed parts,
 * plays the change sound and calls ExecSuc. After END the step becomes NONE, so the sequence runs
 * once; subclasses overriding Start or Update must call the base versions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

abstract public class GimmickBase : MonoBehaviour
{
    public enum eSTEP_LIST
    {
        NONE = 0,
        CHECK,          //正解チェック
		WAIT,			//対象成功してから待機
		CHANGE_BG,		//背景変更
		END,            //ゲーム終了
        MAX
    }

    [Header("・正解時のウェイト時間")]
    public float m_WaitTime = 1.0f;
    [Header("・正解時に一時的に無効にするObj")]
    public List<GameObject> m_SucInvalidList;
    [Header("・正解時に消えるObj")]
    public List<GameObject> m_ErasePartObj;
    [Header("・正解時に表示されるObj")]
    public List<GameObject> m_VisiblePartObj;
    [Header("・正解時ＳＥ")]
    public AudioClip m_SucSe;
    [Header("・画面切り替え時ＳＥ")]
    public AudioClip m_ChangeSe;
    [Header("・タッチ時ＳＥ")]
    public AudioClip m_TouchSe;
    [Header("・成功時に実行されるイベント")]
    public UnityEvent m_Events;

    protected eSTEP_LIST m_eStep;
    private float m_Time;
    private BgChanger m_BgChanger;

    abstract protected bool IsSuc();

	//何かしらの正解アクション
	virtual protected void ExecSuc()
    { }

    //Start
    virtual public void Start()
    {
        // Only searches the scene when no BgChanger is already set.
        if (m_BgChanger == null)
        {
            m_BgChanger = FindObjectOfType<BgChanger>();
        }

        m_eStep = eSTEP_LIST.CHECK;
    }

    //Update
    virtual public void Update()
    {
        switch (m_eStep)
        {
            case eSTEP_LIST.CHECK:
                if (IsSuc())
                {
					foreach (var item in m_SucInvalidList)
					{
						item.SetActive(false);
					}

					m_Time = m_WaitTime;
					if (m_SucSe)
					{
						SoundManager.Instance.PlaySE(m_SucSe);
					}

					// m_Events fires at the moment of success, before the wait, while ExecSuc runs
					// only after it.
					m_Events.Invoke();

					m_eStep = eSTEP_LIST.WAIT;
                }
                break;
            case eSTEP_LIST.WAIT:
                //時間が経過したか
                m_Time -= Time.deltaTime;
                // Counts down by frame time; with m_WaitTime 1.0 the background step starts on the
                // first frame after one second has passed.
                if (m_Time < 0.0f)
                {
                    m_eStep = eSTEP_LIST.CHANGE_BG;
                }
                break;
            case eSTEP_LIST.CHANGE_BG:
                //無効になっていたのを戻す
                foreach (var item in m_SucInvalidList)
                {
                    item.SetActive(true);
                }

                //正解したら消えるオブジェクト
                foreach (var item in m_ErasePartObj)
                {
                    if (item)
                    {
						item.SetActive(false);
                    }
                }

                //正解したら表示されるオブジェクト
                foreach (var item in m_VisiblePartObj)
                {
                    if (item)
                    {
                        item.SetActive(true);
                    }
                }

				//画面切り替え音
				SoundManager.Instance.PlaySE(m_ChangeSe);

				//成功したときの実行アクション
				ExecSuc();

				m_eStep = eSTEP_LIST.END;
                break;
            case eSTEP_LIST.END:
                // END lasts one frame before settling on NONE, which no case handles.
                m_eStep = eSTEP_LIST.NONE;
                break;
            default:
                break;
        }
    }

    //何か背景が変わったか
    protected bool IsChangeBg()
    {
        // Returns false when no BgChanger was found, so subclasses can call it without checking.
        if (m_BgChanger && m_BgChanger.IsChange())
        {
            return true;
        }

        return false;
	}
}

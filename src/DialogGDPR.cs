/*
 * Runs a consent dialog with three views: an opening view, a "No" view and a detail view. Each
 * Click handler switches views by setting the active flag of all five texts and six buttons.
 * ClickYes and ClickAgree are the two ways out: each passes one consent flag to both
 * AdMob.RequestBanner and AdMediation.LoadStart and then hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ポリシー/利用権限ダイアログ
/// </summary>
public class DialogGDPR : MonoBehaviour
{
	/// <summary>
	/// TopテキストUI
	/// </summary>
	public Text m_TextTop;
	/// <summary>
	/// CenterテキストUI
	/// </summary>
	public Text m_TextCenter;
	/// <summary>
	/// BottomテキストUI
	/// </summary>
	public Text m_TextBottom;
	/// <summary>
	/// 同意しませんテキストUI
	/// </summary>
	public Text m_TextNo;
	/// <summary>
	/// 詳細テキストUI
	/// </summary>
	public Text m_TextLearn;
	/// <summary>
	/// 同意するボタンUI
	/// </summary>
	public Button m_ButtonYes;
	/// <summary>
	/// 同意しませんボタンUI
	/// </summary>
	public Button m_ButtonNo;
	/// <summary>
	/// 戻るボタンUI
	/// </summary>
	public Button m_ButtonBack;
	/// <summary>
	/// 同意しますボタンUI
	/// </summary>
	public Button m_ButtonAgree;
	/// <summary>
	/// 詳細ボタンUI
	/// </summary>
	public Button m_ButtonLearn;
	/// <summary>
	/// プライバシーポリシーボタンUI
	/// </summary>
	public Button m_ButtonPolicy;

	/// <summary>
	/// Start()
	/// </summary>
    void Start()
    {
		// Start shows the opening view: the three top, center and bottom texts with the Yes, No
		// and Learn buttons. Back, Agree and Policy stay hidden until another view is opened.
		m_TextTop.gameObject.SetActive(true);
		m_TextCenter.gameObject.SetActive(true);
		m_TextBottom.gameObject.SetActive(true);
		m_TextNo.gameObject.SetActive(false);
		m_TextLearn.gameObject.SetActive(false);
        
		m_ButtonYes.gameObject.SetActive(true);
		m_ButtonNo.gameObject.SetActive(true);
		m_ButtonBack.gameObject.SetActive(false);
		m_ButtonAgree.gameObject.SetActive(false);
		m_ButtonLearn.gameObject.SetActive(true);
        m_ButtonPolicy.gameObject.SetActive(false);
	}

	/// <summary>
	/// Update()
	/// </summary>
    void Update()
    {
        
	}
	
	/// <summary>
	/// 同意するボタンをクリック
	/// </summary>
	public void ClickYes()
	{
		// GDPR認可
		AdMob.Instance.RequestBanner(true);
		// true is stored in each ad object's m_IsGdpr flag, so this request and the later ones are
		// built without the "npa" extra.
		AdMediation.Instance.LoadStart(true);

		// 自分自身を消去する
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// 同意しませんボタンをクリック
	/// </summary>
	public void ClickNo()
	{
		m_TextTop.gameObject.SetActive(false);
		m_TextCenter.gameObject.SetActive(false);
		m_TextBottom.gameObject.SetActive(false);
		m_TextNo.gameObject.SetActive(true);
		m_TextLearn.gameObject.SetActive(false);

		m_ButtonYes.gameObject.SetActive(false);
		m_ButtonNo.gameObject.SetActive(false);
		m_ButtonBack.gameObject.SetActive(true);
		m_ButtonAgree.gameObject.SetActive(true);
		m_ButtonLearn.gameObject.SetActive(false);
		m_ButtonPolicy.gameObject.SetActive(true);

		// In the No view, Back sits beside Agree, so its local x is set to -85. ClickLearn instead
		// calls SetPositionX with 0, and ClickBack sets no position at all.
		TransformExtension.SetLocalPositionX(m_ButtonBack.transform, -85.0f);
	}

	/// <summary>
	/// 詳細ボタンをクリック
	/// </summary>
	public void ClickLearn()
	{
		// The detail view offers only Back and Policy, so the user must go back to the opening
		// view before consent can be given or refused.
		m_TextTop.gameObject.SetActive(false);
		m_TextCenter.gameObject.SetActive(false);
		m_TextBottom.gameObject.SetActive(false);
		m_TextNo.gameObject.SetActive(false);
		m_TextLearn.gameObject.SetActive(true);

		m_ButtonYes.gameObject.SetActive(false);
		m_ButtonNo.gameObject.SetActive(false);
		m_ButtonBack.gameObject.SetActive(true);
		m_ButtonAgree.gameObject.SetActive(false);
		m_ButtonLearn.gameObject.SetActive(false);
        m_ButtonPolicy.gameObject.SetActive(true);

		TransformExtension.SetPositionX(m_ButtonBack.transform, 0.0f);
	}

	/// <summary>
	/// 戻るボタンをクリック
	/// </summary>
	public void ClickBack()
	{
		// These flags are exactly the ones Start sets, so Back returns to the opening view from
		// either the No view or the detail view.
		m_TextTop.gameObject.SetActive(true);
		m_TextCenter.gameObject.SetActive(true);
		m_TextBottom.gameObject.SetActive(true);
		m_TextNo.gameObject.SetActive(false);
		m_TextLearn.gameObject.SetActive(false);

		m_ButtonYes.gameObject.SetActive(true);
		m_ButtonNo.gameObject.SetActive(true);
		m_ButtonBack.gameObject.SetActive(false);
		m_ButtonAgree.gameObject.SetActive(false);
		m_ButtonLearn.gameObject.SetActive(true);
        m_ButtonPolicy.gameObject.SetActive(false);
    }
	/// <summary>
	/// 同意しますボタンをクリック
	/// </summary>
	public void ClickAgree()
	{
		// GDPR認可をしない
		AdMob.Instance.RequestBanner(false);
		// false makes both ad objects add the "npa" = "1" extra to this and later requests, the
		// case their own comments mark as non-personalised ads.
		AdMediation.Instance.LoadStart(false);

		// 自分自身を消去する
		this.gameObject.SetActive(false);
	}

    /// <summary>
	/// プライバシーポリシーボタンをクリック
	/// </summary>
    public void ClickPolicy()
    {
        // Opens the policy page outside the app and leaves the dialog's view unchanged.
        Application.OpenURL("http://www.studio.example/app/privacy-app.html");
    }
}

using UnityEngine;

/// <summary>
/// A window on the home screen. Taps on it are handled by MainHome; PlayAnim starts its own animation.
/// </summary>
public class TouchWindow : MonoBehaviour {
	[Header("・ステージ番号(1～6)")]
	public int m_StageNo;

	// アニメーション開始
	public void PlayAnim() {
		GetComponent< Animator >().enabled = true;
	}
}

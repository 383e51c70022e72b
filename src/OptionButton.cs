/*
 * Opens the option scene additively over the current scene. Start looks up the shared CommonData
 * by its "Common" tag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OptionButton : MonoBehaviour {

	private CommonData m_CommonData;

	//-----------------------------------.
	//. ゲーム開始
	//-----------------------------------.
	void Start ()
	{
		GameObject obj = GameObject.FindGameObjectWithTag( "Common" );
		if ( obj != null )
		{
			m_CommonData = obj.GetComponent<CommonData>();
		}
	}

	//--------------------------------------------------------.
	//. 更新
	//--------------------------------------------------------.
	void Update () {
	}


	public void LoadOption()
	{
		FadeBoard fade = m_CommonData.GetFadeBoard();
		// The scene loads only while no fade is running, so a press during a transition does
		// nothing.
		if ( fade.GetState() == FadeBoard.eSTEP_LIST.NONE )
		{
			SceneManager.LoadScene ("Option",LoadSceneMode.Additive);
		}
	}
}

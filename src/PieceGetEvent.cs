/*
 * Counts a collected piece. AddNum adds piece m_No to the piece manager, spawns the all-pieces
 * effect under the manager once every piece is held, and destroys this object after m_DestroyTime
 * seconds. With no manager set, nothing happens and the object stays.
 */
using UnityEngine;

public class PieceGetEvent : MonoBehaviour {

	/// <summary>
	/// Both fields are set from code rather than the Inspector.
	/// </summary>
	[System.NonSerialized]
	public CatPieceManager	m_CatPieceManager;
	[System.NonSerialized]
	public int				m_No;

	//--------------------------------------------------------.
	//. ピース取得用のイベント
	//--------------------------------------------------------.
	[Header("・ピース獲得エフェクト(All)")]
	public GameObject		m_AllPieceGetEffect			= null;
	//---------------------------------------------------.
	//・数字を増加させてから死ぬまでの時間（秒）
	//---------------------------------------------------.
	[Header("・数字を増加させてから死ぬまでの時間（秒）")]
	public float			m_DestroyTime = 1.0f;


	private void AddNum()
	{
		if ( m_CatPieceManager != null )
		{
			m_CatPieceManager.Add( m_No );

			// 全て獲得したら演出出す
			if ( m_CatPieceManager.IsGetAllPiece() == true )
			{
				GameObject newObject = Instantiate( m_AllPieceGetEffect );
				// worldPositionStays=false places the effect at its prefab local position under
				// the manager.
				newObject.transform.SetParent( m_CatPieceManager.transform, false );
			}
			// 後から死にます
			Destroy( this.gameObject, m_DestroyTime );
		}
	}
}

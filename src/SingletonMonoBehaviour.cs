/*
 * Gives each subclass T one scene instance. Instance returns the cached object or finds one in the
 * scene, and logs a warning if there is none. Awake calls CheckInstance, which claims the slot or
 * destroys this component if another instance already holds it.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour 
    where T : SingletonMonoBehaviour<T> 
{
    // static でシーン上から参照できるようにしておく
    protected static T instance;

    // 外部参照用（読み取りのみ）
    public static T Instance
    {
        get
        {
            if ( null == instance )
            {
                // シーン上から 型T にキャストできるものを検索する
                instance = (T)FindObjectOfType(typeof(T));

                if ( null == instance )
                {
                    Debug.LogWarning( typeof(T) + "is nothing" );
                }
            }

            return instance;
        }
    }
    
    // 最初に必ずチェック
    protected void Awake()
    {
        CheckInstance();
    }
    
    // 二個目以降のインスタンスがシーン上から見つかった時に通知されるメソッド
    protected bool CheckInstance()
    {
        if ( null == instance )
        {
            instance = (T)this;
            return true;
        }
        else if ( Instance == this )
        {
            return true;
        }
        
        // Only the component is destroyed; its GameObject stays in the scene.
        Destroy( this );
        return false;
    }
}

/*
 * Drives a yes/no dialog. Start swaps the yes image, the optional no image and both buttons'
 * pressed sprites for same-named sprites under the language folder given by the CommonData on the
 * object tagged "Common". Show loads a sprite into the main image and activates the dialog.
 * ClickYes or ClickNo hides it, records the choice in m_eResult and then invokes m_ClickEvent, so
 * the callback can read the result.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DialogYesNo : MonoBehaviour
{
    /// <summary>
    /// One callback serves both buttons and takes no arguments, so the handler tells yes from no by
    /// reading m_eResult.
    /// </summary>
    public UnityAction m_ClickEvent = null;
    public Image m_Image = null;
    public GameObject m_GameObjectYes = null;
    public GameObject m_GameObjectNo = null;

    private Image m_ImageYes = null;
    private Image m_ImageNo = null;

    private Button m_ButtonYes = null;
    private Button m_ButtonNo = null;

    void Start()
    {
        m_ImageYes = m_GameObjectYes.GetComponentInChildren<Image>();
        m_ButtonYes = m_GameObjectYes.GetComponentInChildren<Button>();

        // The no button is optional; without it m_ImageNo and m_ButtonNo stay null and the later
        // checks skip them.
        if (m_GameObjectNo)
        {
            m_ImageNo = m_GameObjectNo.GetComponentInChildren<Image>();
            m_ButtonNo = m_GameObjectNo.GetComponentInChildren<Button>();
        }

        GameObject _commonObj = GameObject.FindGameObjectWithTag( "Common" );

        if ( _commonObj )
        {
            CommonData data = _commonObj.GetComponent<CommonData>();

            // Each sprite path is this folder plus the name of the texture already assigned, so
            // the inspector image picks which icon is loaded.
            string _texFolder = data.GetLanguageFolderName() + "Textures/icon/";
            Sprite sp = Resources.Load<Sprite>( _texFolder + m_ImageYes.mainTexture.name );
            m_ImageYes.sprite = sp;

            if ( m_ImageNo )
            {
                sp = Resources.Load<Sprite>( _texFolder + m_ImageNo.mainTexture.name );
                m_ImageNo.sprite = sp;
            }

            sp = Resources.Load<Sprite>( _texFolder + m_ButtonYes.spriteState.pressedSprite.texture.name );
            // SpriteState is a struct returned by value, so a copy is edited and assigned back;
            // setting pressedSprite on the property directly would not compile.
            SpriteState _spriteState = m_ButtonYes.spriteState;
            _spriteState.pressedSprite = sp;
            m_ButtonYes.spriteState = _spriteState;

            if ( m_ButtonNo )
            {
                sp = Resources.Load<Sprite>( _texFolder + m_ButtonNo.spriteState.pressedSprite.texture.name );
                _spriteState = m_ButtonNo.spriteState;
                _spriteState.pressedSprite = sp;
                m_ButtonNo.spriteState = _spriteState;
            }
        }
    }

    void Update()
    {
        
    }

    public void		Show( string texFileName )
    {
        // Resources.Load returns null when nothing is at texFileName, which leaves the image with
        // no sprite.
        Sprite sp = Resources.Load<Sprite>(texFileName);
        m_Image.sprite = sp;
        this.gameObject.SetActive(true);
    }

    public void		Hidden()
    {

    }

    public enum eRESULT_LIST
    {
        NONE,
        NO,
        YES,
    }

    /// <summary>
    /// Stays NONE until the first click and then keeps the last choice; Show does not reset it.
    /// </summary>
    public eRESULT_LIST m_eResult { get; set; }

    public void ClickYes()
    {
        // The dialog is deactivated before the callback runs, so a handler that calls Show again
        // leaves it open.
        this.gameObject.SetActive( false );
        m_eResult = eRESULT_LIST.YES;
        if ( m_ClickEvent != null )
        {
            m_ClickEvent.Invoke();
        }
    }

    public void ClickNo()
    {
        this.gameObject.SetActive( false );
        m_eResult = eRESULT_LIST.NO;
        if ( m_ClickEvent != null )
        {
            m_ClickEvent.Invoke();
        }
    }

    [ContextMenu( "Test" )]
    public void Test()
    {
        Start();
    }
}

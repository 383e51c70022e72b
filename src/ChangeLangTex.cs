/*
 * For any language other than Japanese, replaces the child sprite with a Resources sprite of the
 * same name found under the language folder plus m_TexPath. The original sprite is kept when
 * nothing loads.
 */
using UnityEngine;

public class ChangeLangTex : MonoBehaviour
{
    //テクスチャのパス
    public string m_TexPath;

    // Use this for initialization
    void Start()
    {

        GameObject kanriObj = GameObject.FindGameObjectWithTag("Common");
        CommonData common = kanriObj.GetComponent<CommonData>();

        if (common.m_eLang != CommonData.eLANG_LIST.JAPANESE)
        {
            SpriteRenderer sprite = GetComponentInChildren<SpriteRenderer>();

            if (sprite)
            {
                // The path is the language folder name, then m_TexPath, a slash and the current
                // sprite's name.
                string path = common.GetLanguageFolderName() + m_TexPath + "/" + sprite.sprite.name;
                Sprite tex = Resources.Load<Sprite>(path);

                if (tex)
                {
                    sprite.sprite = tex;
                }
            }
        }
    }
}

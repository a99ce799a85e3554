/*
 * Fills one leaderboard row from a DataItem and hides the row on request. It sets a player or
 * normal background by the isPlayer flag, the rank, the avatar, a length-limited name and the
 * value text.
 */
using UnityEngine;

public class TopPanelItemController : MonoBehaviour
{
    public UITexture m_image;
    public UILabel m_name;
    public UILabel m_value;
    public UILabel m_rank;
    public UISprite m_backgroundSprite;
    public Sprite m_normalTextureBackground;
    public Sprite m_playerTextureBackground;
    public int m_maxNameChars;
    public string m_maxNameCharsReplaceString;

    public void show( DataItem data, int position )
    {
        if ((data.hasKey( "isPlayer" )) && (data.get<bool>( "isPlayer" ))) {
            m_backgroundSprite.spriteName = m_playerTextureBackground.name;
        } else {
            m_backgroundSprite.spriteName = m_normalTextureBackground.name;
        }
        m_rank.text = position.ToString();

        gameObject.SetActive( true );
        // The avatar arrives through a callback that may run during this call or later.
        DataController.instance.getPlayerAvatarTexture( data, (Texture2D texture) => {
            m_image.mainTexture = texture;
        } );
        if (data.hasKey( "name" )) {
            m_name.text = data.get<string>( "name" );
            // With a limit of 8, a 12 character name keeps its first 8 characters followed by the
            // replacement string; names at or under the limit are kept whole.
            if (m_name.text.Length > m_maxNameChars) {
                m_name.text = m_name.text.Substring( 0, m_maxNameChars ) + m_maxNameCharsReplaceString;
            }
        } else {
            m_name.text = string.Empty;
        }
        m_value.text = data.getValueString();
    }

    public void hide()
    {
        gameObject.SetActive( false );
    }
}

/*
 * Copies the source label's text into the target label each frame, assigning only when the two
 * differ.
 */
using UnityEngine;

public class CloneUILabelText : MonoBehaviour
{
    public UILabel m_sourceLabel;
    public UILabel m_targetLabel;

    void Update()
    {
        if (!m_sourceLabel.text.Equals( m_targetLabel.text )) {
            m_targetLabel.text = m_sourceLabel.text;
        }
    }
}

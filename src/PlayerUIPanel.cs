/*
 * Writes one player's resource count and HP as decimal text into its two Text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerUIPanel : MonoBehaviour
{
    public Text m_ResourcesText;
    public Text m_HPText;

    public void SetResources(int _resources)
    {
        m_ResourcesText.text = _resources.ToString();
    }

    public void SetHP(int _hp)
    {
        m_HPText.text = _hp.ToString();
    }
}

/*
 * Shows a short-lived text in green for a gain or red for a loss, then destroys its own GameObject
 * once the wait given by timeToDestroy is over.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class UICommonUpdateTextEffect : MonoBehaviour
{
    public TextMeshProUGUI m_text;

    public void ShowText(string text, bool sum, float timeToDestroy = 0.0f)
    {
        m_text.text = text;

        if (sum)
        {
            m_text.color = Color.green;
        }
        else
        {
            m_text.color = Color.red;
        }

        StartCoroutine(DelayToDestroy(timeToDestroy));
    }

    private IEnumerator DelayToDestroy(float timeToDestroy)
    {
        yield return MelroTia.Yielder.RealSeconds(timeToDestroy, "UICommonUpdateTextEffect");
        Destroy(gameObject);
    }
}

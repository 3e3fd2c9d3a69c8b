/*
 * Draws a temperature as a row of segment images and, optionally, marks how many background slots
 * are available.
 */
using System.Collections.Generic;
using DB;
using UnityEngine;
using UnityEngine.UI;

public class UICommonTermometer : MonoBehaviour
{
    [SerializeField]
    private List<Image> termometer;
    
    [SerializeField]
    private List<Image> termometerBackground;
    
    [SerializeField]
    private int minValue;

    [SerializeField]
    private int maxValue;

    public void SetTemperature(int value, int maxTemp = -1)
    {
        // Converts value to a segment count through MathHelpers.SetRange with minValue, maxValue,
        // 0 and the segment count, rounded to the nearest integer; only segments whose index is
        // below that count are shown.
        int number = (int) Mathf.Round(MathHelpers.SetRange(value, minValue, maxValue, 0, termometer.Count));
            
        for (int i = 0; i < termometer.Count; i++) {
            termometer[i].gameObject.SetActive( i < number);
        }

        // A maxTemp of zero or less, including the default -1, means no limit: every background
        // slot is shown in white.
        if(maxTemp <= 0)
        {
            SetActiveAllTermometerBackground();
            return;
        }

        SetActiveAllTermometerBackground();
        // Slots below maxTemp stay white and the rest become fully transparent, e.g. maxTemp 3
        // leaves slots 0 to 2 visible.
        for (int i = 0; i < termometerBackground.Count; i++) {
            if (i < maxTemp)
            {
                termometerBackground[i].color = Color.white;
            }
            else
            {
                termometerBackground[i].color = new Color(1, 1, 1, 0f);
            }
        }
    }

    private void SetActiveAllTermometerBackground()
    {
        for (int i = 0; i < termometerBackground.Count; i++) 
        {
            if(termometerBackground[i] != null)
            {
                termometerBackground[i].gameObject.SetActive(true);
                termometerBackground[i].color = Color.white;
            }
        }
        
    }
}

/*
 * Pulses a speaker transform's uniform scale in time with the loudest band heard by the audio
 * listener. Each frame, Update walks samplesLength bands of width fidelity from minFreq. BandVol
 * averages the listener's spectrum bins for each band, and the loudest band is kept, weighted by
 * the crossover curve at its centre frequency. The scale then oscillates at that frequency. Start
 * must run before Update so that the spectrum buffer and fMax exist.
 */
using UnityEngine;

public class AudioSourceGetSpectrumDataScale : MonoBehaviour
{
    private int nSamples = 1024;
    private float[] spectrum;
    /// <summary>
    /// Nyquist limit of the output, computed in Start as half the sample rate; BandVol maps
    /// frequencies to bins against it.
    /// </summary>
    private float fMax;

    public float excursion = 0.001f;
    public int samplesLength = 100;

    [Range(1, 100)]
    public float fidelity = 3f;

    /// <summary>
    /// Gain applied to the chosen band by its position relative to maxFreq: 1 until 0.8, then down
    /// to 0 at maxFreq.
    /// </summary>
    public AnimationCurve crossover = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.8f, 1), new Keyframe(1, 0));

    public float minFreq = 1f;
    public float maxFreq = 300f;

    public Transform speaker = null;

    public bool debugExtra = false;

    private float freq;
    private float vol;


    /// <summary>
    /// Reads the spectrum again and returns the mean of the bins from floor(fLow*1024/fMax) to
    /// floor(fHigh*1024/fMax), inclusive.
    /// </summary>
    private float BandVol(float fLow, float fHigh)
    {
        AudioListener.GetSpectrumData(spectrum, 0, FFTWindow.Rectangular);

        // Clamping keeps the low edge at 20 Hz or above and the high edge at or above the low
        // edge, so the bin count never drops below one.
        fLow = Mathf.Clamp(fLow, 20, fMax);
        fHigh = Mathf.Clamp(fHigh, fLow, fMax);

        int n1 = Mathf.FloorToInt(fLow * nSamples / fMax);
        int n2 = Mathf.FloorToInt(fHigh * nSamples / fMax);

        float avg = 0;

        for (int i = n1; i <= n2; i++)
        {
            avg += spectrum[i];
        }
        return avg / (n2 - n1 + 1);
    }

    private void Start()
    {
        spectrum = new float[nSamples];
        fMax = AudioSettings.outputSampleRate / 2;
    }

    void Update()
    {
        freq = 0f;
        vol = 0f;

        for (int i = 0; i < samplesLength; i++)
        {
            if (debugExtra)
                Debug.DrawLine(new Vector3(i / 50f, 0f, 0f), new Vector3(i / 50f, BandVol(minFreq + (fidelity * i), minFreq + fidelity + (fidelity * i)) * 2f * Mathf.Sin(Time.time * ((minFreq + (fidelity * i) + minFreq + fidelity + (fidelity * i)) / 2f)) * crossover.Evaluate(freq / maxFreq), 0), Color.red);

            // Compares the unweighted average against the weighted vol stored for the best band so
            // far.
            if ((BandVol(minFreq + (fidelity * i), minFreq + fidelity + (fidelity * i)) > vol))
            {
                // Band centre; with minFreq 1 and fidelity 3, band 2 spans 7–10 Hz, so freq is
                // 8.5.
                freq = (minFreq + (fidelity * i) + minFreq + fidelity + (fidelity * i)) / 2f;
                vol = BandVol(minFreq + (fidelity * i), minFreq + fidelity + (fidelity * i)) * crossover.Evaluate(freq / maxFreq);
            }
        }

        // Scale is 1 plus vol * excursion * sin(Time.time * freq), so silence leaves the scale at
        // exactly one and louder bands swell and shrink it around that.
        speaker.transform.localScale = Vector3.one * (1f + (vol * excursion * Mathf.Sin(Time.time * freq)));
    }
}

/*
 * Dims a Light linearly from its starting intensity to zero over life seconds, then by default
 * removes the Light component. For example, intensity 2 with life 0.2 drops by 10 per second and
 * reaches zero after 0.2 seconds.
 */
using UnityEngine;

namespace EpicToonFX
{
    public class ETFXLightFade : MonoBehaviour
    {

        [Header("Seconds to dim the light")]
        public float life = .2f;
        public bool killAfterLife = true;

        Light li;
        float initIntensity;

        void Start()
        {
            if (gameObject.GetComponent<Light>())
            {
                li = gameObject.GetComponent<Light>();
                initIntensity = li.intensity;
            }
            else
            {
                print("No light object found on " + gameObject.name);
            }
        }

        void Update()
        {
            if (gameObject.GetComponent<Light>())
            {
                // Each frame removes the share deltaTime/life of the starting intensity, so the
                // fade time does not depend on frame rate.
                li.intensity -= initIntensity * (Time.deltaTime / life);
                if (killAfterLife && li.intensity <= 0)
                {
                    Destroy(gameObject.GetComponent<Light>());
                }
            }
        }
    }
}

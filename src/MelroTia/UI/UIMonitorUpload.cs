/*
 * Fills an upload progress bar after a start delay: the coroutine waits StartDelay seconds, then
 * each frame sets the slider to elapsed scaled time divided by UploadBarTime until it reaches 1.
 * With UploadBarTime 4, the bar is half full two seconds in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
    
    public class UIMonitorUpload : UIScreen
    {
        public float StartDelay;
        public float UploadBarTime;
        
        public Slider uploadSlider; 
        
        private void Start()
        {
            uploadSlider.value = 0f;

            StartCoroutine(cPlayRoutine());
        }
        
        private IEnumerator cPlayRoutine()
        {
            yield return Yielder.Seconds(StartDelay, "UIMonitorUpload");

            float startTime = Time.time;
            
            uploadSlider.value = 0f;

            yield return null;
            
            while (uploadSlider.value < 1f)
            {
                uploadSlider.value = (Time.time - startTime) / UploadBarTime;

                yield return null;
            }
        }
    }
}

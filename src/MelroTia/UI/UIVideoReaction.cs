/*
 * Plays a two-phase result screen for one video. After StartDelay an upload bar fills over
 * UploadBarTime, then the likes panel replaces it and counts likes and dislikes up from zero over
 * LikesTime. SetExtraID picks the video and requests its preview sprite. The counting phase reads
 * that video, so it must be set before the upload bar completes.
 */
using System.Collections;
using DB;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UIVideoReaction : UIScreen
    {
        public float StartDelay;
        
        public float UploadBarTime;
        public float LikesTime;

        public GameObject panelUpload;
        public GameObject panelLikes;

        public Slider uploadSlider; 
        public Image videoImage;
        public TextMeshProUGUI likes;
        public TextMeshProUGUI dislikes;
        public GameObject likeAnim;
        public GameObject dislikeAnim;

        private Video video;

        /// <summary>
        /// Set once the preview callback has assigned a sprite, telling OnDestroy that this screen
        /// should release it.
        /// </summary>
        private bool _spriteUpdated = false;

        private void Start()
        {
            uploadSlider.value = 0f;
            likes.text = "0";
            dislikes.text = "0";
            
            panelUpload.SetActive(true);
            panelLikes.SetActive(false);

            StartCoroutine(cPlayRoutine());
        }
        
        private void OnDestroy()
        {
            if (_spriteUpdated && videoImage != null && videoImage.sprite != null)
            {
                // The shared hackedMiniature sprite is kept; any other received sprite is
                // destroyed with the screen, including when IconsManager is already gone.
                if (ManagerSingleton<IconsManager>.get == null ||
                    videoImage.sprite != ManagerSingleton<IconsManager>.get.hackedMiniature)
                {
                    Destroy(videoImage.sprite);
                }
            }
        }

        public override void SetExtraID(int extraID)
        {
            panelUpload.SetActive(true);
            panelLikes.SetActive(false);
            
            video = ManagerSingleton<DataManager>.get.db.Video.GetByID(extraID);
           
            video.GetClipPrevisualization(sprite =>
            {
                videoImage.sprite = sprite;
                _spriteUpdated = true;
            });
        }
        
        private IEnumerator cPlayRoutine()
        {
            yield return Yielder.Seconds(StartDelay, "UIVideoReaction");
                        
            float startTime = Time.time;
            
            uploadSlider.value = 0f;

            yield return null;
            
            while (uploadSlider.value < 1f)
            {
                uploadSlider.value = (Time.time - startTime) / UploadBarTime;

                yield return null;
            }
            
            panelUpload.SetActive(false);
            panelLikes.SetActive(true);

            likes.text = "0";
            dislikes.text = "0";

            startTime = Time.time;
            
            while (Time.time - startTime < LikesTime)
            {
                // Counts grow linearly with elapsed time and are truncated to whole numbers; with
                // 200 likes and LikesTime 4, one second in shows 50.
                var value = (Time.time - startTime) / LikesTime;
                
                likes.text = LocaleManager.formatNumber((int)(video.likes * value));
                dislikes.text = LocaleManager.formatNumber((int)(video.dislikes * value));

                // Each animation object stays off until its scaled count is nonzero, so a video
                // with zero dislikes never shows the dislike animation.
                if (video.likes * value != 0)
                {
                    likeAnim.SetActive(true);
                }
                else
                {
                    likeAnim.SetActive(false);
                }
                
                if (video.dislikes * value != 0)
                {
                    dislikeAnim.SetActive(true);
                }
                else
                {
                    dislikeAnim.SetActive(false);
                }
                
                yield return null;
            }

            // The loop exits before the fraction reaches 1, so the exact totals are written
            // afterwards.
            likes.text = LocaleManager.formatNumber(video.likes);
            dislikes.text = LocaleManager.formatNumber(video.dislikes);
        }
    }
}

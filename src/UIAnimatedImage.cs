/*
 * Cycles a clip's thumbnail sprites on a UI image about three times a second and tints the
 * background with the colour for the clip's quality. SetVideoClip fills matching sprite and
 * quality lists, three entries when animated and one otherwise, and toggles the corrupt overlay.
 * Update steps one index through both lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MelroTia;

[RequireComponent(typeof(Image))]
public class UIAnimatedImage : MonoBehaviour
{
	[SerializeField]
	private Image _clipImage;

	[SerializeField]
	private Image _background;

	[SerializeField]
	private Image _corruptOverlay;

	/// <summary>
	/// Parallel to _qualities: entry i of one belongs with entry i of the other.
	/// </summary>
	private List<Sprite> sprites;

	private List<int> _qualities;

	private int current;

	private float lasttime;

	private float _currentTime;

	private void Awake()
	{
		sprites = new List<Sprite>();
		_qualities = new List<int>();
	}

	private void OnDisable()
	{
		if (sprites != null)
		{
			for (int i = 0; i < sprites.Count; i++)
			{
				if (sprites[i] != null)
				{
					// Destroys each stored sprite and empties the list; _qualities is left as it
					// is.
					Object.Destroy(sprites[i]);
				}
			}
			sprites.Clear();
		}
	}

	public void SetVideoClip(DB.VideoClip clip, bool animated = true)
	{
		ClearSprites();
		if (clip == null)
		{
			return;
		}
		if (animated)
		{
			for (int i = 0; i < 3; i++)
			{
				AddSprite(clip.GetSprite(i));
				AddQuality(clip.quality);
			}
		}
		else
		{
			AddSprite(clip.GetSprite(0));
			AddQuality(clip.quality);
		}
		if (_corruptOverlay != null)
		{
			if (clip.state == VideoClipState.Corrupt)
			{
				_corruptOverlay.gameObject.SetActive(value: true);
			}
			else
			{
				_corruptOverlay.gameObject.SetActive(value: false);
			}
		}
	}

	private void ClearSprites()
	{
		if (sprites != null)
		{
			sprites.Clear();
		}
		if (_qualities != null)
		{
			_qualities.Clear();
		}
	}

	private void AddSprite(Sprite s)
	{
		if (sprites != null)
		{
			sprites.Add(s);
		}
	}

	private void AddQuality(int quality)
	{
		// Clamping keeps the index valid for clipQualityColors. Example: with 4 colours, quality 7
		// becomes 3 and -1 becomes 0.
		_qualities.Add(Mathf.Clamp(quality, 0, ManagerSingleton<SettingsManager>.get.clipQualityColors.Length - 1));
	}

	private void Update()
	{
		_currentTime = Time.time;
		// Frames change at most every 0.33333334 seconds.
		if (!(_currentTime - lasttime > 0.33333334f))
		{
			return;
		}
		if (sprites.Count > 0)
		{
			// Wraps to the start, which also covers a shorter list, since SetVideoClip does not
			// reset current.
			if (current >= sprites.Count)
			{
				current = 0;
			}
			_clipImage.sprite = sprites[current];
			_background.color = ManagerSingleton<SettingsManager>.get.clipQualityColors[_qualities[current]];
			current++;
		}
		lasttime = _currentTime;
	}
}

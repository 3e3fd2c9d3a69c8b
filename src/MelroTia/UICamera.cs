/*
 * Letterboxes this object's camera when it is enabled and the saved resolution is narrower than
 * GameSettings.MIN_ASPECT_RATIO. Without a Camera, the component disables itself in Awake.
 */
using UnityEngine;

namespace MelroTia
{
	public class UICamera : MonoBehaviour
	{
		private Camera _camera;

		private void Awake()
		{
			this._camera = base.GetComponent<Camera>();
			if (this._camera == null)
			{
				base.enabled = false;
			}
		}

		private void OnEnable()
		{
			if (this._camera == null)
			{
				return;
			}
			GameSettings gameSettings = SettingsManager.GameSettings;
			if (gameSettings != null)
			{
				Resolution mainResolution = UICamera.GetMainResolution(gameSettings);
				float aspectRatio = mainResolution.width * 1f / mainResolution.height;
				if (aspectRatio < GameSettings.MIN_ASPECT_RATIO)
				{
					// The viewport height shrinks by the ratio and the viewport is centred
					// vertically. If the minimum were 1.6, a 4:3 screen (1.333) would give height
					// 0.833 and y 0.083.
					float viewportHeight = aspectRatio / GameSettings.MIN_ASPECT_RATIO;
					Rect rect = this._camera.rect;
					rect.width = 1f;
					rect.height = viewportHeight;
					rect.x = 0f;
					rect.y = (1f - viewportHeight) * 0.5f;
					this._camera.rect = rect;
				}
			}
			else
			{
				Debug.LogError("No loaded GameSettings");
			}
		}

		private static Resolution GetMainResolution(GameSettings settings)
		{
			return settings.CurrentSavedResolution;
		}
	}
}

/*
 * Overrides the ambient light and the character, rim and vegetation shader globals with this
 * component's colours, and forces dayToNight to 0. With ActiveOnEnable, it applies once after
 * DelayLighting seconds, remembers the previous values and restores them when disabled. Without
 * it, it reapplies every frame once the delay has passed and restores nothing. In the editor it
 * reapplies every frame.
 */
using UnityEngine;


	[ExecuteInEditMode]
	public class SetSceneLight : MonoBehaviour
	{
		#region Variables
		private const string KEY_DAYTONIGHT = "dayToNight";
		private const string KEY_AMBIENTDAY = "Ambient_Day_Char";
		private const string KEY_RIMCHAR = "Color_Rim_Char";
		private const string KEY_VEGETSHOP = "Color_Veget_Shop";

		public Color colorAmbient = Color.red;
		public Color colorChar = Color.green;
		public Color colorRimChar = Color.blue;
		public Color colorVegetShop = Color.white;
		public bool canChangeActiveOnEnableDinamically = true;
		public bool ActiveOnEnable;
		public float DelayLighting;
		private bool _updatedLights = false;

		//backUp for restoring light
		private Color _prevAmbientLight;
		private float _prevDayToNight;
		private Color _prevDayChar;
		private Color _prevRimChar;
		private Color _prevVegetShop;

		private bool canChangeLights = false;
		#endregion

		#region Methods
		private void SetLight()
		{
			// The snapshot is taken before overwriting, so OnDisable can put the previous scene
			// lighting back.
			if (ActiveOnEnable && !_updatedLights)
			{
				_prevAmbientLight = RenderSettings.ambientLight;
				_prevDayToNight = Shader.GetGlobalFloat(KEY_DAYTONIGHT);
				_prevDayChar = Shader.GetGlobalColor(KEY_AMBIENTDAY);
				_prevRimChar = Shader.GetGlobalColor(KEY_RIMCHAR);
				_prevVegetShop = Shader.GetGlobalColor(KEY_VEGETSHOP);
				_updatedLights = true;
			}
			RenderSettings.ambientLight = colorAmbient;
			Shader.SetGlobalFloat(KEY_DAYTONIGHT, 0);
			Shader.SetGlobalColor(KEY_AMBIENTDAY, colorChar);
			Shader.SetGlobalColor(KEY_RIMCHAR, colorRimChar);
			Shader.SetGlobalColor(KEY_VEGETSHOP, colorVegetShop);
		}
		#endregion
		#region Unity Flow
		private void OnEnable()
		{
			if (ActiveOnEnable)
				StartCoroutine(Utils.DelayedFunction(() =>{			
					// Skips applying if the component was disabled during the delay.
					if (enabled)
					{                        
						SetLight();
					}
				}, DelayLighting));
			else
				StartCoroutine(Utils.DelayedFunction(() =>
				{
					canChangeLights = true;
				}, DelayLighting));
		}
		private void Update()
		{
			if (!Application.isPlaying)
			{
				SetLight();
				return;
			}

			if (!ActiveOnEnable && canChangeLights)
			{
				SetLight();
			}
		}
		private void OnDisable()
		{
			// Restores only if a snapshot was taken, then clears the flag so a second disable does
			// nothing.
			if (ActiveOnEnable && _updatedLights)
			{
				RenderSettings.ambientLight = _prevAmbientLight;
				Shader.SetGlobalFloat(KEY_DAYTONIGHT, _prevDayToNight);
				Shader.SetGlobalColor(KEY_AMBIENTDAY, _prevDayChar);
				Shader.SetGlobalColor(KEY_RIMCHAR, _prevRimChar);
				Shader.SetGlobalColor(KEY_VEGETSHOP, _prevVegetShop);
				_updatedLights = false;
			}
		}
		#endregion 
	}

/*
 * Chooses one of several scene art setups by the value of a saved variable and applies it. On
 * start, and whenever DataManager reports that variable changed, every entry in lightDatas is
 * checked. Matching entries set the ambient and character colours, a light, a volume profile and
 * their objects, while the rest hide their objects. The chosen value is also written to every
 * global int shader name, and the matching entry's textures go to the global texture names.
 */
using UnityEngine;
using UnityEngine.Events;


[ExecuteInEditMode]
public class SceneArtConfig : MonoBehaviour, IGameEventListener
{
	#region Variables
	/// <summary>
	/// Saved variable whose int value picks the setup; each entry matches on its own activeVal.
	/// </summary>
	[SerializeField] private GlobalVars activeVal;
    [SerializeField] private string[] globalShaders;
    [SerializeField] private string[] globalTextureShaders;
    [SerializeField] private SceneArtData[] lightDatas;
    #endregion

	#region Unity Flow
	private void Start() 
	{
		//set lights at the start
		SetSceneArtData();
	}

	#endregion

	#region Methods

	/// <summary>
	/// EventListener implementation
	/// </summary>
	/// <param name="eventData"></param>
	public void OnBroadcast(GameEventData eventData)
	{
		ModifiedVariableEventData d = eventData as ModifiedVariableEventData;
		if (d != null)
		{
			// Only changes to the watched variable reapply the setup. The comparison is ordinal,
			// so case must match.
			if (string.CompareOrdinal(d.key, activeVal.ToString()) == 0)
				SetSceneArtData();
		}
	}

	/// <summary>
	/// For debug
	/// </summary>
	/// <returns></returns>
	public string GetObjectName()
	{
		return "SceneArtConfig";
	}

	private void OnEnable()
	{
		// Subscribes only if DataManager exists at enable time; otherwise changes are missed until
		// the next enable.
		if (ManagerSingleton<DataManager>.I != null)
		{
			ManagerSingleton<DataManager>.I.modifiedVariableEvent.AddListener(this);
		}
	}
	private void OnDisable()
	{
		if (ManagerSingleton<DataManager>.I != null)
		{
			ManagerSingleton<DataManager>.I.modifiedVariableEvent.RemoveListener(this);
		}
	}
	/// <summary>
	/// Set Lights with the value that the player has in the data.
	/// Debug Option
	/// </summary>
	public void SetSceneArtData()
	{
		if (activeVal != null && ManagerSingleton<DataManager>.I != null && ManagerSingleton<DataManager>.I.db != null)
		{
			// A missing variable reads as 0, which selects entries whose activeVal is 0.
			int val = ManagerSingleton<DataManager>.I.db.Variable.GetVariable(activeVal.ToString(), 0);
			ActiveSceneArt(val);
		}
	}
    private void ActiveSceneArt(int val)
    {
        if (lightDatas == null || lightDatas.Length == 0)
            return;
        // All entries are visited in order so that non-matching ones can hide their objects. If
        // two entries share an object, the later entry decides its state, and several matching
        // entries each apply in turn.
        for (int i = 0; i < lightDatas.Length; i++)
        {
            SceneArtData data = lightDatas[i];
            if (data.Active(val))
            {
                // The selected value itself, not an index, is written to every shader int name.
                SetShadersInts(data.activeVal);
                SetShadersTexture(data.shaderTextures);
            }
        }
    }
    private void SetShadersInts(int shadersVal)
    {
        if (globalShaders == null || globalShaders.Length == 0)
            return;
        for (int i = 0; i < globalShaders.Length; i++)
        {
            if (string.IsNullOrEmpty(globalShaders[i]))
                continue;
            Shader.SetGlobalInt(globalShaders[i], shadersVal);
        }
    }
    private void SetShadersTexture(Texture[] shaderTextures)
    {
        if (globalTextureShaders == null 
            || globalTextureShaders.Length == 0
            || shaderTextures == null
            || shaderTextures.Length == 0)
            return;
        // Names and textures pair by index: with three names and two textures, only the first two
        // are set. Null names or textures are skipped, which leaves the previous global in place.
        for (int i = 0; i < globalTextureShaders.Length; i++)
        {
            if (i >= shaderTextures.Length)
                break;
            if (string.IsNullOrEmpty(globalTextureShaders[i]))
                continue;
            Texture tex = shaderTextures[i];
            if (tex == null)
                continue;
            Shader.SetGlobalTexture(globalTextureShaders[i], tex);
        }
    }
    #endregion
    [System.Serializable]
    private struct SceneArtData
    {
		public int activeVal;
		public Light light;
		public Color colorLight;
		public Color ambientLight;
        public Color colorChar;
        public Color rimCharColor;
        public Color colorVegetation;
		public UnityEngine.Rendering.Volume volume;
		public UnityEngine.Rendering.VolumeProfile profile;
        public GameObject[] activeObjs;
        public Texture[] shaderTextures;
            
        private static readonly string KEY_AMBIENT_DAY = "Ambient_Day_Char";
        private static readonly string KEY_RIM_CHAR = "Color_Rim_Char";
        private static readonly string KEY_DAY_VEGET = "Ambient_Day_Veget";
        /// <summary>
        /// On a match, applies this entry's lighting and activates its objects; otherwise it only
        /// deactivates them.
        /// </summary>
        public bool Active(int activeVal)
        {
            //light stuff
            if (this.activeVal == activeVal)
            {
                UpdateLight();
                ActivateGos(true);
                return true;
            }
            else
            {
                ActivateGos(false);
                return false;
            }
        }

        private void ActivateGos(bool activate)
        {
            if (activeObjs != null && activeObjs.Length > 0)
            {
                for (int i = 0; i < activeObjs.Length; i++)
                {
                    if (activeObjs[i] != null && activeObjs[i].gameObject != null)
                        activeObjs[i].SetActive(activate);
                }
            }
        }

		private void UpdateLight()
		{
			//days
            if (ambientLight != Color.clear)
                RenderSettings.ambientLight = ambientLight;
            if (colorChar != Color.clear)
                Shader.SetGlobalColor(KEY_AMBIENT_DAY, colorChar);//night
            if (rimCharColor != Color.clear)
                Shader.SetGlobalColor(KEY_RIM_CHAR, rimCharColor);//night
            if (colorVegetation != Color.clear)
                Shader.SetGlobalColor(KEY_DAY_VEGET, colorVegetation);//night

            //light
            if ((light != null) && (colorLight != Color.clear))
            {
                light.gameObject.SetActive(true);
                light.color = colorLight;
            }

			// sharedProfile assigns the profile asset itself to the volume.
			if ((volume != null) && (profile != null))
			{
				volume.gameObject.SetActive(true);
				volume.sharedProfile = profile;
			}
        }

        private void ResetLightsColorsToClear()
        {
            colorLight = Color.clear;
            ambientLight = Color.clear;
            colorChar = Color.clear;
            rimCharColor = Color.clear;
            colorVegetation = Color.clear;
        }
    }
}

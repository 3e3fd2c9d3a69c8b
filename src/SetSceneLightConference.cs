/*
 * Every frame, in the editor as well, sets the ambient light and the character and rim shader
 * colours from the first colour set, and forces dayToNight to 0. Because it writes every frame, it
 * overrides what HomeIllumination or SetSceneLight set while it is active.
 */
using UnityEngine;

    [ExecuteInEditMode]
    public class SetSceneLightConference : MonoBehaviour 
	{
        [System.Flags]
        public enum GameConference
        {
            microsoft = 0,
            sony = 1,
            nintendo = 2,
            retro = 3
        }
        public Color colorAmbient = Color.red;
        public Color colorChar = Color.green;
        public Color colorRimChar = Color.blue;

        public Color colorAmbient2 = Color.red;
        public Color colorChar2 = Color.green;
        public Color colorRimChar2 = Color.blue;

        void Start()
        {
        }

        void Update()
        {
            //days
            RenderSettings.ambientLight = colorAmbient;
            Shader.SetGlobalFloat("dayToNight", 0);//day
            Shader.SetGlobalColor("Ambient_Day_Char", colorChar);//night
            Shader.SetGlobalColor("Color_Rim_Char", colorRimChar);//night
        }

        void OnGUI()
        {
            GUILayout.Button("XBOX");
        }
    }

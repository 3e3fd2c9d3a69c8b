using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class DayToNight : MonoBehaviour {

	[Header ("Day Colors")]
	public  Color  colorSun              = Color.yellow;
	public  Color  colorAmbientDay       = Color.red;
	public  Color  colorCharDay          = Color.green;
	public  Color  colorRimCharDay       = Color.blue;
	
	[Header ("Night Colors")]
	public  Color  colorMoon             = Color.blue;
	public  Color  colorAmbientNight     = Color.yellow;
	public  Color  colorCharNight        = Color.blue;
	public  Color  colorRimCharNight     = Color.red;

	[Header ("Day/Night GameObjects")]
	public  GameObject NightOnly;
	public  GameObject DayOnly;

	public  Light SunMoon;

	[Range(0, 1)]
	public  float dayToNigthFade         = 0;

	private Color  colorMix              = Color.red;
	private Color  colorRimChar          = Color.white;

	private bool firstTime               = true;

	void Start ()
	{

	}

	void Update () 
	{
		UpdateDayNightColor(dayToNigthFade);
	}

	void UpdateDayNightColor(float fadeFactor)
	{
		colorMix = (1 - fadeFactor) * colorAmbientDay + fadeFactor * colorAmbientNight;
		colorRimChar = (1 - fadeFactor) * colorRimCharDay + fadeFactor * colorRimCharNight;

		RenderSettings.ambientLight = colorMix;
		Shader.SetGlobalFloat ("dayToNight", fadeFactor);
		Shader.SetGlobalColor ("Ambient_Night_Char", colorCharNight);
		Shader.SetGlobalColor ("Ambient_Day_Char", colorCharDay);
		Shader.SetGlobalColor ("Color_Rim_Char", colorRimChar);

		if (SunMoon != null)
			SunMoon.color = (1 - fadeFactor) * colorSun + fadeFactor * colorMoon;
		
		if (NightOnly != null)
		{
			if (fadeFactor < 0.5)
				NightOnly.SetActive(false);
			else
				NightOnly.SetActive(true);
		}
		
		if (DayOnly != null)
		{
			if (fadeFactor >= 0.5)
				DayOnly.SetActive(false);
			else
				DayOnly.SetActive(true);
		}
	}	

	public void IsDay ()
	{
		Debug.Log ("IsDay");

		if (firstTime) 
		{
			firstTime = false;
			UpdateDayNightColor (0);
			this.GetComponent<Animator>().Play("Day");
		}
		else
		{
			if (dayToNigthFade == 1)
				this.GetComponent<Animator>().SetTrigger ("ToDay");
		}
	}

	public void IsNight ()
	{
		Debug.Log ("IsNigt");

		if (firstTime) 
		{
			firstTime = false;
			this.GetComponent<Animator>().Play("Night");
		}
		else
		{
			if (dayToNigthFade == 0)
				this.GetComponent<Animator>().SetTrigger ("ToNight");
		}
	}

	void OnDisable()
	{
		this.UpdateDayNightColor(0);
	}
}

/*
 * Base asset whose virtual GetMusicName can be overridden to supply a music name.
 */
using UnityEngine;

public class SceneMusicBaseScriptable : ScriptableObject
{
	public virtual string GetMusicName()
	{
		return "";
	}
}

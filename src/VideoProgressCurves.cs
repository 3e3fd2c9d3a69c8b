/*
 * Asset that can be created from the editor menu and holds a list of animation curves.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "VideoProgressCurves", menuName = "Settings/Video Progress Curves")]
public class VideoProgressCurves : ScriptableObject
{
    public List<AnimationCurve> curves;
}

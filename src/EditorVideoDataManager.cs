using Databrain.Helpers;
using DG.Tweening;
using Rewired;
using System;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.Video;
using XNode;

using Image = UnityEngine.UI.Image;
using Object = UnityEngine.Object;

[Serializable]
public class EditorVideoDataManager
{
}

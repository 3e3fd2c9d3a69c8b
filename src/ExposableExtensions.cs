using System;
using UnityEngine;


public class ExposableMonobehaviour : MonoBehaviour
{
}

[AttributeUsage(AttributeTargets.Property)]
public class ExposePropertyAttribute : System.Attribute
{
}

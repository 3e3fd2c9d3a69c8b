/*
 * Ranks break-alert icon levels, with values rising from None at 0 to High at 3.
 */
using UnityEngine;

public enum BreakIcon 
{ 
    None, 
    Low, 
    Middle, 
    High 
}

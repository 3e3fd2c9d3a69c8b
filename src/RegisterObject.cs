/*
 * Registers its GameObject in ReferencesManager under the name set in the inspector, during Awake,
 * so the object can be found by that name.
 */
using UnityEngine;


/// <summary>
/// Registers an object in references manager.
/// </summary>
public class RegisterObject : MonoBehaviour
{
    // =========================================================================================================================

    [SerializeField] string _nameToRegister = string.Empty;

    // =========================================================================================================================

    private void Awake()
    {
        ReferencesManager.RegisterObject(_nameToRegister, gameObject);
    }
}

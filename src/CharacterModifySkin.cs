/*
 * Writes an integer value as a float shader parameter on the character's skinned mesh material,
 * when a renderer is assigned.
 */
using UnityEngine;

public class CharacterModifySkin : MonoBehaviour
{

	[SerializeField]
    private SkinnedMeshRenderer characterMeshRenderer;


    // Funciones para manegar el shader del personaje

    public void ModifySkin(string parameter, int value)
    {
    	if(characterMeshRenderer != null)
    	{
    		characterMeshRenderer.material.SetFloat(parameter, value);
    	}
    }

}

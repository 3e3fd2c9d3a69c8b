/*
 * Game-level visual logic that holds one scene object and shows, hides or destroys it on request.
 */
using UnityEngine;

[CreateAssetMenu(menuName = ("Logic/Game"))]
public class GameLogic : VisualLogic
{
    GameObject currentGameObject;

    public override void InitLogic()
    {
        
    }

    public override void SetGameObject(GameObject go)
    {
        currentGameObject = go;
    }

    public override void SetGameObjectActive(bool active)
    {
        // Both overrides do nothing until SetGameObject has supplied an object.
        if (currentGameObject != null)
        {
            currentGameObject.SetActive(active);
        }
    }

    public override void DestroyGameObject()
    {
        if (currentGameObject != null)
        {
            Destroy(currentGameObject);
        }
    }
}

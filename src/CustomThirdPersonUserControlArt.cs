using UnityEngine;

[RequireComponent(typeof(ThirdPersonCharacter))]
public class CustomThirdPersonUserControlArt : MonoBehaviour
{
    private ThirdPersonCharacter m_Character;   
    private Transform m_Cam;                  
    private Vector3 m_CamForward;            
    private Vector3 m_Move;
    private Vector2 m_Walk;
    private Inputs inputs;

    private void Start()
    {
        inputs = new Inputs();
        inputs.Walking.Enable();
        // get the transform of the main camera
        if (Camera.main != null)
        {
            m_Cam = Camera.main.transform;
        }
        else
        {
            Debug.LogWarning(
                "Warning: no main camera found. Third person character needs a Camera tagged \"MainCamera\", for camera-relative controls.", gameObject);
        }

        m_Character = GetComponent<ThirdPersonCharacter>();
        m_Character.Init();
    }
    public void WalkUpdate(float x, float y)
    {

        // read inputs
        float h = x;
        float v = y;

        // calculate move direction to pass to character
        if (m_Cam != null)
        {
            // calculate camera relative direction to move:
            m_CamForward = Vector3.Scale(m_Cam.forward, new Vector3(1, 0, 1)).normalized;
            m_Move = v * m_CamForward + h * m_Cam.right;
        }
        else
        {
            // we use world-relative directions in the case of no main camera
            m_Move = v * Vector3.forward + h * Vector3.right;
        }
        if (Input.GetKey(KeyCode.LeftShift))
        {
            m_Move *= 0.5f;
        }
        else
        {
            m_Move *= 1;
        }
        // pass all parameters to the character control script
        if (m_Character != null)
        {
            m_Character.Move(m_Move, false);
        }
    }
    private void LateUpdate()
    {
        var move = inputs.Walking.Move.ReadValue<Vector2>();
        WalkUpdate(move.x, move.y);
    }
    private void OnDestroy()
    {
        if (inputs != null)
        {
            inputs.Walking.Disable();
            inputs.Dispose();
        }
    }
}

/*
 * Blends the Animator's look-at toward a target transform and poses hand IK, all from
 * OnAnimatorIK. SetTargetLookAt or lookAtCam starts a 0.6 second blend. From no target the look-at
 * weight ramps up; from a previous target the look point slides across; clearing the target fades
 * the weight out. After the look-at, and only once NorsatixController reports initialized, the
 * hands are placed around the HooksManager's equipped-item anchor. Without a held item, they are
 * set for the graffiti and kiss game states instead.
 */
using UnityEngine;

public class IkControl : MonoBehaviour
{
    /// <summary>
    /// The getter reports any custom look-at target, not just the camera; setting true fetches the
    /// main camera once and targets it.
    /// </summary>
    public bool lookAtCam
    {
        get { return _customLook; }
        set
        {
            if (value)
            {
                if (cam == null)
                {
                    cam = CameraManager.get.GetMainCamera();
                }
                SetTargetLookAt(cam.transform);
                _customLook = true;
            }
            else
            {
                SetTargetLookAt(null);
                _customLook = false;
            }
        }
    }

    private Camera cam;
    private Animator anim;
    private bool _customLook;

    private Transform chestTransform;
    private HooksManager hooksManager;

    private Transform targetLookAt;
    /// <summary>
    /// The look-at target being blended away from; it becomes targetLookAt when a blend completes
    /// and null when a fade-out completes.
    /// </summary>
    private Transform currentLookAt;

    /// <summary>
    /// Blend progress from 0 to 1, advanced by Time.deltaTime / 0.6 on each OnAnimatorIK call, so a
    /// blend lasts about 0.6 seconds at one call per frame.
    /// </summary>
    private float transition;
    private const float timeTransition = 0.6f;

    /// <summary>
    /// Passed as the overall, body and head weights to SetLookAtWeight.
    /// </summary>
    private const float lookAtTotalWeight = 0.8f;
    private const float lookAtHeadWeight = 0.8f;
    private const float lookAtBodyWeight = 0.19999999f;

    /// <summary>
    /// Offsets in world units along the character's forward, right and up axes. Hands are placed
    /// around the item anchor and elbow hints around the chest, mirrored left and right.
    /// </summary>
    [Header("Hand Position While Holding Item")]
    public float HandPosforwdMult = 0.1f;

    public float HandPosRightMult = 0.13f;
    public float HandPosupMult = 0.03f;

    public float ElbowPosforwdMult = 0.1f;
    public float ElbowPosRightMult = 0.13f;
    public float ElbowPosupMult = 0.03f;


    /// <summary>
    /// Euler angles applied to each hand's IK rotation; z is 180 for the left hand and -180 for the
    /// right.
    /// </summary>
    public float leftHandrotx = 0;
    public float leftHandroty = 0;
    public float leftHandRotz = 180;
    public float rightHandrotx = 0;
    public float rightHandroty = 0;
    public float rightHandRotz = 180* - 1;
    private void Start()
    {
        // Without a look target set before Start, the blend is marked complete so nothing fades at
        // first.
        if (!_customLook)
        {
            currentLookAt = null;
            targetLookAt = null;
            transition = 1;
        }

        anim = GetComponent<Animator>();
        hooksManager = GetComponent<HooksManager>();
        // May be null if the avatar has no upper chest mapped; the held-item IK is then skipped.
        chestTransform = anim.GetBoneTransform(HumanBodyBones.UpperChest);
    }

    public void SetTargetLookAt(Transform _target)
    {
        // Only a change of target restarts the blend; currentLookAt is left alone so the blend
        // starts from the previous target.
        if (targetLookAt != _target)
        {
            targetLookAt = _target;
            transition = 0;
            _customLook = targetLookAt != null;
        }
    }

    public Transform GetTargetLookAt()
    {
        return targetLookAt;
    }

    void OnAnimatorIK(int layerIndex)
    {
        // A target that becomes inactive is dropped, which starts a fade-out.
        if (targetLookAt != null && !targetLookAt.gameObject.activeInHierarchy)
        {
            SetTargetLookAt(null);
        }

        if (_customLook && targetLookAt != null)
        {
            if (transition < 1)
            {
                transition += Time.deltaTime / timeTransition;

                // Clamped and promoted before the branch below, so the finishing call already aims
                // fully at the target.
                if (transition >= 1)
                {
                    transition = 1;
                    currentLookAt = targetLookAt;
                }

                // With no previous target the weight ramps in; at transition 0.5 it is 0.5 * 0.8 =
                // 0.4.
                if (currentLookAt == null)
                {
                    if (anim != null)
                    {
                        anim.SetLookAtWeight(transition * lookAtTotalWeight, lookAtBodyWeight, lookAtHeadWeight);
                        anim.SetLookAtPosition(targetLookAt.position);
                    }
                }
                else
                {
                    // Between two targets the weight stays full and the aim point slides from the
                    // old target to the new one.
                    Vector3 lookPos = Vector3.Lerp(currentLookAt.position, targetLookAt.position, transition);
                    anim.SetLookAtWeight(lookAtTotalWeight, lookAtBodyWeight, lookAtHeadWeight);
                    anim.SetLookAtPosition(lookPos);
                }
            }
            else
            {
                anim.SetLookAtWeight(lookAtTotalWeight, lookAtBodyWeight, lookAtHeadWeight);
                anim.SetLookAtPosition(targetLookAt.position);
            }
        }
        else
        {
            if (transition < 1)
            {
                transition += Time.deltaTime / timeTransition;

                if (transition >= 1)
                {
                    transition = 1;
                    currentLookAt = null;
                    targetLookAt = null;
                }
                else
                {
                    if (currentLookAt != null)
                    {
                        // Fade-out: at transition 0.25 the weight is 0.75 * 0.8 = 0.6, still aimed
                        // at the old target.
                        anim.SetLookAtWeight((1 - transition) * lookAtTotalWeight, lookAtBodyWeight,
                            lookAtHeadWeight);
                        anim.SetLookAtPosition(currentLookAt.position);
                    }
                }
            }
        }

        // The look-at above still applies when this returns; the hand IK below needs the
        // controller initialized.
        if (NorsatixController.Instance == null)
        {
            return;
        }
        if (!NorsatixController.Instance.IsInitialized)
        {
            return;
        }

        if (hooksManager != null && hooksManager.HasItemEquipped())
        {
            if (hooksManager != null && hooksManager.itemEquippedTransform != null && chestTransform != null)
            {
                Transform equippedAnchor = hooksManager.itemEquippedTransform;
                if (equippedAnchor.childCount > 0)
                {
                    // The anchor itself is moved on each call to 0.3 ahead of and 0.1 below the
                    // upper chest, and both hands follow it.
                    equippedAnchor.position =
                        chestTransform.position + this.transform.forward * 0.3f -
                        this.transform.up * 0.1f;

                    // With default values the left hand goes 0.1 behind, 0.13 left of and 0.03
                    // below the anchor; the right hand mirrors it to the right.
                    anim.SetIKPosition(AvatarIKGoal.LeftHand, equippedAnchor.position
                        - this.transform.forward * HandPosforwdMult
                        - this.transform.right * HandPosRightMult
                        - this.transform.up * HandPosupMult);
                    anim.SetIKPosition(AvatarIKGoal.RightHand,
                        equippedAnchor.position - this.transform.forward * HandPosforwdMult + this.transform.right *  HandPosRightMult - this.transform.up * HandPosupMult);
                    anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1f);
                    anim.SetIKPositionWeight(AvatarIKGoal.RightHand, 1f);
                    // Hand rotations use the anchor parent's local rotation, not its world
                    // rotation, combined with the per-hand Euler offsets.
                    anim.SetIKRotation(AvatarIKGoal.LeftHand,
                        equippedAnchor.parent.transform.localRotation * Quaternion.Euler(leftHandrotx, leftHandroty, leftHandRotz));
                    anim.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1f);
                    anim.SetIKRotation(AvatarIKGoal.RightHand,
                        equippedAnchor.parent.transform.localRotation * Quaternion.Euler(rightHandrotx, rightHandroty, rightHandRotz));
                    anim.SetIKRotationWeight(AvatarIKGoal.RightHand, 1f);

                    anim.SetIKHintPosition(AvatarIKHint.LeftElbow, chestTransform.position + this.transform.forward * ElbowPosforwdMult - this.transform.right * ElbowPosRightMult - this.transform.up * ElbowPosupMult);
                    anim.SetIKHintPositionWeight(AvatarIKHint.LeftElbow, 1f);
                    anim.SetIKHintPosition(AvatarIKHint.RightElbow, chestTransform.position + this.transform.forward * ElbowPosforwdMult + this.transform.right * ElbowPosRightMult - this.transform.up * ElbowPosupMult);
                    anim.SetIKHintPositionWeight(AvatarIKHint.RightElbow, 1f);
                }
            }

            // While an item is held, the graffiti and kiss poses below are skipped.
            return;
        }

        if (ManagerSingleton<GameStateManager>.get.currentState is GameStateGraffitiPaint c)
        {
            // Applies only to the player's own animator, compared by instance ID.
            if (this.transform.GetInstanceID() ==
                ManagerSingleton<PlayerManager>.get.animator.transform.GetInstanceID())
            {
                // With c.x and c.y both 0 the hand sits 0.1 right and 0.9 up; both 1 give 0.7
                // right and 1.5 up, always 0.3 ahead.
                anim.SetIKPosition(AvatarIKGoal.RightHand,
                    this.transform.position + this.transform.forward * 0.3f + this.transform.right * (0.1f + 0.6f*c.x) +
                    this.transform.up * (0.9f + 0.6f*c.y));
                anim.SetIKPositionWeight(AvatarIKGoal.RightHand, 1f);
                anim.SetIKRotation(AvatarIKGoal.RightHand,
                    this.transform.parent.transform.localRotation * Quaternion.Euler(-90, 0, 0));
                anim.SetIKRotationWeight(AvatarIKGoal.RightHand, 1f);
            }
        }
        else if (ManagerSingleton<GameStateManager>.get.currentState is GameStateKiss &&
            _kissTarget != null)
        {
            // Set after the look-at above, so these values replace it for this call whenever a
            // kiss target exists.
            anim.SetLookAtPosition(_kissTarget.position);
            anim.SetLookAtWeight(_kissWeight, lookAtBodyWeight, lookAtHeadWeight);
        }
    }

    private Transform _kissTarget;
    private float _kissWeight;

    /// <summary>
    /// The stored kiss target is never cleared here and is only read while GameStateKiss is
    /// current.
    /// </summary>
    public void SetKissTarget(Transform target, float weight)
    {
        if (_kissTarget != target || Mathf.Abs(_kissWeight - weight) > Mathf.Epsilon)
        {
            _kissTarget = target;
            _kissWeight = weight;
        }
    }
}

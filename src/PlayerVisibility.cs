/*
 * Fades a character in or out by driving the "_Vanish" float on every material under it.
 * PlayerVisibility caches the materials on enable and pushes vanish to them in Update only when
 * the value changes. Vanish starts a coroutine that yields a reused WaitForObjectVanish, which is
 * polled each frame. That instruction ramps vanish linearly from 0 to 1 when hiding or from 1 to 0
 * when showing over the given time, then lands exactly on the end value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaitForObjectVanish : CustomYieldInstruction
{
    private PlayerVisibility playerVisibility;

    private float timeVanish;
    private float inverseTimeVanish;

    private bool isHide;
    private float startTime;
    private float duration;
    private float percent;

    public override bool keepWaiting
    {
        get
        {
            duration = Time.time - startTime;

            if (duration < timeVanish)
            {
                // Fraction of the fade elapsed; with a time of 0.4 and 0.1 s elapsed it is 0.25,
                // giving vanish 0.25 when hiding or 0.75 when showing.
                percent = duration * inverseTimeVanish;

                if (isHide)
                {
                    playerVisibility.vanish = percent;
                }
                else
                {
                    playerVisibility.vanish = 1 - percent;
                }

                return true;
            }

            // Once the time is up, the exact end value is set so the fade never stops at a partial
            // frame value.
            if (isHide)
            {
                playerVisibility.vanish = 1f;
            }
            else
            {
                playerVisibility.vanish = 0f;
            }

            return false;
        }
    }

    public WaitForObjectVanish(PlayerVisibility _playerVisibility, float _timeVanish, bool _isHide)
    {
        playerVisibility = _playerVisibility;
        Init(_timeVanish, _isHide);
    }

    public void Init(float _timeVanish, bool _isHide)
    {
        startTime = Time.time;

        timeVanish = _timeVanish;
        // Avoids dividing by zero; with a zero time, duration < timeVanish is false on the first
        // poll, so the wait ends at once on the end value.
        inverseTimeVanish = Mathf.Abs(_timeVanish) > Mathf.Epsilon ? 1f / _timeVanish : _timeVanish;

        isHide = _isHide;
    }
}


public class PlayerVisibility : MonoBehaviour
{
    private const string KEY_VANISH = "_Vanish";
    [SerializeField, Range(0f, 1f)]
    public float vanish = 0;

    private List<Material> materials;


    private const float DefaultTimeVanish = 0.4f;

    /// <summary>
    /// Outside the 0–1 range of vanish, so the first Update always pushes the value to the
    /// materials.
    /// </summary>
    private float prevVanish = -1f;

    private WaitForObjectVanish _waiter;

    void Awake()
    {
        // One waiter per component is reused by every Vanish call; Init resets its start time for
        // each fade.
        _waiter = new WaitForObjectVanish(this, 0f, false);
    }

    void OnEnable()
    {
        LoadRenderers();
    }
    /// <summary>
    /// Rebuilt on each enable and includes inactive children. Renderer.materials hands back
    /// per-renderer material instances, so changing these does not touch shared assets.
    /// </summary>
    public void LoadRenderers()
    {
        materials = new List<Material>();

        Renderer[] rends = gameObject.GetComponentsInChildren<Renderer>(true);

        for (int r = 0; r < rends.Length; r++)
        {
            for (int m = 0; m < rends[r].materials.Length; m++)
            {
                materials.Add(rends[r].materials[m]);
            }
        }
    }

    void Update()
    {
        if (prevVanish != vanish)
        {
            prevVanish = vanish;

            for (int m = 0; m < materials.Count; m++)
            {
                if (materials[m] != null)
                {
                    materials[m].SetFloat(KEY_VANISH, vanish);
                }
            }
        }
    }

    public void Vanish(bool _isHide, System.Action onComplete)
    {
        StartCoroutine(cVanish(DefaultTimeVanish, _isHide, onComplete));
    }

    private IEnumerator cVanish(float _timeVanish, bool _isHide, System.Action onComplete)
    {
        StopCoroutine(_waiter);

        // Overlapping Vanish calls share this waiter, so a newer call restarts the ramp that an
        // older coroutine is also waiting on, and both finish when it ends.
        _waiter.Init(_timeVanish, _isHide);
        yield return _waiter;

        onComplete?.Invoke();
    }

}

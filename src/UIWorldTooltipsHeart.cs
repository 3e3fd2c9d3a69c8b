/*
 * Animates a heart image's fill from an old relationship value to a new one, then hides after a
 * delay. The relation-level overload maps points from the level's range onto minFilled..maxFilled.
 * When the level changes, the heart fills to the old level's maximum, then restarts from the new
 * level's minimum up to the new value. Each stage starts the next from its completion callback, so
 * the chain ends in Hide, which also makes a referenced story NPC hide and show its icons again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIWorldTooltipsHeart : UIWorldTooltipsBase
{
    [SerializeField]
    private Image filledIcon;
    [SerializeField]
    [Range(0, 1)]
    private float minFilled = 0;
    [SerializeField]
    [Range(0, 1)]
    private float maxFilled;

    [SerializeField]
    private float delay = 2f;

    [SerializeField] 
    private float speed = 0.4f;

    public void SetTooltipIcon(GameObject reference, int previous_value, int next_value, SocialRelationLevel previousRelation, SocialRelationLevel currentRelation)
    {
        SetTooltip(reference);
        StopAllCoroutines();

        // Both fills use the previous level's point range, because that level is loaded first.
        DB.SocialRelationLevels levels = ManagerSingleton<DataManager>.get.db.SocialRelationLevels.GetByRelation_Type(previousRelation);
        float startFill = GetFillValue(levels, previous_value);
        float endFill = GetFillValue(levels, next_value);

        if(previousRelation != currentRelation)
        {
            // On a level change the old level fills to its maximum first; the callback then loads
            // the new level's bounds and fills from its minimum to next_value.
            endFill = GetFillValue(levels, levels.relation_points_max);
            StartCoroutine(cFillHeart(startFill, endFill, ()=> {
                levels = ManagerSingleton<DataManager>.get.db.SocialRelationLevels.GetByRelation_Type(currentRelation);
                startFill = GetFillValue(levels, levels.relation_points_min);
                endFill = GetFillValue(levels, next_value);
                StartCoroutine(cFillHeart(startFill, endFill, ()=> {
                    StartCoroutine(Utils.DelayedFunction(()=> {
                        Hide();
                    }, delay));
                }));
            }));
        }
        else
        {
            // A value at or above the level maximum hides after half the delay.
            StartCoroutine(cFillHeart(startFill, endFill, ()=> {
                StartCoroutine(Utils.DelayedFunction(() => {
                    Hide();
                }, next_value >= levels.relation_points_max ? delay / 2 : delay));
            }));
        }
    }

    public void SetTooltipIcon(GameObject reference, int previous_value, int next_value, int minValue, int maxValue)
    {
        SetTooltip(reference);
        StopAllCoroutines();

        // Fills are fractions of maxValue: going from 3 of 5 to 4 of 5 fills 0.6 to 0.8.
        float startFill = (float)previous_value / maxValue;
        float endFill = (float)next_value / maxValue;

        // Reaching maxValue fills to 1, then runs a second fill from minValue up to 1 before the
        // delayed hide.
        if(next_value == maxValue)
        {
            endFill = 1;
            StartCoroutine(cFillHeart(startFill, endFill, () => {
                startFill = (float)minValue / maxValue;
                endFill = 1;
                StartCoroutine(cFillHeart(startFill, endFill, () => {
                    StartCoroutine(Utils.DelayedFunction(() => {
                        Hide();
                    }, delay));
                }));
            })); 
        }
        else
        {
            StartCoroutine(cFillHeart(startFill, endFill, () => {
                StartCoroutine(Utils.DelayedFunction(() => {
                    Hide();
                }, delay));
            }));
        }

    }

    /// <summary>
    /// Fill rises by speed per second and is clamped at to. If to is at or below from, the loop
    /// never runs and onComplete fires at once. For example, speed 0.4 from 0.2 to 0.6 takes about
    /// one second.
    /// </summary>
    IEnumerator cFillHeart(float from, float to, System.Action onComplete)
    {
        filledIcon.fillAmount = from;
        while (filledIcon.fillAmount < to)
        {
            filledIcon.fillAmount += Time.deltaTime * speed;
            if(filledIcon.fillAmount > to)
            {
                filledIcon.fillAmount = to;
            }
            yield return null;
        }

        onComplete?.Invoke();
    }

    /// <summary>
    /// Passes value with the level's minimum and maximum points and the minFilled..maxFilled range
    /// to MathHelpers.SetRange.
    /// </summary>
    float GetFillValue(DB.SocialRelationLevels levels, int value)
    {
        return MathHelpers.SetRange(value , levels.relation_points_min , levels.relation_points_max , minFilled, maxFilled);
    }

    public override void Hide()
    {
        base.Hide();

        // After hiding, a StoryNPCController on the reference gets its icons hidden and then
        // shown, in that order.
        if (referenceGO != null && referenceGO.TryGetComponent<StoryNPCController>(out StoryNPCController npc))
        {
            npc.HideNPCIcons();
            npc.ShowNPCIcons();
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Active itself but not in the hierarchy means a parent was disabled; Hide then
        // deactivates this object and stops its coroutines.
        if(gameObject.activeSelf && !gameObject.activeInHierarchy)
            Hide();
    }
}

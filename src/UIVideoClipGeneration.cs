/*
 * Plays the feedback for a newly made clip. A generated clip card appears at its start position
 * with a flash, a label grades the score, and matched emoji icons appear one by one. The card then
 * flies to the stack position and is hidden. Setup records both positions and must run before
 * AddClip.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using MelroTia;
using MelroTia.UI;

public class UIVideoClipGeneration : MonoBehaviour
{
    [SerializeField]
    private UICommonClip UICommonClipGen;
    private Transform clipGenTr;

    [SerializeField]
    private UICommonClip UICommonClipStack;
    private Transform clipStackTr;

    [SerializeField]
    private GameObject labelResultGood;

    [SerializeField]
    private GameObject labelResultMedium;

    [SerializeField]
    private GameObject labelResultBad;

    [SerializeField]
    private List<Image> emojisFound;

    [SerializeField]
    private GameObject flashPanel;

    private Vector3 initPos;
    private Vector3 endPos;

    public void Setup()
    {
        flashPanel.SetActive(false);
        UICommonClipGen.gameObject.SetActive(false);
        clipGenTr = UICommonClipGen.transform;
        clipStackTr = UICommonClipStack.transform;
        // Start and end positions are captured once, in world space, at setup.
        initPos = clipGenTr.position;
        endPos = clipStackTr.position;
    }

    public void AddClip(DB.VideoClip clip, List<Emoji> matchedEmojis)
    {
        // Entry and exit clips get their connection strings overwritten on the passed clip object
        // itself before display.
        if (clip.is_enter)
        {
            clip.connections_in = "000";
        }
        if (clip.is_exit)
        {
            clip.connections_out = "000";
        }
        UICommonClipGen.SetClip(clip);
        clipGenTr.position = initPos;
        UICommonClipGen.gameObject.SetActive(true);
        flashPanel.SetActive(true);

        
        for (int i = 0; i < emojisFound.Count; i++)
        {
            emojisFound[i].gameObject.SetActive(false);
        }
        
        // Grading: a score of 7 or more is good, 4 up to below 7 is medium, and below 4 is bad;
        // for example, 5 shows the medium label.
        if (clip.score >= 7)
        {
            labelResultGood.SetActive(true);
            labelResultMedium.SetActive(false);
            labelResultBad.SetActive(false);
        }
        else if (clip.score >= 4)
        {
            labelResultGood.SetActive(false);
            labelResultMedium.SetActive(true);
            labelResultBad.SetActive(false);
        }
        else
        {
            labelResultGood.SetActive(false);
            labelResultMedium.SetActive(false);
            labelResultBad.SetActive(true);
        }

        StartCoroutine(DelayEmojies(matchedEmojis));

        // The card scales for 0.5 s, then the move and a 2 s scale run together, so it is hidden
        // about 2.5 s later when the sequence completes.
        Sequence seq = DOTween.Sequence();
        seq.Append(this.clipGenTr.DOScale(new Vector3(1,1,1), 0.5f));
        seq.Append(this.clipGenTr.DOMove(endPos, 1));
        seq.Join(this.clipGenTr.DOScale(new Vector3(1, 1, 1), 2)).Pause().SetAutoKill(true).OnComplete(() =>
        {
            UICommonClipGen.gameObject.SetActive(false);
            flashPanel.SetActive(false);
        });
        seq.Play();

    }

    IEnumerator DelayEmojies(List<Emoji> matchedEmojis)
    {
        for (int i = 0; i < emojisFound.Count; i++)
        {
            // Matched emojis appear in order, 0.2 real seconds apart. Unused icons are hidden one
            // per frame, and matches beyond the number of icon slots are not shown.
            if (i < matchedEmojis.Count)
            {
                emojisFound[i].gameObject.SetActive(true);
                emojisFound[i].sprite = matchedEmojis[i].icon;
                yield return Yielder.RealSeconds(0.2f);
            }
            else
            {
                emojisFound[i].gameObject.SetActive(false);
                yield return null;
            }
        }
    }
}

/*
 * Plays ClipToPlay on m_Animation, waits the clip's length in scaled time, then calls
 * Interaction.Interact and sets AnimationCondition satisfied, skipping either one if it is
 * unassigned.
 */
using System.Collections;
using System.Collections.Generic;
using Quadanor.Core.ConditionReaction;
using UnityEngine;

public class EventOnAnimationComplete : MonoBehaviour
{
    public Animation m_Animation;
    public Interactable Interaction;
    public AnimationClip ClipToPlay;
    public Condition AnimationCondition;

    public void PlayAnimation()
    {
        // Play() without arguments plays the component's current clip, so the clip is set first.
        m_Animation.clip = ClipToPlay;
        StartCoroutine(StartAnimationAndWaitForComplete());
    }

    IEnumerator StartAnimationAndWaitForComplete()
    {
        m_Animation.Play();
        yield return new WaitForSeconds(ClipToPlay.length);
        if (Interaction != null) Interaction.Interact();
        if (AnimationCondition != null) AnimationCondition.satisfied = true;
    }
}

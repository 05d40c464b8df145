/*
 * Maps abstract animation states to Animator bool parameters and switches between them so that
 * only one is raised at a time. SetState picks a parameter name from one of three sources: a fixed
 * name per state, the skill table for attacks, or the bullet effect for hits. It then hands that
 * name to SetAnimate. GetAnimatorLength looks up clip durations by clip name in the animator's
 * controller.
 */
using System;
using UnityEngine;

public class AnimationManager : Singleton<AnimationManager>
{

    /// <summary>
    /// skillId is read only for attack, where it is a skill id, and for beHit, where it is cast to
    /// int and treated as a bullet effect id. A null animator is ignored without error.
    /// </summary>
    public void SetState(Animator anim, AnimateState state, long skillId = 0)
    {
        if (anim == null)
            return;

        switch (state)
        {
            case AnimateState.idle:
                SetAnimate(anim, "idle");
                break;
            case AnimateState.run:
                SetAnimate(anim, "run");
                break;
            case AnimateState.run2:
                SetAnimate(anim, "run2");
                break;
            case AnimateState.jump:
                SetAnimate(anim, "jump");
                break;
            case AnimateState.attack:
                SetAnimate(anim, this.GetAnimate(skillId));
                break;
            case AnimateState.beHit:
                // An effect id outside the five listed cases yields an empty name, and SetAnimate
                // then leaves the animator exactly as it was.
                SetAnimate(anim, this.GetBeHitAnimate((int)skillId));
                break;
            case AnimateState.handUp:
                SetAnimate(anim, "handUp");
                break;
            case AnimateState.fallDown:
                SetAnimate(anim, "fallDown");
                break;
            case AnimateState.firstUp:
                SetAnimate(anim, "firstUp");
                break;
            case AnimateState.secondUp:
                SetAnimate(anim, "secondUp");
                break;
            case AnimateState.onTheFloor:
                SetAnimate(anim, "onTheFloor");
                break;
            case AnimateState.ride:
                SetAnimate(anim, "ride");
                break;
            case AnimateState.explode:
                SetAnimate(anim, "explode");
                break;
            case AnimateState.sleep:
                SetAnimate(anim, "sleep");
                break;
            case AnimateState.sleep2:
                SetAnimate(anim, "sleep2");
                break;
            case AnimateState.dieFly:
                SetAnimate(anim, "dieFly");
                break;
            default:
                SetAnimate(anim, "idle");
                break;
        }
    }

    /// <summary>
    /// animate_name and animate are separate fields of the same skill row; only animate is used to
    /// drive the Animator in this class.
    /// </summary>
    public string GetAnimationName(long skillId)
    {
        return DataManager.Instance.GetSkillItemByID(skillId).animate_name;
    }

    private string GetAnimate(long skillId)
    {
        return DataManager.Instance.GetSkillItemByID(skillId).animate;
    }

    /// <summary>
    /// Returns the length of the first clip whose name matches exactly, or 0 when none does, so a
    /// result of 0 also signals a missing clip.
    /// </summary>
    public float GetAnimatorLength(Animator animator, string name)
    {
        float length = 0;
        AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
        foreach (AnimationClip clip in clips)
        {
            if (clip.name.Equals(name))
            {
                length = clip.length;
                break;
            }
        }
        return length;
    }

    /// <summary>
    /// Clears every parameter before raising the requested one, so the bool parameters act as
    /// mutually exclusive states. An empty name returns before anything is cleared. Update(0)
    /// advances the animator by zero time before the parameters change.
    /// </summary>
    public void SetAnimate(Animator animator, string parameterName)
    {
        if (string.IsNullOrEmpty(parameterName))
            return;
        animator.Update(0);
        for (int i = 0; i < animator.parameterCount; i++)
        {
            animator.SetBool(animator.parameters[i].name, false);
        }
        animator.SetBool(parameterName, true);
    }

    private string GetBeHitAnimate(int effectId)
    {
        switch (effectId)
        {
            case (int)BulletEffect.forward:
                return "beAttackForward";
            case (int)BulletEffect.back:
                return "beAttackBack";
            case (int)BulletEffect.fall_down:
                return "fallDown";
            case (int)BulletEffect.hit_fly:
                return "hitFly";
            case (int)BulletEffect.hit_ricochet:
                return "firstUp";
            default:
                return "";
        }
    }
}

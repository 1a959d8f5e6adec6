using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAnimator : MonoBehaviour
{
    public Animator anim;
    public Vector4 animTargetVelocity;

    [SerializeField]
    private float velocityLerpSpeed = 10f;

    public Action<string> OnAnimationEvent;
    public Action<Message_Player_Update> Action_OnDeSerializeNetworkProperties;

    private Vector4 animVelocity;
    private PlayerFullBodyAnimation fullBodyAnimation;
    private readonly List<string> triggers = new List<string>();
    private readonly List<string> autoCancelTriggers = new List<string>();
    private Network_Player playerNetwork;

    public Vector4 AnimVelocity { get { return animVelocity; } }

    private void Awake()
    {
        playerNetwork = GetComponentInParent<Network_Player>();
    }

    private void Update()
    {
        float t = Time.deltaTime * velocityLerpSpeed;
        animVelocity = new Vector4(Mathf.Lerp(animVelocity.x, animTargetVelocity.x, t), Mathf.Lerp(animVelocity.y, animTargetVelocity.y, t), Mathf.Lerp(animVelocity.z, animTargetVelocity.z, t), Mathf.Lerp(animVelocity.w, animTargetVelocity.w, t));
        anim.SetFloat("VelocityX", animVelocity.x);
        anim.SetFloat("VelocityY", animVelocity.y);
        anim.SetFloat("VelocityZ", animVelocity.z);
        anim.SetFloat("LookY", animVelocity.w);
    }

    private void LateUpdate()
    {
        foreach (string trigger in autoCancelTriggers)
        {
            anim.ResetTrigger(trigger);
        }
        autoCancelTriggers.Clear();
    }

    public void SetAnimVelocity(Vector4 velocity)
    {
        animTargetVelocity = velocity;
    }

    public void SetAnimation(PlayerAnimation animation, bool autoCancel = false, bool value = true)
    {
        string[] parts = animation.ToString().Split('_');
        switch (parts[0])
        {
            case "Index":
                anim.SetInteger("AnimationIndex", value ? int.Parse(parts[1]) : 0);
                break;
            case "Trigger":
                if (value)
                {
                    anim.SetTrigger(parts[1]);
                }
                triggers.Add(parts[1]);
                if (autoCancel)
                {
                    autoCancelTriggers.Add(parts[1]);
                }
                break;
        }
    }

    public void SetAnimation(PlayerFullBodyAnimation animation)
    {
        fullBodyAnimation = animation;
        anim.SetInteger("FullBodyAnimation", (int)animation);
    }

    public bool IsInFullBodyAnimation(PlayerFullBodyAnimation animation)
    {
        return fullBodyAnimation == animation;
    }

    public void ReselectAnimation()
    {
        Item_Base itemInHand = playerNetwork.PlayerItemManager.useItemController.GetCurrentItemInHand();
        if (itemInHand != null && itemInHand.settings_usable.AnimationOnSelect != PlayerAnimation.None)
        {
            SetAnimation(itemInHand.settings_usable.AnimationOnSelect);
        }
        else
        {
            SetAnimation(PlayerAnimation.Index_0_Idle);
        }
    }

    public string[] GetTriggers()
    {
        string[] sentTriggers = triggers.ToArray();
        triggers.Clear();
        return sentTriggers;
    }

    public void SetNetworkProperties(Message_Player_Update msg)
    {
        animTargetVelocity = msg.AnimationVelocity;
        anim.SetBool("ItemHit", msg.Anim_ItemHit);
        foreach (string trigger in msg.anim_triggers)
        {
            anim.SetTrigger(trigger);
        }

        Action_OnDeSerializeNetworkProperties?.Invoke(msg);
    }

    public void AnimationEvent(string parameter)
    {
        OnAnimationEvent?.Invoke(parameter);
    }
}

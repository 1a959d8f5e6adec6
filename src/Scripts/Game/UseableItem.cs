/*
 * Base class for items used by holding the use button. While the button is held, each Update calls
 * ChannelItem, which adds frame time until progress reaches originItemChannelTime; it then fires
 * OnChannelFinished and resets. Subclasses hook OnChannelFinished and OnStartChanneling. Releasing
 * the button or deselecting the tool resets the progress and the load circle. When
 * useDelayBetweenChannels is set, canChannel blocks the next channel for channelDelay seconds.
 */
using System;
using UnityEngine;

public class UseableItem : UsableTool
{
    [SerializeField]
    private bool useCanvasLoadCircle = true;

    [SerializeField]
    private float originItemChannelTime = 1;

    [SerializeField]
    private float channelDelay = 0.5f;

    protected Action OnChannelFinished;

    /// <summary>
    /// Cleared at the start of every Update and set only by ChannelItem, so it is true only in
    /// frames where the channel advanced.
    /// </summary>
    protected bool isChanellingItem;

    protected CanvasHelper canvas;

    [SerializeField]
    private bool useDelayBetweenChannels;

    /// <summary>
    /// Set false only after a finished channel when useDelayBetweenChannels is on;
    /// HandleChannelDelay, tool select and tool deselect set it back to true.
    /// </summary>
    private bool canChannel = true;

    protected float currentItemChannelTime;

    protected bool IsChannelFinished
    {
        get { return currentItemChannelTime >= originItemChannelTime; }
    }

    protected override void Start()
    {
        base.Start();

        // Remote copies never fetch the canvas, so the load-circle helpers skip them through their
        // null check.
        if (!playerNetwork.IsLocalPlayer)
            return;

        canvas = ComponentManager<CanvasHelper>.Value;

        OnReleaseUseButton += ResetItemChannel;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removing a handler that was never added does nothing in C#, so this also runs safely on
        // remote copies.
        OnReleaseUseButton -= ResetItemChannel;
    }

    protected override bool Update()
    {
        isChanellingItem = false;
        // The channel advances only when base.Update returns true and use is held; this method
        // itself always returns true.
        if (base.Update())
        {
            if (isHoldingUseButton && canChannel)
            {
                ChannelItem();
            }
        }

        return true;
    }

    protected override void OnToolSelect()
    {
        base.OnToolSelect();
        canChannel = true;
    }

    protected override void OnToolDeSelect()
    {
        base.OnToolDeSelect();

        isChanellingItem = false;
        canChannel = true;
        currentItemChannelTime = 0;
        if (canvas != null)
            canvas.SetLoadCircle(false);

        // Cancels a pending delay, because canChannel has already been restored above.
        if (IsInvoking("HandleChannelDelay"))
            CancelInvoke("HandleChannelDelay");
    }

    public virtual bool ChannelItem()
    {
        // Zero progress marks the first frame of a channel, and that is when OnStartChanneling
        // fires.
        if (currentItemChannelTime <= 0)
            OnStartChanneling();

        currentItemChannelTime += Time.deltaTime;
        isChanellingItem = true;
        UpdateLoadCircle();

        // E.g. with originItemChannelTime 1 and 0.02 s frames, the channel finishes on about the
        // 50th call.
        if (IsChannelFinished)
        {
            if (useDelayBetweenChannels)
            {
                canChannel = false;
                Invoke("HandleChannelDelay", channelDelay);
            }

            // The delay is scheduled before listeners run, and progress is reset after they run,
            // so the next held frame starts a fresh channel unless canChannel blocks it.
            OnChannelFinished.CallSafe();

            ResetItemChannel();
        }

        return true;
    }

    protected virtual void OnStartChanneling()
    {

    }

    /// <summary>
    /// Resets Channeling and related aspects.
    /// </summary>
    protected virtual void ResetItemChannel()
    {
        currentItemChannelTime = 0;
        
        // Updating with zero progress empties the circle before it is hidden.
        UpdateLoadCircle();
        HideLoadCircle();
    }

    protected virtual void HandleChannelDelay()
    {
        canChannel = true;
    }

    private void UpdateLoadCircle()
    {
        if (useCanvasLoadCircle && canvas != null)
            canvas.SetLoadCircle(Helper.NormalizeValue(currentItemChannelTime, 0, originItemChannelTime));
    }

    private void HideLoadCircle()
    {
        if (useCanvasLoadCircle && canvas != null)
            canvas.SetLoadCircle(false);
    }
}

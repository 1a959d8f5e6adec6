/*
 * A stat slider that pulses its fill and an overlay image while the stat's normalized value is
 * below Stat_WellBeing.WellBeingLimit. blinkAmount fades the pulse in when the stat is low and out
 * twice as fast once it recovers; each frame the pulse alpha is a sine wave scaled by blinkAmount
 * and applied to the overlay and both fills.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISlider_Stat : UISlider_Target
{
    public RectTransform sliderTransform;

    [SerializeField] private float sineHeight = 1f;
    [SerializeField] private float sineFrequency = 1f;
    [SerializeField] private float blinkFadeSpeed = 0.5f;
    [SerializeField] private Image blinkImage = null;
    [SerializeField] private Image sliderFill = null;
    [SerializeField] private Image targetSliderFill = null;
    private MaterialPropertyBlock blinkMaterialBlock;
    private float blinkAmount = 0f;

    protected override void Awake()
    {
        base.Awake();

        enabled = true;
    }

    protected override void Update()
    {
        base.Update();

        // Without an overlay image the component disables itself, after base.Update has run this
        // frame.
        if (blinkImage == null)
        {
            enabled = false;

            return;
        }

        // Blink if stat is low
        if (NormalizedValue < Stat_WellBeing.WellBeingLimit)
        {
            if (blinkAmount != 1)
            {
                blinkAmount = Mathf.MoveTowards(blinkAmount, 1, Time.deltaTime * blinkFadeSpeed);
                // Snaps to full strength near the top so the ramp finishes.
                if (blinkAmount > 0.95f)
                {
                    blinkAmount = 1f;
                }
            }

            HandleBlinking();
        }
        else
        {
            if (blinkAmount > 0)
            {
                blinkAmount = Mathf.MoveTowards(blinkAmount, 0, Time.deltaTime * blinkFadeSpeed * 2f);
                // Below 0.05 the pulse stops: the overlay becomes transparent and the fills return
                // to full opacity.
                if (blinkAmount < 0.05f)
                {
                    blinkAmount = 0f;
                    blinkImage.color = new Color(1f, 1f, 1f, 0);
                    SetSliderAlpha(1f);
                }
                else
                {
                    HandleBlinking();
                }
            }
        }
    }

    private void HandleBlinking()
    {
        var sin = Mathf.Sin(Time.timeSinceLevelLoad * sineFrequency) * sineHeight;
        // With sineHeight 1 the sine spans the -1 to 1 input range given to MapValue; at
        // blinkAmount 0.5 the resulting alpha is halved.
        var newAlpha = Helper.MapValue(-1f, 1f, sin, 0f, 1f) * blinkAmount;
        SetAlpha(newAlpha);
    }

    private void SetAlpha(float alpha)
    {
        blinkImage.color = new Color(1f, 1f, 1f, alpha);
        SetSliderAlpha(alpha);
    }

    private void SetSliderAlpha(float alpha)
    {
        if (sliderFill != null)
        {
            var sliderColor = sliderFill.color;
            sliderColor.a = alpha;
            sliderFill.color = sliderColor;
        }

        if (targetSliderFill != null)
        {
            var sliderColor = targetSliderFill.color;
            sliderColor.a = alpha;
            targetSliderFill.color = sliderColor;
        }
    }
}

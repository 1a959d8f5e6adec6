using UnityEngine;
using UnityEngine.UI;

public class UISlider : MonoBehaviour
{
    [SerializeField] private Slider sliderComponent;
    [SerializeField] private Text valueText;
    [SerializeField] private string valueSuffix = "";

    public Slider.SliderEvent SliderEvent = new Slider.SliderEvent();

    public float MaxValue => sliderComponent.maxValue;
    public float NormalizedValue => (sliderComponent.value - sliderComponent.minValue) / (sliderComponent.maxValue - sliderComponent.minValue);

    protected virtual void Awake()
    {
        sliderComponent.onValueChanged.AddListener(value => SliderEvent.Invoke(value));
    }

    protected virtual void Update()
    {
    }

    public void SetValue(float value)
    {
        SetSliderValue(sliderComponent, value, valueText, valueSuffix);
    }

    protected void SetSliderValue(Slider slider, float value, Text text, string suffix)
    {
        slider.value = value;
        if (text != null)
        {
            text.text = Mathf.RoundToInt(value) + suffix;
        }
    }
}

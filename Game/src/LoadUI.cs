/*
 * Loading bar that shows a 0 to 1 value as the slider position and as a truncated percentage, so
 * 0.456 displays 45%.
 */
using UnityEngine.UI;

public class LoadUI : BaseUI
{
    public Slider slider;
    public Text text;

    public void SetValue(float value)
    {
        slider.value = value;
        text.text = ((int)(value * 100)) + "%";
    }
}

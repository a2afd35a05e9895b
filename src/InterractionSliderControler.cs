/*
 * Shows hold progress on a slider: SetValues stores the time held and the time required, and each
 * frame Update shows their ratio, hiding slider and background while either value is zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class InterractionSliderControler : MonoBehaviour
{
    private Slider slider;
    private Image bcg;
    private float targetValue;
    private float currentValue;
    void Start()
    {
        slider = GetComponent<Slider>();
        bcg = GetComponent<Image>();

    }

    // Update is called once per frame
    void Update()
    {
        if(targetValue != 0 && currentValue != 0)
        {
            bcg.enabled = true;
            slider.enabled = true;
            // For example, 0.5 held of 2 needed gives 0.25.
            slider.value = currentValue / targetValue;
        }
        else
        {
            slider.value = 0;
            slider.enabled = false;
            bcg.enabled = false;
        }
    }

    internal void SetValues(float timeHolding, float timeForActivation)
    {
        currentValue = timeHolding;
        targetValue = timeForActivation;
    }
}

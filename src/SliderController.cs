using Assets.Scripting.Variables;
using UnityEngine;
using UnityEngine.UI;

public class SliderController : MonoBehaviour
{
    public IntVariable amount;
    public IntVariable maxValue;

    private Slider slider;
    // Start is called before the first frame update
    void Start()
    {
        slider = GetComponent<Slider>();
        slider.value = 0;
    }

    // Update is called once per frame
    void Update()
    {
        slider.value = Mathf.Min((float)((double)amount.Value/ maxValue.Value), 1);
    }

}

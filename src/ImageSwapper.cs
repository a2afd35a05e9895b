using Assets.Scripting.Variables;
using UnityEngine;
using UnityEngine.UI;

public class ImageSwapper : MonoBehaviour
{
    private Image imageRend;

    public Sprite pressed;
    public Sprite notPressed;
    public BoolVariable isPressed;

    // Start is called before the first frame update
    void Start()
    {
        imageRend = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isPressed.Value)
            imageRend.sprite = pressed;
        else
            imageRend.sprite = notPressed;

    }
}

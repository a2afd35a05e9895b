using Assets.Scripting.Variables;
using UnityEngine;
using UnityEngine.UI;

public class IsSeenIndicator : MonoBehaviour
{
    private Image imageRend;

    public Sprite seen;
    public Sprite notSeen;
    public BoolVariable isSeen;
    
    // Start is called before the first frame update
    void Start()
    {
        imageRend = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isSeen.Value)
            imageRend.sprite = seen;
        else
            imageRend.sprite = notSeen;

    }
}

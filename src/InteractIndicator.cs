/*
 * Copies the isVisible flag onto the sprite renderer each frame, writing only when the two differ.
 */
using UnityEngine;

public class InteractIndicator : MonoBehaviour
{
    public bool isVisible;
    public SpriteRenderer sprite;
    void Start()
    {
        sprite = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (sprite.enabled != isVisible)
        {
            sprite.enabled = isVisible;
        }
    }
}

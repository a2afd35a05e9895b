/*
 * Tints the sprite with active1 for positive opinion and active2 for negative, with alpha growing
 * with magnitude, and hides the first child's frame once opinion reaches 100 or -100.
 */
using UnityEngine;

public class OpinionColorSetter : MonoBehaviour
{
    private SpriteRenderer sprite;
    private SpriteRenderer frame;
    public Color inactive = Color.white;
    public Color active1 = Color.red;
    public Color active2 = Color.blue;
    public double opinion = 0;


    // Start is called before the first frame update
    void Start()
    {
        sprite = GetComponent<SpriteRenderer>();
        // Requires at least one child carrying a SpriteRenderer.
        frame = transform.GetChild(0).GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if(opinion > 0)
        {
            // Alpha is 0.2 plus the magnitude over 100, capped at 1: opinion 30 gives 0.5, and 80
            // or more gives 1.
            sprite.color = new Color(active1.r, active1.g,active1.b, Mathf.Min(0.2f + (float)opinion / 100, 1f));
        }
        else if(opinion < 0)
        {
            sprite.color = new Color(active2.r, active2.g, active2.b, Mathf.Min(0.2f + (float)(-opinion) / 100, 1f));
        }
        else
        {
            // Zero alpha makes a neutral opinion invisible.
            sprite.color = new Color(inactive.r, inactive.g, inactive.b, 0f) ;
        }

        if(opinion >= 100 || opinion <= -100)
        {
            if(frame != null)
            {
                frame.enabled = false;
            }
        }
    }

    /// <summary>
    /// Linear mix per channel: amount 1 returns color, 0 returns backColor.
    /// </summary>
    public Color Blend(Color color, Color backColor, double amount)
    {
        var r = (float)((color.r * amount) + backColor.r * (1 - amount));
        var g = (float)((color.g * amount) + backColor.g * (1 - amount));
        var b = (float)((color.b * amount) + backColor.b * (1 - amount));
        return new Color(r, g, b);
    }


    public void setOpinion(int op)
    {
        opinion = op;
    }
}

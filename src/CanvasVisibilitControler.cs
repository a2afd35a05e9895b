/*
 * Each frame, shows or hides the attached Canvas from a shared bool variable, which can optionally
 * be reset once at start.
 */
using Assets.Scripting.Variables;
using UnityEngine;
using UnityEngine.UI;

public class CanvasVisibilitControler : MonoBehaviour
{
    private Canvas canvas;
    public BoolVariable Visible;
    public bool ForceStateOnstart=false;
    public bool StateAtStart = true;
    void Start()
    {
        canvas = GetComponent<Canvas>();
        // This writes into the shared variable, so everything else that reads it also sees the
        // reset.
        if (ForceStateOnstart)
            Visible.Value = StateAtStart;
    }

    void Update()
    {
        canvas.enabled = Visible.Value;
    }
}

/*
 * Keeps a side state for an interactable object (' ' for idle, 'L' or 'R') and each frame shows it
 * through an Animator, state sprites or tint colours, loops a clip for the side, and registers
 * itself with NPCBrain components on enemies in reach and line of sight. Interact sets the side, a
 * remote unit's state can be copied over it, and in variableActivationOnly mode a BoolVariable
 * drives the visuals instead. Start must run first, as Update relies on the components it caches.
 */
using System;
using System.Collections.Generic;
using Assets.Scripting.Variables;
using UnityEngine;

public class Interactable : MonoBehaviour
{
    public Color inactive = Color.white;
    public Color activeL = Color.red;
    public Color activeR = Color.blue;
    public float timeForActivation = 5;
    public float enemySpotDistance = 2;
    public char currentState = ' ';
    public bool flippable = true;
    public int opinionPower = 5;
    public float timeToDie = 5;
    public List<AudioClip> soundsL = new();
    public List<AudioClip> soundsR = new();

    private SpriteRenderer sprite;

    public Sprite inactiveSprite;
    public Sprite activeLSprite;
    public Sprite activeRSprite;
    private Animator animator;

    private Transform raycastSource;

    public bool oneOff;
    public bool transmitting;
    public bool selfTurnOf;
    public bool oneUse = false;
    //makes oractibale affected or transmisive based on another game object remote activator.
    public bool remoteActivation = false;
    public bool variableActivationOnly;

    internal int changeIndex = 0;
    public BoolVariable variable;

    public Interactable controlingUnit;

    public float runningTime = 0;
    private ProjectingAudioSource audioSource;
    private bool playingSounds;

    // Start is called before the first frame update
    void Start()
    {
        sprite = GetComponent<SpriteRenderer>();
        animator = GetComponentInChildren<Animator>();
        // Needs a direct child tagged RaycastSource, as only immediate children are searched.
        raycastSource = FindGameObjectInChildWithTag(gameObject, "RaycastSource").transform;
        audioSource = GetComponent<ProjectingAudioSource>();
        runningTime = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // The variable drives the display (true shows 'L', false shows 'R'), but currentState is
        // cleared so getPolarizedOpinion gives 0 and no enemies are notified.
        if (variableActivationOnly)
        {
            SetColour(variable.Value ? 'L': 'R');
            currentState = ' ';
            return;
        }

        // Follows the controlling unit's state every frame, overriding whatever Interact set.
        if(remoteActivation && controlingUnit != null)
        {
            currentState = controlingUnit.currentState;
            SetColour(currentState);
            currentState =controlingUnit.currentState;
        }
        // Runs before the idle return so that sounds can be stopped once the state becomes ' '.
        PlaySounds();
        if (currentState == ' ')
            return;

        if (selfTurnOf)
        {
            // Time accumulates only while active and is reset by Interact, so with timeToDie 5 the
            // object turns itself off after 5 seconds of active frames.
            runningTime += Time.deltaTime;
        }

        if (selfTurnOf && runningTime >= timeToDie)
        {
            SetColour(' ');
        }

        // Each enemy inside the circle is checked with a ray that also hits walls, so only the
        // first hit counts and a wall in between blocks it; the hit collider, not necessarily
        // enemyC, is the one registered.
        foreach (var enemyC in Physics2D.OverlapCircleAll(raycastSource.position, enemySpotDistance, LayerMask.GetMask("Enemy")))
        {
            Vector3 dirToTarget = (enemyC.gameObject.transform.position - raycastSource.position);

            RaycastHit2D ray = Physics2D.Raycast(raycastSource.position, dirToTarget, enemySpotDistance, LayerMask.GetMask("Enemy", "Walls"));
            if (ray && ray.collider.gameObject.layer == LayerMask.NameToLayer("Enemy"))
            {
                Debug.DrawLine(raycastSource.position, ray.collider.gameObject.transform.position, Color.green, 10);
                NPCBrain b = ray.collider.GetComponent<NPCBrain>();
                if (b != null)
                {
                    b.RegisterInteracteble(this);
                }
            }
        }

    }

    /// <summary>
    /// Needs both clip lists non-empty; playingSounds keeps this to one looping request per
    /// activation, so a direct switch between 'L' and 'R' keeps the current clip.
    /// </summary>
    private void PlaySounds()
    {
        if (audioSource == null || !audioSource.enabled || soundsL.Count == 0 || soundsR.Count == 0)
            return;

        if(currentState == ' ' && playingSounds)
        {
            audioSource.CancelOngoingRequests();
            playingSounds = false;
            return;
        }

        if (currentState != ' ' && !playingSounds)
        {
            AudioClip s = null;
            if(currentState == 'R')
            {
                // The integer Random.Range excludes its maximum, so the index stays within the
                // list.
                s = soundsR[UnityEngine.Random.Range(0, soundsR.Count)];
            }
            else
            {
                s = soundsL[UnityEngine.Random.Range(0, soundsL.Count)];
            }

            audioSource.RequestSound(gameObject.transform, s, true);
            playingSounds = true;
        }
    }

    /// <summary>
    /// 'R' gives +opinionPower and 'L' gives -opinionPower, so with opinionPower 5 an 'L' object
    /// yields -5.
    /// </summary>
    internal int getPolarizedOpinion()
    {
        if (currentState == 'R')
            return opinionPower;
        else if (currentState == 'L')
            return -opinionPower;
        else return 0;
    }

    public void Interact(char side)
    {
        if(variableActivationOnly)
        {
            variable.Value = true;
            return;
        }

        // Counts every interaction; the timer reset restarts the self turn-off countdown.
        changeIndex++;

        SetColour(side);
        runningTime = 0;
    }

    /// <summary>
    /// Uses the first available display: the Animator's "state" integer ('L' 1, 'R' -1, else 0),
    /// then sprite swapping if all three sprites are set, else tint colours; the sprite and tint
    /// paths store any side other than 'L' or 'R' as ' '.
    /// </summary>
    private void SetColour(char side)
    {
        if (animator != null)
        {
            var aVal = 0;
            if (side == 'R')
                aVal= -1;
            else if (side == 'L')
                aVal = 1;

            
            animator.SetInteger("state", aVal);
            currentState = side;
            return;
        }

        if (inactiveSprite != null && activeLSprite != null && activeRSprite != null)
        {
            if(side == 'R')
            {
                sprite.color = inactive;
                sprite.sprite = activeRSprite;
                currentState = side;
                return;
            }
            if (side == 'L')
            {
                sprite.color = inactive;
                sprite.sprite = activeLSprite;
                currentState = side;
                return;
            }

            sprite.color = inactive;
            sprite.sprite = inactiveSprite;
            currentState = ' ';
            return;
        }

        if (side == 'R')
        {
            sprite.color = activeR;
            currentState = side;
            return;
        }
        if (side == 'L')
        {
            sprite.color = activeL;
            currentState = side;
            return;

        }

        sprite.color = inactive;
        currentState = ' ';
    }


    /// <summary>
    /// Returns the first immediate child with the tag, or null if none matches.
    /// </summary>
    public static GameObject FindGameObjectInChildWithTag(GameObject parent, string tag)
    {
        Transform t = parent.transform;

        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.tag == tag)
            {
                return t.GetChild(i).gameObject;
            }
        }

        return null;
    }
}

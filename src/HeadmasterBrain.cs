/*
 * Moves a pathfinding agent between the office and the mess hall, and plays footstep sounds while
 * it moves. Each frame, Update picks the target from the shared goEat flag and clears that flag
 * once the agent is within one unit of the mess hall. It also sets the sprite's facing and the
 * walking animation. A coroutine started in Start reads the isMoving flag that Update sets and, at
 * jittered intervals, asks the ProjectingAudioSource to play a random step clip.
 */
using Pathfinding;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeadmasterBrain : MonoBehaviour
{
    private AIDestinationSetter agent;
    private AIPath path;
    public string scheduleName = "default";
    private Rigidbody2D rb2d;
    private Animator animator;
    private SpriteRenderer avatarSprite;
  
    public ScheduleLocation office;
    public ScheduleLocation messHall;

    public Assets.Scripting.Variables.BoolVariable goEat;

    public float stepsSoundPause = 0.2f;
    public float stepsSoundPauseVariation = 0.05f;
    public List<AudioClip> Steps = new List<AudioClip>();
    private ProjectingAudioSource audioSource;
    private bool wasMoving=false;
    private bool isMoving=false;
    void Start()
    {
        agent = GetComponent<AIDestinationSetter>();
        animator = GetComponentInChildren<Animator>();
        avatarSprite = animator.GetComponent<SpriteRenderer>();
        path = GetComponent<AIPath>();
        rb2d = GetComponent<Rigidbody2D>();
        audioSource = GetComponent<ProjectingAudioSource>();
        // Clearing the shared flag here sends the agent to the office until something else sets
        // it.
        goEat.Value = false;
        StartCoroutine("movementSounds");
    }

    void Update()
    {
        isMoving = path.velocity.magnitude > 0.2;
        wasMoving = isMoving;
        if (goEat.Value)
        {
            agent.target = this.messHall.transform;
        }
        else
        {
            agent.target = this.office.transform;
        }

        // Clearing the flag here switches the target back to the office on the next frame.
        if (Vector3.Distance(transform.position, this.messHall.transform.position) < 1)
        {
            goEat.Value = false;
        }

        if (animator != null)
        {
            avatarSprite.flipX = path.velocity.x < 0.2;
            animator.SetBool("moving", path.velocity.magnitude > 0.5);
        }
    }
    private System.Collections.IEnumerator movementSounds()
    {
        while (this.enabled)
        {
            if (isMoving)
            {
                var clip = Steps[UnityEngine.Random.Range(0, Steps.Count)];
                audioSource.RequestSound(this.transform, clip);
            }
            // The pause varies within plus or minus the variation: with the defaults 0.2 and 0.05,
            // each wait falls between 0.15 and 0.25 seconds.
            yield return new WaitForSeconds(stepsSoundPause + stepsSoundPauseVariation * (1 - (UnityEngine.Random.value * 2)));
        }

        yield return null;
    }
}

/*
 * Drives one of two keyboard-controlled characters chosen by LeftPlayer: WASD and E, or the arrow
 * keys and Return. Each physics step it checks whether an enemy can see the character, publishes
 * that to a shared flag, applies movement force and advances a hold-to-interact timer for the
 * interactable the character stands in. Trigger callbacks choose and clear that interactable, and
 * a coroutine requests step sounds while the character moves.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterBrain : MonoBehaviour
{
    public float speed;
    private Rigidbody2D rb2d;
    private GameObject interaction;
    private Interactable interactionScript;
    private InterractionSliderControler progressSlider;
    private InteractIndicator interactableIndicator;
    private float timeHolding;
    public bool LeftPlayer = true;
    public float enemySpotDistance = 2f;
    public float stepsSoundPause = 0.2f;
    public float stepsSoundPauseVariation = 0.05f;
    public List<AudioClip> Steps = new List<AudioClip>();
    public List<AudioClip> interrupted = new List<AudioClip>();
    public List<AudioClip> success = new List<AudioClip>();
    private ProjectingAudioSource audioSource;
    private Animator animator;
    private SpriteRenderer avatarSprite;
    public Assets.Scripting.Variables.BoolVariable isSeenvariable;
    private bool isMoving=false;
    private bool wasMoving=false;
    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
        interactableIndicator = GetComponentInChildren<InteractIndicator>();
        progressSlider = GetComponentInChildren<InterractionSliderControler>();
        animator = GetComponentInChildren<Animator>();
        avatarSprite = animator.GetComponent<SpriteRenderer>();
        audioSource = GetComponent<ProjectingAudioSource>();
        // Started by name; its loop runs while the component stays enabled.
        StartCoroutine("movementSounds");
    }

    private void FixedUpdate()
    {
        bool isseen = CheckIsSeen();
        isSeenvariable.Value = isseen;
        // The prompt shows only while an interaction is available and the character is unseen.
        interactableIndicator.isVisible = interaction != null && !isseen;
        isMoving = Movement();

        wasMoving = isMoving;
        if (interaction != null)
        {
            // The key must stay held; releasing it resets progress.
            if ((LeftPlayer && Input.GetKey(KeyCode.E)) || (!LeftPlayer && Input.GetKey(KeyCode.Return)))
            {
                if (!isseen)
                {
                    // Inside FixedUpdate Time.deltaTime is the fixed step, so progress counts
                    // physics time.
                    timeHolding += Time.deltaTime;
                    progressSlider.SetValues(timeHolding, interactionScript.timeForActivation);
                    // On completion the interactable is told which side acted ('L' or 'R') and is
                    // cleared, so a new trigger entry is needed before interacting again.
                    if (timeHolding >= interactionScript.timeForActivation)
                    {
                        forceSound(success);
                        interactionScript.Interact(LeftPlayer ? 'L' : 'R');
                        timeHolding = 0;
                        progressSlider.SetValues(0, 0);
                        interaction = null;
                        interactionScript = null;

                    }
                    if (animator != null) animator.SetBool("using", true);
                }
                else
                {
                    // Being seen cancels progress; the interrupted sound plays only if more than
                    // 0.2 s had been held.
                    if (timeHolding > 0.2f)
                        forceSound(interrupted);
                    if (animator != null) animator.SetBool("using", false);
                    timeHolding = 0;
                    progressSlider.SetValues(0, 0);
                }

            }
            else
            {
                timeHolding = 0;
                progressSlider.SetValues(0, 0);
                if (animator != null) animator.SetBool("using", false);
            }
        }
        else
        {
            if (animator != null) animator.SetBool("using", false);
        }

    }

    private void forceSound(List<AudioClip> sounds)
    {
        // Returns without sound when there is no usable source or no clips.
        if (audioSource == null || !audioSource.enabled || sounds.Count == 0)
        {
            return;
        }
        var clip = sounds[UnityEngine.Random.Range(0, sounds.Count)];
        audioSource.RequestSound(this.transform, clip);
    }

    private System.Collections.IEnumerator movementSounds()
    {
        while (this.enabled)
        {
            if (isMoving)
            {
                // Expects Steps to hold at least one clip.
                var clip = Steps[UnityEngine.Random.Range(0, Steps.Count)];
                audioSource.RequestSound(this.transform, clip);
            }
            // Random.value is 0..1, so the pause varies by up to ±variation; e.g. 0.2 ± 0.05 gives
            // 0.15 to 0.25 s.
            yield return new WaitForSeconds(stepsSoundPause + stepsSoundPauseVariation * (1 - (UnityEngine.Random.value * 2)));
        }
        yield return null;
    }

    private bool CheckIsSeen()
    {
        // Gathers enemies and walls in range, then raycasts toward each on the same layers; the
        // character counts as seen only if the first thing hit is on the Enemy layer, so walls
        // block sight.
        var cols = Physics2D.OverlapCircleAll(transform.position, enemySpotDistance, LayerMask.GetMask("Enemy", "Walls"));
        bool finalr = false;
        foreach (var c in cols)
        {
            var dir = c.gameObject.transform.position - transform.position;
            RaycastHit2D hit = Physics2D.Raycast(transform.position, dir, enemySpotDistance, LayerMask.GetMask("Enemy", "Walls"));
            if (hit && hit.collider.gameObject.layer == LayerMask.NameToLayer("Enemy"))
            {
                finalr = true;
            }
        }
        return finalr;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Interactable"))
        {
            var ci = collision.gameObject.GetComponent<Interactable>();
            // A non-flippable interactable already in this player's state is ignored, as are
            // remotely activated ones.
            if (!ci.flippable)
            {

                if (ci.currentState == (LeftPlayer ? 'L' : 'R'))
                {
                    return;
                }
            }
            if (ci.remoteActivation)
            {
                return;
            }
            interaction = collision.gameObject;
            interactionScript = interaction.GetComponent<Interactable>();
            timeHolding = 0;
            progressSlider.SetValues(0, 0);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Any trigger exit clears the current interaction and progress, whichever collider it was.
        interaction = null;
        timeHolding = 0;
        progressSlider.SetValues(0, 0);
    }

    private bool Movement()
    {

        float y = 0;
        float x = 0;
        if (LeftPlayer)
        {
            if (Input.GetKey(KeyCode.A))
            {
                // Later checks override earlier ones, so holding both opposite keys moves right or
                // down.
                x = -1;
            }
            if (Input.GetKey(KeyCode.D))
            {
                x = 1;
            }
            if (Input.GetKey(KeyCode.W))
            {
                y = 1;
            }
            if (Input.GetKey(KeyCode.S))
            {
                y = -1;
            }
        }
        else
        {
            if (Input.GetKey(KeyCode.LeftArrow))
            {
                x = -1;
            }
            if (Input.GetKey(KeyCode.RightArrow))
            {
                x = 1;
            }
            if (Input.GetKey(KeyCode.UpArrow))
            {
                y = 1;
            }
            if (Input.GetKey(KeyCode.DownArrow))
            {
                y = -1;
            }
        }
        // Not normalized: a diagonal has magnitude about 1.41, so diagonals push harder.
        var impulse = new Vector2(x, y);
        if (animator != null)
        {
            avatarSprite.flipX = impulse.x < 0;
            animator.SetBool("moving", impulse.magnitude > 0.2);
        }
        rb2d.AddForce(impulse * speed);

        // Reports movement when the applied force exceeds 0.2; e.g. speed 10 and one key gives 10,
        // while speed 0 never counts.
        return (impulse * speed).magnitude > 0.2;
    }
}

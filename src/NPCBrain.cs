/*
 * Moves an NPC toward the target its named schedule group gives, using pathfinding components, and
 * drives animation and step sounds from the path velocity. Interactables register themselves
 * through RegisterInteracteble; every timeToInteract seconds their polarized opinions are added to
 * this NPC's opinion, the shift is reported to the team manager, and the set is cleared. One-off
 * interactables affect an NPC once per name, state and change index.
 */
using Pathfinding;
using System.Collections.Generic;
using UnityEngine;

public class NPCBrain : MonoBehaviour
{
    private AIDestinationSetter agent;
    private AIPath path;
    private HashSet<Interactable> interactabes = new HashSet<Interactable>();
    /// <summary>
    /// Keys of one-off interactables already applied, built from name, current state and change
    /// index.
    /// </summary>
    private List<string> oneOffInteractables = new List<string>();
    public float timeToInteract=1f;
    public string scheduleName = "default";
    public ScheduleManager schedule;
    private Rigidbody2D rb2d;
    public float stepsSoundPause=0.2f;
    public float stepsSoundPauseVariation = 0.05f;
    public List<AudioClip> Steps=new List<AudioClip>();
    public TeamContainer teamsManager;
    public int opinion;
    private Animator animator;
    private SpriteRenderer avatarSprite;
    private float speed = 0.05f;
    public float speedVariation = 0.05f;
    private ProjectingAudioSource audioSource;
    private OpinionColorSetter opinionDisplay;
    public float timesinceInteraction;
    private bool isMoving=false;
    private bool wasMoving=false;
    void Start()
    {
        agent = GetComponent<AIDestinationSetter>();
        opinionDisplay = GetComponentInChildren<OpinionColorSetter>();
        interactabes = new HashSet<Interactable>();
        animator = GetComponentInChildren<Animator>();
        avatarSprite = animator.GetComponent<SpriteRenderer>();
        path = GetComponent<AIPath>();
        oneOffInteractables = new List<string>();
        rb2d = GetComponent<Rigidbody2D>();
        audioSource = GetComponent<ProjectingAudioSource>();
        // Base speed is taken from the path's configured maximum speed.
        speed = path.maxSpeed;
        timesinceInteraction = 0;
        StartCoroutine("movementSounds");
    }

    void Update()
    {
        isMoving=path.velocity.magnitude>0.2;
        wasMoving=isMoving;
        var tgt = schedule.getTargetByGroupName(scheduleName);
        // A new random speed within ±speedVariation is drawn only when the target changes, so it
        // holds for a whole leg.
        if(tgt!=agent.target){
            path.maxSpeed = speed + speedVariation *(1-(UnityEngine.Random.value*2));
        }
        agent.target = tgt;
        if (animator != null)
        {
            // The sprite faces left whenever x velocity is below 0.2, including when standing
            // still.
            avatarSprite.flipX = path.velocity.x < 0.2;
            animator.SetBool("moving", path.velocity.magnitude > 0.2);
        }
        opinionDisplay.setOpinion(opinion);

        timesinceInteraction += Time.deltaTime;
        if (timesinceInteraction >= timeToInteract)
        {
            timesinceInteraction = 0;
            foreach (var intr in interactabes)
            {

                // Once an interactable changes state or change index its key differs, so it can
                // affect the NPC again.
                if (intr.oneOff && oneOffInteractables.Contains(intr.name + intr.currentState + intr.changeIndex))
                {
                    continue;
                }
                if (intr.oneOff)
                { oneOffInteractables.Add(intr.name + intr.currentState + intr.changeIndex); }
                var polarity = intr.getPolarizedOpinion();
                if (polarity == 0) continue;


                // Changes apply only while opinion is within -100..100; the sum is not clamped, so
                // once opinion leaves that range it stays fixed.
                if (opinion >= -100 && opinion <= 100)
                {
                    // Same-sign shifts register one side only: opinion 10, polarity 5 gives (0,
                    // 5); opinion -10, polarity -5 gives (5, 0). When the sign flips the shift is
                    // split at zero: opinion 30, polarity -50 gives (20, -30) and ends at -20;
                    // opinion -10, polarity 25 gives (-10, 15) and ends at 15.
                    if (opinion >= 0 && polarity > 0) teamsManager.registerChange(0, polarity);
                    else if (opinion <= 0 && polarity < 0) teamsManager.registerChange(-polarity, 0);
                    else if (opinion >= 0 && polarity < 0) teamsManager.registerChange(Mathf.Max(0, -(opinion + polarity)), Mathf.Max(polarity, -opinion));
                    else if (opinion <= 0 && polarity > 0) teamsManager.registerChange(Mathf.Max(-polarity, opinion), Mathf.Max(0, opinion + polarity));
                    opinion = opinion + polarity;

                }
            }
            // Only interactables registered since the last tick count in the next one.
            interactabes = new HashSet<Interactable>();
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
            // Pause varies by up to ±stepsSoundPauseVariation around stepsSoundPause.
            yield return new WaitForSeconds(stepsSoundPause + stepsSoundPauseVariation * (1 - (UnityEngine.Random.value * 2)));
        }

        yield return null;
    }

    internal void RegisterInteracteble(Interactable interactable)
    {
        // Repeat registrations within one tick collapse because this is a set.
        interactabes.Add(interactable);
    }
}

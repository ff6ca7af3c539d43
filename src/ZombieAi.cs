/*
 * Runs one reusable zombie enemy: Initialisation places and arms it and starts repeating invokes
 * for pathing (calculationsDrops), forward attack checks (attackDrops) and idle sounds, while
 * Update handles off-mesh-link climbing, facing and the animator's Speed value. Attack starters
 * set isAttacking and attackTarget and schedule ResetAnim, which clears them; Attack applies the
 * hit in between. TakeDamage lowers health and may start a Hulk pre-charge, which leads to
 * HulkCharge, impact detection in calculationsDrops and then HulkDamage. On death it calls
 * Deactivation and AskDeSpawn, which disables the object once ZM accepts or after one retry; the
 * pause, sleep and isDiactivated flags gate most per-tick logic.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class ZombieAi : MonoBehaviour
{
    /// <summary>
    /// Hulk and Tank skip the climbing branch in Update, and ResetAnim leaves their WindowType and
    /// layer 1 weight alone; only Hulk charges; Initialisation and Deactivation switch layer 1 only
    /// for Fast and Normal.
    /// </summary>
    public enum ClassOfZombie { Normal, Fast, Tank, Hulk, Exploding }
    public ClassOfZombie ZombieClass = ClassOfZombie.Normal;

    public GameObject Player;
    [HideInInspector]
    public NavMeshAgent agent;
    public Animator anim;
    public CapsuleCollider cc;
    public BoxCollider[] bc;

    [HideInInspector]
    public BreakableBaricade BB;
    /// <summary>
    /// Copied into curHealth on every Initialisation, so a reused zombie starts at full health.
    /// </summary>
    public ObscuredInt maxHelath = 100;
    /// <summary>
    /// -1 marks a dead zombie: TakeDamage sets it on a lethal hit and ignores every later hit while
    /// it holds.
    /// </summary>
    public ObscuredInt curHealth = 100;
    /// <summary>
    /// Used with the int Random.Range, whose upper bound is exclusive, so with the defaults a
    /// player hit deals 25 to 49; HulkDamage doubles both bounds against zombies, giving 50 to 99.
    /// </summary>
    public ObscuredInt minDamage = 25;
    public ObscuredInt maxDamage = 50;
    /// <summary>
    /// bodyHitPoints is awarded on each non-lethal hit, bodyHitDeath on every kill, and
    /// headHitDeath on top of it for a headshot kill.
    /// </summary>
    public int bodyHitPoints;
    public int bodyHitDeath;
    public int headHitDeath;
    /// <summary>
    /// attackDistance is the ray length for both attackDrops, cast from 1 unit up, and Attack, cast
    /// from attackHeight up.
    /// </summary>
    public float attackDistance = 5f;
    public float attackHeight = 1f;

    [Header("PlayAudio")]
    public RandomSoundPlayer HeadShotDead;
    public RandomSoundPlayer BodyShot;
    public RandomSoundPlayer ZombieIdle;
    public RandomSoundPlayer ZombieScreams;

    [Header("Managers")]
    public ZombieManager ZM;

    [Header("First Point")]
    public bool FirstDist = false;
    public Transform FirstPos;
    /// <summary>
    /// ResetAnim restores agent.speed to maxSpeed; a player attack halves it.
    /// </summary>
    public ObscuredFloat maxSpeed;
    public ObscuredFloat curSpeed;

    /// <summary>
    /// Set by UpdatePath and cleared two seconds later by DelayBeforeNextUpdate, which limits path
    /// updates to one every two seconds.
    /// </summary>
    private bool isUpdating = false;
    private bool isAttacking;
    private bool isPreCharging;
    private bool isCharging;
    private int randomDeath;
    public float radiusAgent;
    public float deSpawnTime = 5f;
    private bool isClimbing;
    private Coroutine ClimbingCor = null;
    /// <summary>
    /// Ensures only one ClimbDelay coroutine runs; ClimbingCor keeps its handle so TakeDamage can
    /// stop it when the zombie dies mid-climb.
    /// </summary>
    private bool isClimbCorRun = false;
    private bool sleep = false;
    private bool pause = false;
    /// <summary>
    /// Starts true so Update and the invoked checks do nothing until Initialisation clears it.
    /// </summary>
    public bool isDiactivated = true;
    private bool isDespawnInvokeRun = false;
    /// <summary>
    /// -1 means no target, 0 the barricade and 1 the player; Attack reads it, and ResetAnim sets it
    /// back to -1.
    /// </summary>
    private int attackTarget = -1;

    [HideInInspector]
    public int ClimbHeight = -1;

    /// <summary>
    /// Captured when a climb begins; Update faces along it from startPos to endPos each frame, and
    /// ClimbDelay receives it to place the zombie at endPos.
    /// </summary>
    private OffMeshLinkData Data;

    [Header("Impact Tags")]
    private string metalImpactStaticTag = "Metal (Static)";
    private string metalImpactTag = "Metal";
    private string woodImpactStaticTag = "Wood (Static)";
    private string woodImpactTag = "Wood";
    private string concreteImpactStaticTag = "Concrete (Static)";
    private string concreteImpactTag = "Concrete";
    private string dirtImpactStaticTag = "Dirt (Static)";
    private string dirtImpactTag = "Dirt";
    private string bloodImpactTag = "Enemy";
    private string playerTag = "Player";

    public Transform explosionPrefab;
    /// <summary>
    /// calculated records that an earlier grid probe found no navmesh and already ran the
    /// point-of-interest search; paths keeps that search's path so a later miss can reuse it.
    /// </summary>
    private bool calculated = false;
    private Transform Tpath;
    private NavMeshPath paths;

    void Start()
    {
        // Allocated once here because calculationsDrops writes into paths and may hand it to
        // SetPath.
        paths = new NavMeshPath();
        Player = GameObject.FindWithTag(playerTag);
        agent = gameObject.GetComponent<NavMeshAgent>();
        // Initialisation also fetches the agent when this has not run yet, since it can be called
        // first.
        agent.speed = maxSpeed;
        agent.radius = radiusAgent;
    }

    public void PlayIdleSounds()
    {
        // The int overload returns 0 or 1, so an idle sound plays on about half of the calls.
        int rand = Random.Range(0, 2);
        if (rand == 0)
        {
            ZombieIdle.PlaySound(false);
        }
    }

    void Update()
    {
        // A dead or paused zombie does nothing in Update.
        if (isDiactivated || pause)
        {
            return;
        }

        // A climb starts when the agent reaches an off-mesh link; Hulk and Tank skip this and let
        // the agent cross links on its own.
        if (agent.isOnOffMeshLink && !isClimbing && ZombieClass != ZombieAi.ClassOfZombie.Hulk && ZombieClass != ZombieAi.ClassOfZombie.Tank)
        {
            // When BB.ZombieIsClimbing() returns true this zombie returns and tries again next
            // frame, since it is still on the link.
            if (BB.ZombieIsClimbing())
            {
                return;
            }

            BB.ZombieIsClimbing(this);
            // A pending ResetAnim would clear isClimbing and restore the agent mid-climb, so it is
            // cancelled first.
            CancelInvoke("ResetAnim");
            isClimbing = true;

            // The zombie is snapped to the link start and the agent disabled so the climb
            // animation, not the agent, controls movement.
            Data = agent.currentOffMeshLinkData;
            transform.position = Data.startPos;
            agent.enabled = false;

            // With exactly three children under BB.OML, this zombie's first child is moved onto
            // the position of the third one.
            if (BB.OML.transform.childCount == 3)
            {
                transform.GetChild(0).transform.position = BB.OML.transform.GetChild(2).transform.position;
            }

            // ClimbHeight 1 or any unlisted value picks WindowType 0 or 1 at random, 3 forces 2,
            // and 0 or 2 leave the value ResetAnim set (-1).
            switch (ClimbHeight)
            {
                case 0:
                    break;
                case 1:
                    anim.SetInteger("WindowType", Random.Range(0, 2));
                    break;
                case 2:
                    break;
                case 3:
                    anim.SetInteger("WindowType", 2);
                    break;
                default:
                    anim.SetInteger("WindowType", Random.Range(0, 2));
                    break;
            }

            // Layer 1 is turned off for the climb; ClimbDelay and ResetAnim turn it back on.
            anim.SetLayerWeight(1, 0);
            if (!isClimbCorRun)
            {
                isClimbCorRun = true;
                // The climb always lasts a fixed five seconds before ClimbDelay moves the zombie
                // to the link end.
                ClimbingCor = StartCoroutine(ClimbDelay(5, Data));
            }

            return;
        }
        else if (isClimbing || isClimbCorRun)
        {
            // While climbing, the zombie keeps facing along the link each frame and skips the rest
            // of Update.
            Vector3 direction = (Data.endPos - Data.startPos).normalized;
            var rotation = Quaternion.LookRotation(direction);
            transform.rotation = rotation;
            return;
        }

        // During pre-charge the Hulk turns toward the player by hand; y is zeroed on both points
        // so it turns only around the vertical axis, and TakeDamage disabled agent rotation so the
        // agent does not override this.
        if (ZombieClass == ZombieAi.ClassOfZombie.Hulk && isPreCharging)
        {
            var playerPos = new Vector3(Player.transform.position.x, 0, Player.transform.position.z);
            var zombiePos = new Vector3(transform.position.x, 0, transform.position.z);
            Vector3 direction = (playerPos - zombiePos).normalized;
            var rotation = Quaternion.LookRotation(direction);
            transform.rotation = rotation;
            return;
        }

        anim.SetFloat("Speed", agent.velocity.magnitude);

        // Sleeping or pathless zombies only update the Speed value.
        if (sleep || !agent.hasPath)
        {
            return;
        }

        // Near the end of a path to the player (1.2 units or less) the zombie turns to face the
        // player directly instead of the path direction.
        if(!FirstDist && agent != null && agent.remainingDistance <= 1.2f)
        {
            var playerPos = new Vector3(Player.transform.position.x, 0, Player.transform.position.z);
            var zombiePos = new Vector3(transform.position.x, 0, transform.position.z);
            Vector3 direction = (playerPos - zombiePos).normalized;
            var rotation = Quaternion.LookRotation(direction);
            transform.rotation = rotation;
            return;
        }
    }

    /// <summary>
    /// Invoked every 2/60 s (about 0.033 s) from Initialisation; it runs the Hulk charge while one
    /// is active and otherwise repaths toward FirstPos or the player.
    /// </summary>
    void calculationsDrops()
    {
        if (isDiactivated || pause)
        {
            return;
        }

        // During a charge, the destination is moved 5 units ahead on every tick, so the Hulk keeps
        // running straight forward.
        if (ZombieClass == ZombieAi.ClassOfZombie.Hulk && isCharging && isAttacking)
        {
            Vector3 destinationPoint = transform.position + (transform.forward * 5f);
            // The impact probe sits 1.5 units ahead and 1 unit up, with radius 0.5.
            Vector3 sphereCastPoint = transform.position + transform.forward + (transform.forward / 2) + transform.up;
            Vector3 explosionPoint = transform.position + transform.forward;

            agent.SetDestination(destinationPoint);

            DebugExtension.DebugWireSphere(sphereCastPoint, Color.green, 0.5f);
            Collider[] colliders = Physics.OverlapSphere(sphereCastPoint, 0.5f);
            foreach (Collider c in colliders)
            {
                if (c.transform.tag == playerTag || c.transform.tag == woodImpactStaticTag || c.transform.tag == woodImpactTag || c.transform.tag == concreteImpactStaticTag || c.transform.tag == concreteImpactTag || c.transform.tag == metalImpactStaticTag || c.transform.tag == metalImpactTag || c.transform.tag == dirtImpactStaticTag || c.transform.tag == dirtImpactTag)
                {
                    // An impact ends the charge: attack state is cleared, an explosion is spawned
                    // 1 unit ahead, nearby targets take damage, and ResetAnim follows 0.5 s later.
                    Invoke("ResetAnim", 0.5f);
                    anim.SetInteger("AttackType", -1);
                    agent.speed = 0f;
                    Instantiate(explosionPrefab, explosionPoint, Quaternion.identity);
                    isAttacking = false;
                    isCharging = false;
                    HulkDamage();
                    break;
                }
            }
            return;
        }

        if (isClimbing || sleep || isClimbCorRun)
        {
            return;
        }

        NavMeshPath path = new NavMeshPath();

        // While FirstDist is set the zombie heads for FirstPos and ignores the player.
        if (FirstDist)
        {
            agent.CalculatePath(FirstPos.transform.position, path);
            agent.SetPath(path);
        }
        else
        {
            // The target is 1 unit below the player's position; if no path is found, a 3 by 3 grid
            // of offsets around the player is tried instead.
            if (!agent.CalculatePath(Player.transform.position + new Vector3(0,-1,0), path))
            {
                // Example: the first probe is at offset (-0.5, -0.5); y advances by 0.5 only when
                // a sampled point cannot be reached, and after each row x rises by 0.5 and y goes
                // back to -0.5, so offsets stay within -0.5 to 0.5.
                float tempX = -0.5f;
                float tempY = -0.5f;
                float step = 0.5f;

                float x = tempX;
                float y = tempY;

                bool breakIt = false;
                bool breakIt2 = false;

                for (int px = 0; px < 3; px++)
                {
                    for (int py = 0; py < 3 ; py++)
                    {
                        NavMeshHit hit = new NavMeshHit();

                        // The probe first looks for navmesh within 1 unit of the point, then
                        // within 3 units.
                        if (NavMesh.SamplePosition(Player.transform.position + new Vector3(x, -1, y), out hit, 1f, -1))
                        {
                            calculated = false;

                            if (!agent.CalculatePath(hit.position, path))
                            {
                                y += step;
                                Debug.Log("here is calculated NOT RIGHT pos");
                                DebugExtension.DebugArrow(hit.position, Vector3.up, 2f);
                            }
                            else
                            {
                                Debug.Log("here is calculated RIGHT pos");
                                DebugExtension.DebugArrow(hit.position, Vector3.up, 2f);
                                breakIt = true;
                                break;
                            }
                        }
                        else if (NavMesh.SamplePosition(Player.transform.position + new Vector3(x, -1, y), out hit, 3f, -1))
                        {
                            calculated = false;

                            if (!agent.CalculatePath(hit.position, path))
                            {
                                y += step;
                                DebugExtension.DebugArrow(hit.position, Vector3.up, 2f);
                            }
                            else
                            {
                                DebugExtension.DebugArrow(hit.position, Vector3.up, 2f);
                                breakIt = true;
                                break;
                            }
                        }
                        else
                        {
                            // Neither sample found navmesh: the first such miss searches for a
                            // point of interest, and a later miss, with calculated still true,
                            // reuses the stored paths and stops the grid.
                            if (calculated)
                            {
                                path = paths;
                                breakIt2 = true;
                                breakIt = true;
                                break;
                            }

                            calculated = true;

                            // Looks within 0.5 units of the player's feet for a collider tagged
                            // PointOfInteres and targets the first child of its first child,
                            // storing the path in paths.
                            Collider[] collidersIntresting = Physics.OverlapSphere(Player.transform.position + new Vector3(0, -1, 0) , 0.5f);
                            DebugExtension.DebugWireSphere(Player.transform.position + new Vector3(0, -1, 0), Color.white, 0.5f , 2);

                            foreach (Collider c in collidersIntresting)
                            {
                                if (c.gameObject.tag == "PointOfInteres")
                                {
                                    Debug.Log("Found Point");
                                    GameObject go = c.gameObject.transform.GetChild(0).gameObject;
                                    
                                    if(!agent.CalculatePath(go.transform.GetChild(0).transform.position , paths))
                                    {
                                        Debug.Log("cant calculate path");
                                    }

                                    Tpath = go.transform.GetChild(0).transform;
                                    DebugExtension.DebugWireSphere(Tpath.position, Color.white, 1f, 2f);
                                    path = paths;
                                    breakIt2 = true;
                                    breakIt = true;
                                    break;
                                }
                            }
                        }

                        // breakIt2 exits the inner loop, and breakIt then exits the outer loop.
                        if (breakIt2)
                        {
                            break;
                        }
                    }

                    if (breakIt)
                    {
                        break;
                    }

                    x += step;
                    y = -step;
                }
            }

            // path holds whatever the last probe or the point-of-interest search wrote into it.
            agent.SetPath(path);
        }

    }

    /// <summary>
    /// Invoked every 5/60 s (about 0.083 s): if a living player is within attackDistance straight
    /// ahead, an attack starts.
    /// </summary>
    void attackDrops()
    {
        if (isDiactivated || pause)
        {
            return;
        }

        if (isAttacking || isClimbing || isClimbCorRun || sleep)
        {
            return;
        }
        RaycastHit hit;
        if (Physics.Raycast(gameObject.transform.position + new Vector3(0, 1, 0), gameObject.transform.forward, out hit, attackDistance))
        {
            if (hit.transform.tag == playerTag && !hit.transform.gameObject.GetComponent<PlayerChars>().isDead)
            {
                ZombieAttackPlayer();
                return;
            }
        }
    }

    /// <summary>
    /// Hurts everything in a 2 by 1 by 2 box centred 2 units ahead and 0.5 up: other zombies take
    /// doubled damage, and the player is hit only while this zombie is not asleep.
    /// </summary>
    void HulkDamage()
    {
        agent.radius = radiusAgent;

        Collider[] colliders = Physics.OverlapBox(transform.position + new Vector3(0, 0.5f, 0) + (gameObject.transform.forward *2) , new Vector3(1f, 0.5f, 1f));
        DebugExtension.DebugBounds(new Bounds(transform.position + new Vector3(0, 0.5f, 0) + (gameObject.transform.forward * 2), new Vector3(1f, 0.5f, 1f) * 2), Color.white, 3f);

        foreach (Collider c in colliders)
        {
            // The box can include this zombie's own colliders, so those are skipped.
            if (c.GetComponent<ZombieAi>() == this)
            {
                continue;
            }

            if (c.transform.tag == bloodImpactTag && c.GetComponent<ZombieAi>() != null)
            {
                int dammage = Random.Range(minDamage * 2, maxDamage * 2);
                c.GetComponent<ZombieAi>().TakeDamage(dammage);
            }
            if (c.transform.tag == playerTag && !sleep)
            {
                c.transform.gameObject.GetComponent<PlayerChars>().TakeDamage(Random.Range(minDamage, maxDamage));
            }
        }

    }

    /// <summary>
    /// Shares the busy guard with the attacks; the Scream flag is cleared by ResetAnim 1.5 s later.
    /// </summary>
    public void ZombieScream()
    {
        if (isAttacking || isClimbing || isClimbCorRun)
        {
            return;
        }

        isAttacking = true;
        anim.SetBool("Scream", true);
        Invoke("ResetAnim", 1.5f);
    }

    /// <summary>
    /// Stops the agent and aims Attack at the barricade; a plank breaks only if the animation
    /// strike arrives before ResetAnim resets attackTarget one second later.
    /// </summary>
    public void ZombieAttackBarricade()
    {
        if (isAttacking || isClimbing || isClimbCorRun)
        {
            return;
        }

        agent.speed = 0f;
        attackTarget = 0;
        int randomAttack = Random.Range(0, 2);
        isAttacking = true;
        anim.SetInteger("AttackType", randomAttack);
        Invoke("ResetAnim", 1f);
    }

    /// <summary>
    /// The agent keeps moving at half speed during a player attack.
    /// </summary>
    public void ZombieAttackPlayer()
    {
        if (isAttacking || isClimbing || isClimbCorRun)
        {
            return;
        }

        isAttacking = true;
        agent.speed = maxSpeed/2;
        attackTarget = 1;

        int randomAttack = Random.Range(0, 2);
        anim.SetInteger("AttackType", randomAttack);
        Invoke("ResetAnim", 1f);
    }

    /// <summary>
    /// Also forces the Walk&amp;Run state; spawn and despawn use this version so a reused zombie
    /// starts from that state.
    /// </summary>
    public void ResetAnim(bool Restart)
    {
        ResetAnim();
        if(Restart)
            anim.Play("Walk&Run");
    }

    /// <summary>
    /// Returns the zombie to walking: climbing, attack and flinch state are cleared and the agent's
    /// speed and control are restored.
    /// </summary>
    public void ResetAnim()
    {
        isClimbing = false;
        ClimbHeight = -1;
        agent.updateRotation = true;
        agent.updatePosition = true;
        agent.speed = maxSpeed;
        agent.autoTraverseOffMeshLink = true;
        // Undoes the offset that a climb put on the first child.
        transform.GetChild(0).transform.localPosition = Vector3.zero;
        transform.GetChild(0).transform.localRotation = Quaternion.identity;
        if (ZombieClass != ZombieAi.ClassOfZombie.Tank && ZombieClass != ZombieAi.ClassOfZombie.Hulk)
        {
            anim.SetInteger("WindowType", -1);
            anim.SetLayerWeight(1, 1);
        }
        anim.SetInteger("AttackType", -1);
        anim.SetBool("Scream", false);
        anim.SetInteger("TakeDamage", -1);
        isAttacking = false;
        attackTarget = -1;
        // While dead, Death keeps the chosen randomDeath so later resets do not stop the death
        // animation.
        if (isDiactivated)
        {
            anim.SetInteger("Death", randomDeath);
        }
        else
        {
            anim.SetInteger("Death", -1);
            if (ZombieClass == ZombieAi.ClassOfZombie.Hulk)
            {
                isPreCharging = false;
                isCharging = false;
            }
        }
    }

    /// <summary>
    /// Public repath with a finer grid: offsets -0.2, 0 and 0.2 on each axis, with y advancing
    /// after every probe and only the 1-unit sample used.
    /// </summary>
    public void UpdatePath()
    {
        if (isUpdating || isDiactivated)
        {
            return;
        }

        isUpdating = true;
        if (agent.enabled && !isDiactivated)
        {
            NavMeshPath path = new NavMeshPath();

            if (FirstDist)
            {
                agent.CalculatePath(FirstPos.transform.position, path);
                agent.SetPath(path);
            }
            else
            {
                if (!agent.CalculatePath(Player.transform.position + new Vector3(0, -1, 0), path))
                {
                    float tempX = -0.2f;
                    float tempY = -0.2f;

                    bool breakIt = false;

                    Debug.Log("calculating new path");

                    for (int px = 0; px < 3; px++)
                    {
                        for (int py = 0; py < 3; py++)
                        {
                            NavMeshHit hit = new NavMeshHit();

                            if (NavMesh.SamplePosition(Player.transform.position + new Vector3(tempX, -1, tempY), out hit, 1f, -1))
                            {

                                if (!agent.CalculatePath(hit.position, path))
                                {
                                    Debug.Log("here is calculated NOT RIGHT pos");
                                    DebugExtension.DebugPoint(hit.position, 1, 2);
                                }
                                else
                                {
                                    Debug.Log("here is calculated RIGHT pos");
                                    DebugExtension.DebugPoint(hit.position, 1, 2);
                                    breakIt = true;
                                    break;
                                }
                            }
                            tempY += 0.2f;
                        }

                        if (breakIt)
                        {
                            break;
                        }

                        tempX += 0.2f;
                        tempY = -0.2f;
                    }
                }

                agent.SetPath(path);
            }

            agent.Resume();
        }

        // The delay starts even when the agent is disabled, so isUpdating is always cleared again.
        StartCoroutine(DelayBeforeNextUpdate(2));
    }

    public void TakeDamage(int damage, bool headShot = false)
    {
        if (isDiactivated)
        {
            return;
        }
        if (curHealth == -1)
        {
            return;
        }
        // Example: with 100 health, a 40 hit leaves 60; a following 70 hit gives -10, which is
        // replaced by -1 below.
        curHealth -= damage;
        int rand = Random.Range(0, 2);
        if (curHealth <= 0)
        {
            curHealth = -1;
            // Dying mid-climb: the climb coroutine is stopped, BB's climber is cleared, and the
            // agent is briefly enabled to complete the link before being disabled again.
            if (isClimbCorRun)
            {
                StopCoroutine(ClimbingCor);
                isClimbCorRun = false;
                isClimbing = false;
                if (BB != null)
                {
                    BB.ZombieIsClimbing(null);
                    if (BB.OML != null)
                    {
                        BB.OML.GetComponent<NavMeshObstacle>().enabled = false;
                    }
                }
                agent.enabled = true;
                agent.CompleteOffMeshLink();
                agent.updateRotation = true;
                agent.updatePosition = true;
                agent.enabled = false;
            }

            // ResetAnim runs before isDiactivated is set, so it writes Death -1; the chosen death,
            // 0 to 2, is applied right after.
            ResetAnim();
            randomDeath = Random.Range(0, 3);
            anim.Play("Walk&Run");
            anim.SetInteger("Death", randomDeath);
            isDiactivated = true;
            Deactivation();
            Invoke("AskDeSpawn", deSpawnTime);
            ZM.IncreasePoints(bodyHitDeath);
            if (headShot)
            {
                HeadShotDead.PlaySound(false);
                ZM.IncreasePoints(headHitDeath);
            }

            ZM.ZombieKilled(this);
        }
        else
        {
            // A non-lethal hit on an idle Hulk has a one in two chance of starting a pre-charge:
            // it stops, screams, turns by hand, and HulkCharge follows 1.5 s later.
            if (ZombieClass == ZombieAi.ClassOfZombie.Hulk && rand == 1 && !isAttacking)
            {
                anim.SetInteger("AttackType", 2);
                agent.speed = 0f;
                isAttacking = true;
                isPreCharging = true;
                ZombieScreams.PlaySound(false);
                agent.updateRotation = false;
                ZM.IncreasePoints(bodyHitPoints);
                Invoke("HulkCharge", 1.5f);
            }
            else
            {
                // Hits during a pre-charge or charge only award points, with no flinch.
                if(ZombieClass == ZombieAi.ClassOfZombie.Hulk)
                {
                    if(isCharging || isPreCharging)
                    {
                        ZM.IncreasePoints(bodyHitPoints);
                        return;
                    }
                }

                int rand2 = Random.Range(0, 2);
                ZM.IncreasePoints(bodyHitPoints);
                // One in two hits on a zombie that is not climbing causes a flinch; isAttacking
                // blocks new attacks until ResetAnim runs 0.3 s later.
                if (rand2 == 1 && !isClimbing)
                {
                    anim.SetInteger("TakeDamage", Random.Range(0, 2));
                    isAttacking = true;
                    agent.speed = 0f;
                    BodyShot.PlaySound(false);
                    Invoke("ResetAnim", 0.3f);
                }
            }
        }
    }

    IEnumerator DelayBeforeNextUpdate(float time)
    {
        yield return new WaitForSeconds(time);

        isUpdating = false;
    }

    /// <summary>
    /// isAttacking, set when the pre-charge began, together with isCharging, makes
    /// calculationsDrops run the charge at speed 5.
    /// </summary>
    void HulkCharge()
    {
        isPreCharging = false;
        isCharging = true;
        agent.speed = 5f;
        // The radius shrinks while charging, so the agent can pass close to obstacles.
        // HulkDamage restores radiusAgent once the charge ends.
        agent.radius = 0.1f;
    }

    /// <summary>
    /// Called through AttackCheck at the strike of the attack animation. attackTarget 0
    /// breaks a plank and 1 hits the player. When it is -1 after a reset, nothing happens.
    /// </summary>
    public void Attack()
    {
        // The player strike casts from attackHeight, not the 1 unit used by attackDrops.
        switch (attackTarget)
        {
            case 0:
                if (BB != null)
                {
                    BB.BreakPlank();
                }
                break;
            case 1:
                RaycastHit hit;
                if (Physics.Raycast(gameObject.transform.position + new Vector3(0, attackHeight, 0), gameObject.transform.forward, out hit, attackDistance))
                {
                    if (hit.transform.tag == playerTag)
                    {
                        hit.transform.gameObject.GetComponent<PlayerChars>().TakeDamage(Random.Range(minDamage, maxDamage));
                    }
                }
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// The base overload runs first because it clears FirstDist, which is then set from
    /// firstPosToGo.
    /// </summary>
    public void Initialisation(Vector3 spawnPoint, GameObject firstPosToGo)
    {
        Initialisation(spawnPoint);

        if (firstPosToGo != null)
        {
            FirstPos = firstPosToGo.transform;
            FirstDist = true;
        }
        else
        {
            FirstDist = false;
        }
    }

    public void Initialisation(Vector3 spawnPoint)
    {
        // Needed when this runs before Start has fetched the agent.
        if (agent == null)
        {
            agent = gameObject.GetComponent<NavMeshAgent>();
        }
        pause = false;
        anim.speed = 1f;
        gameObject.SetActive(true);
        anim.transform.localPosition = Vector3.zero;
        agent.updateRotation = true;
        agent.updatePosition = true;
        curHealth = maxHelath;
        gameObject.transform.position = spawnPoint;
        FirstDist = false;
        if (ZombieClass == ZombieAi.ClassOfZombie.Fast || ZombieClass == ZombieAi.ClassOfZombie.Normal)
        {
            anim.SetLayerWeight(1, 1);
        }
        cc.enabled = true;
        agent.radius = radiusAgent;
        foreach (BoxCollider b in bc)
        {
            b.enabled = true;
        }
        agent.enabled = true;
        // isDiactivated is cleared before ResetAnim(true) so that reset writes Death -1 instead of
        // a death value.
        isDiactivated = false;
        ResetAnim(true);

        // The int overload gives 5 to 9 seconds between idle sound rolls.
        float intervalForSounds = Random.Range(5, 10);
        InvokeRepeating("PlayIdleSounds", 0f, intervalForSounds);

        float intervalCalculate = 2;
        float intervalAttack = 5;

        // Both checks run far more often than once a second: every 2/60 s and every 5/60 s;
        // Deactivation cancels them.
        InvokeRepeating("calculationsDrops", intervalCalculate / 60f, intervalCalculate / 60f);
        InvokeRepeating("attackDrops", intervalAttack / 60f, intervalAttack / 60f);
    }

    /// <summary>
    /// Stops all repeating checks and disables cc, every bc collider and the agent, so the body no
    /// longer takes hits or moves.
    /// </summary>
    public void Deactivation()
    {
        CancelInvoke("PlayIdleSounds");
        CancelInvoke("calculationsDrops");
        CancelInvoke("attackDrops");
        isDiactivated = true;
        cc.enabled = false;
        foreach (BoxCollider b in bc)
        {
            b.enabled = false;
        }
        agent.enabled = false;
        anim.SetFloat("Speed", agent.velocity.magnitude);
        if (ZombieClass == ZombieAi.ClassOfZombie.Fast || ZombieClass == ZombieAi.ClassOfZombie.Normal)
        {
            anim.SetLayerWeight(1, 0);
        }
        anim.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// If ZM refuses and no retry is pending, one retry follows after deSpawnTime; a second refusal
    /// falls through to the else branch, because the retry flag is set, and despawns anyway.
    /// </summary>
    public void AskDeSpawn()
    {
        if (!ZM.RequestToDeSpawnZombie(this) && !isDespawnInvokeRun)
        {
            Invoke("AskDeSpawn", deSpawnTime);
            isDespawnInvokeRun = true;
        }
        else
        {
            ResetAnim(true);
            isDespawnInvokeRun = false;
            CancelInvoke("AskDeSpawn");
            if (BB != null)
            {
                BB.RemoveZombie(this);
                BB = null;
            }
            gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// After the delay the zombie is moved to the link end, BB's climber is cleared, and the agent
    /// is restored and told the link is complete.
    /// </summary>
    IEnumerator ClimbDelay(float time, OffMeshLinkData data)
    {
        yield return new WaitForSeconds(time);

        BB.ZombieIsClimbing(null);

        agent.enabled = false;
        agent.transform.position = data.endPos;
        anim.gameObject.transform.localPosition = Vector3.zero;

        ResetAnim();
        cc.enabled = true;
        agent.radius = radiusAgent;
        agent.enabled = true;
        isClimbing = false;
        isClimbCorRun = false;
        // The agent is re-enabled before CompleteOffMeshLink is called.
        agent.CompleteOffMeshLink();
        agent.updateRotation = true;
        agent.updatePosition = true;
        anim.SetLayerWeight(1, 1);
    }

    /// <summary>
    /// Sleep blocks pathing, attacks and the player hit in HulkDamage, but Update still sets the
    /// Speed value.
    /// </summary>
    public void Sleep(bool what)
    {
        sleep = what;
    }

    /// <summary>
    /// Ignored while dead; pausing freezes the animator at speed 0 and stops the agent until it is
    /// resumed.
    /// </summary>
    public void Pause(bool what)
    {
        if (isDiactivated)
        {
            return;
        }
        if (what)
        {
            pause = true;
            anim.speed = 0f;
            agent.Stop();
        }
        else
        {
            pause = false;
            anim.speed = 1f;
            agent.Resume();
        }
    }
}

/*
 * Drives one melee soldier enemy. Each frame it turns to face the player on the horizontal plane
 * and runs toward them until within 1.5 units. It then loops a timed AttackCycle coroutine that
 * resolves one hit against the player's Health and PlayerCombat state. Health's playerIsDown and
 * playerIsDead flags gate this: a downed player sends the soldier away once, and a dead player
 * freezes its animations. KillEnemy, the public death entry point, clears alive, which halts the
 * chase and attack logic, plays one of three deaths and destroys the object six seconds later.
 * Start must run first because every scene reference is looked up there by name or tag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AISoldier : MonoBehaviour
{
    PlayerCombat playerCombat;
    Health playerHealth;
    private Transform target;
    public bool alive;
    public Animation soldierAnim;
    public float moveSpeed;

    private AudioSource armourimpact;
    AudioSource playerHurt;
    private AudioSource shieldSrc;
    public AudioClip[] playerHurtSounds;

    public AudioSource swordSwing;

    public AudioSource atkGrunt;
    public AudioClip[] atkGruntSounds;

    public AudioSource screamSrc;
    public AudioClip[] screamSounds;

    public AudioClip[] shieldImpactSounds;
    public AudioSource footStepSrc;

    public GameObject helmet1;
    public GameObject helmet2;
    public GameObject helmet3;

    /// <summary>
    /// Random 0, 1 or 2 from Start; it picks which of the three helmet objects stays active.
    /// </summary>
    int helmetNr;
    /// <summary>
    /// True while an AttackCycle coroutine runs, so Update starts at most one at a time; it is
    /// cleared 0.3 s after currentlyAttacking.
    /// </summary>
    bool didCycle;
    /// <summary>
    /// True from the swing until 1 s after the hit resolves; while it is set the soldier stays put
    /// even if the player moves out of range.
    /// </summary>
    bool currentlyAttacking;
    public Collider soldierCollider;
    /// <summary>
    /// Ensures StopAnims is started only once after the player dies.
    /// </summary>
    bool endAnimsOnce;

    /// <summary>
    /// Ensures the retreat teleport happens once per knock-down; it is cleared whenever the soldier
    /// is chasing again.
    /// </summary>
    bool resetOnce;

    // Start is called before the first frame update
    void Start()
    {
        playerCombat = GameObject.Find("PlayerCombat_Collider").GetComponent<PlayerCombat>();
        playerHealth = GameObject.Find("GameState").GetComponent<Health>();
        target = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();

        armourimpact = GameObject.Find("fp_armourimpact").GetComponent<AudioSource>();
        playerHurt = GameObject.Find("fp_hurt").GetComponent<AudioSource>();
        shieldSrc = GameObject.Find("fp_shieldimpact").GetComponent<AudioSource>();

        alive = true;

        // Death clips go on layer 3 so they take priority over the run and attack clips, which
        // stay on the default layer 0.
        soldierAnim["brokenknight_enemydeath1"].layer = 3;
        soldierAnim["brokenknight_enemydeath2"].layer = 3;
        soldierAnim["brokenknight_enemydeath3"].layer = 3;

        // Integer Random.Range excludes its max, so 3 yields 0 to 2, one value per helmet branch
        // below.
        helmetNr = Random.Range(0, 3);

        if (helmetNr == 0)
        {
            helmet1.SetActive(true);
            helmet2.SetActive(false);
            helmet3.SetActive(false);
        }
        else if (helmetNr == 1)
        {
            helmet1.SetActive(false);
            helmet2.SetActive(true);
            helmet3.SetActive(false);
        }
        else
        {
            helmet1.SetActive(false);
            helmet2.SetActive(false);
            helmet3.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        float distanceToPlayer = Vector3.Distance(transform.position, target.position);

        if (alive == true && playerHealth.playerIsDead == false)
        {
            Vector3 lookPos = target.position - transform.position;
            // Zeroing y keeps the rotation a pure yaw, so a height difference never tilts the
            // soldier.
            lookPos.y = 0;
            transform.rotation = Quaternion.LookRotation(lookPos);

            // 1.5 units is the attack range; e.g. at 1.4 units, or mid-attack at any distance, the
            // else branch runs instead.
            if (distanceToPlayer > 1.5f && currentlyAttacking == false)
            {
                transform.position = Vector3.MoveTowards(transform.position, target.position, moveSpeed * Time.deltaTime);

                soldierAnim.CrossFade("brokenknight_enemyrun", 0.2f);

                resetOnce = false;
            }
            else
            {
                // didCycle blocks overlapping cycles, and a downed player is not attacked.
                if (didCycle == false && playerHealth.playerIsDown == false)
                {
                    StartCoroutine("AttackCycle");
                }

                if (playerHealth.playerIsDown == true && resetOnce == false)
                {
                    resetOnce = true;

                    // Moves the soldier 10 to 19 units away on both x and z (integer Range, max
                    // excluded), so it must run back once the player is up again.
                    transform.position = target.position + new Vector3(Random.Range(10, 20), 0, Random.Range(10, 20));
                }
            }
        }
        else if (playerHealth.playerIsDead == true && endAnimsOnce == false)
        {
            endAnimsOnce = true;

            StartCoroutine("StopAnims");
        }

    }



    IEnumerator StopAnims()
    {
        // Animations keep running for 0.6 s after the player's death, and then every clip is
        // stopped.
        yield return new WaitForSeconds(0.6f);

        soldierAnim.Stop();
    }

    /// <summary>
    /// Timeline from start: 0 s attack clip, 0.25 s grunt, 0.5 s hit resolved, 1.5 s soldier may
    /// move again, 1.8 s a new cycle may begin.
    /// </summary>
    IEnumerator AttackCycle()
    {
        didCycle = true;

        currentlyAttacking = true;
        int randomAtk = Random.Range(0, 2);

        //atk anim early on
        if (randomAtk == 0)
        {
            //slash
            soldierAnim.CrossFade("brokenknight_enemyatk1", 0.25f);
        }
        else
        {
            //stab
            soldierAnim.CrossFade("brokenknight_enemyatk2", 0.25f);
        }

        yield return new WaitForSeconds(0.25f);
        //attack sound
        int randomGrunt = Random.Range(0, 3);
        // Index 0 to 2, so atkGruntSounds needs at least three clips.
        atkGrunt.clip = atkGruntSounds[randomGrunt];
        atkGrunt.Play();

        yield return new WaitForSeconds(0.25f);
        // The hit costs 1 health and plays the hurt sound and shake in every case except
        // enemyIsInTrigger and isBlocking both true, which only plays a shield impact; e.g.
        // blocking while enemyIsInTrigger is false still takes damage.
        if (playerCombat.enemyIsInTrigger == false && playerCombat.isBlocking == false)
        {
            int randomHurt = Random.Range(0, 4);
            // Index 0 to 3, so playerHurtSounds needs at least four clips.
            playerHurt.clip = playerHurtSounds[randomHurt];
            playerHurt.Play();

            playerHealth.currentHealth = (playerHealth.currentHealth - 1);

            armourimpact.pitch = Random.Range(0.9f, 1.05f);
            armourimpact.Play();

            playerCombat.screenImpact.DoHeavyShake();
            //player get hurt sounds
        }
        else if (playerCombat.enemyIsInTrigger == false && playerCombat.isBlocking == true)
        {
            int randomHurt = Random.Range(0, 4);
            playerHurt.clip = playerHurtSounds[randomHurt];
            playerHurt.Play();

            playerHealth.currentHealth = (playerHealth.currentHealth - 1);

            armourimpact.pitch = Random.Range(0.9f, 1.05f);
            armourimpact.Play();

            playerCombat.screenImpact.DoHeavyShake();
            //player get hurt sounds
        }
        else if (playerCombat.enemyIsInTrigger == true && playerCombat.isBlocking == false)
        {
            int randomHurt = Random.Range(0, 4);
            playerHurt.clip = playerHurtSounds[randomHurt];
            playerHurt.Play();

            playerHealth.currentHealth = (playerHealth.currentHealth - 1);

            armourimpact.pitch = Random.Range(0.9f, 1.05f);
            armourimpact.Play();

            playerCombat.screenImpact.DoHeavyShake();
            //player get hurt sounds
        }
        else if (playerCombat.enemyIsInTrigger == true && playerCombat.isBlocking == true)
        {
            playerCombat.screenImpact.DoHeavyShake();

            int randomShieldImpact = Random.Range(0, 3);
            // Index 0 to 2 into shieldImpactSounds.
            shieldSrc.clip = shieldImpactSounds[randomShieldImpact];
            shieldSrc.pitch = Random.Range(0.8f, 1.05f);
            shieldSrc.Play();

            //player hit shield
            //smack sound
            //shield screen shake
        }

        yield return new WaitForSeconds(1);
        currentlyAttacking = false;
        yield return new WaitForSeconds(0.3f);
        didCycle = false;
    }

    public void KillEnemy()
    {
        // A disabled collider takes no further part in physics contacts or triggers while the
        // soldier dies.
        soldierCollider.enabled = false;
        alive = false;

        footStepSrc.enabled = false;
        // Stopping by name works because the cycle was started by name. A cycle cut off this way
        // leaves didCycle and currentlyAttacking set, which Update never reads once alive is
        // false.
        StopCoroutine("AttackCycle");

        int randomDeath = Random.Range(0, 3);

        if (randomDeath == 0)
        {
            soldierAnim.CrossFade("brokenknight_enemydeath1", 0.1f);
        }
        else if (randomDeath == 1)
        {
            soldierAnim.CrossFade("brokenknight_enemydeath2", 0.1f);
        }
        else
        {
            soldierAnim.CrossFade("brokenknight_enemydeath3", 0.1f);
        }

        // screamSounds needs at least three clips.
        screamSrc.clip = screamSounds[Random.Range(0, 3)];
        screamSrc.pitch = Random.Range(0.8f, 1.04f);
        screamSrc.Play();
        // The object is destroyed six seconds later, leaving time for the death clip and the
        // scream.
        Destroy(gameObject, 6f);
    }
}

/*
 * Turns mouse buttons into sword attacks and shield blocking. Input is read only while GameState
 * allows combat and Health reports the player neither down nor dead. Fire1 starts a timed Attack
 * coroutine that alternates animations and swing sounds and then calls DealDamage. DealDamage
 * kills tagged soldiers inside the attack collider's bounds, adds to the kill count and triggers
 * the freeze-frame and shake. Holding Fire2 eases the shield toward its raised pose, and otherwise
 * it eases back to its default pose.
 */
using System.Collections;
using UnityEngine;

public class PlayerCombat : MonoBehaviour {

    public GameState gameState;
    public ImpactFreezeFrame screenImpact;
    public Health playerHealth;
    public Collider attackCollider;
    public Animation playerAnim;

    public AudioSource swordSrc;
    public AudioClip swing1;
    public AudioClip swing2;
    private bool switchAtk;
    private bool switchSwingSound;
    private bool doingAttack;
    /// <summary>
    /// Set while any AISoldier-tagged collider stays in this object's trigger. When any one of them
    /// exits, it is cleared, even if others are still inside.
    /// </summary>
    public bool enemyIsInTrigger;
    public bool isBlocking;
    private AISoldier soldierObject;
    private bool hasSoldierTarget;
    public GameObject bloodSprout;

    public Transform bloodSproutSpawnPoint;
    public Transform goreImpactTr;
    public AudioSource goreImpactSrc;

    public bool allowCombat;

    public AudioSource shieldSrc;
    public AudioClip pullUp;
    public AudioClip pullDown;
    public Transform shieldTr;
    public Transform shieldDefaultPos;
    public Transform shieldRaisedPos;
    public float lerpSpeed;                         // how fast object moves to raised position
    public float lerpRotateSpeed;                   // how fast object rotates to raised position

    void Update()
    {
        if (allowCombat == true)
        {
            if(playerHealth.playerIsDown == false && playerHealth.playerIsDead == false)
            {
                // A new attack cannot start while another is running or while the shield is
                // raised.
                if (Input.GetButtonDown("Fire1") && doingAttack == false && isBlocking == false)
                {
                    StartCoroutine("Attack");
                }

                // During an attack the shield goes back to its default pose even if Fire2 is held.
                if (Input.GetButton("Fire2") && doingAttack == false)
                {
                    isBlocking = true;
                    // Each frame covers lerpSpeed × deltaTime of the remaining distance, so the
                    // shield approaches the pose smoothly. For example, a value of 10 at 60 fps
                    // covers about 17% per frame.
                    shieldTr.position = Vector3.Lerp(shieldTr.position, shieldRaisedPos.position, lerpSpeed * Time.deltaTime);
                    shieldTr.rotation = Quaternion.Lerp(shieldTr.rotation, shieldRaisedPos.rotation, lerpRotateSpeed * Time.deltaTime);
                }
                else
                {
                    isBlocking = false;
                    shieldTr.position = Vector3.Lerp(shieldTr.position, shieldDefaultPos.position, lerpSpeed * Time.deltaTime);
                    shieldTr.rotation = Quaternion.Lerp(shieldTr.rotation, shieldDefaultPos.rotation, lerpRotateSpeed * Time.deltaTime);
                }

                // The shield sounds play on press and release even when an attack blocks the
                // raise.
                if (Input.GetButtonDown("Fire2"))
                {
                    shieldSrc.pitch = Random.Range(0.95f, 1.05f);
                    shieldSrc.clip = pullUp;
                    shieldSrc.Play();
                }

                if (Input.GetButtonUp("Fire2"))
                {
                    shieldSrc.pitch = Random.Range(0.95f, 1.05f);
                    shieldSrc.clip = pullDown;
                    shieldSrc.Play();
                }
            }
        }

        // This sits outside the allowCombat check, so the shield lowers after death even when
        // combat is disabled.
        if(playerHealth.playerIsDown == true || playerHealth.playerIsDead == true)
        {
            isBlocking = false;
            shieldTr.position = Vector3.Lerp(shieldTr.position, shieldDefaultPos.position, lerpSpeed * Time.deltaTime);
            shieldTr.rotation = Quaternion.Lerp(shieldTr.rotation, shieldDefaultPos.rotation, lerpRotateSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Timeline of an attack: the swing sound plays 0.15 s after the click, damage lands at 0.35 s,
    /// and the next attack is possible at 0.75 s. It is started by name from Update.
    /// </summary>
    IEnumerator Attack()
    {
        doingAttack = true;
        // Each attack flips the flag, so the two animations alternate.
        switchAtk = !switchAtk;

        if(switchAtk)
        {

            playerAnim.Play("player_attack1");
        
        }
        else
        {
            playerAnim.Play("player_attack2");
        }

       

        yield return new WaitForSeconds(0.15f);
        switchSwingSound = !switchSwingSound;

        if(switchSwingSound)
        {
            swordSrc.clip = swing1;
        }
        else
        {
            swordSrc.clip = swing2;
        }

        swordSrc.pitch = Random.Range(0.9f, 1.1f);
        swordSrc.Play();

        yield return new WaitForSeconds(0.2f);

        DealDamage(attackCollider);

        yield return new WaitForSeconds(0.4f);
        doingAttack = false;
    }

    public void DealDamage(Collider col)
    {
        // The box is the collider's world-space axis-aligned bounds, with extents used as
        // half-sizes and no rotation, so a rotated collider is tested by its enclosing box.
        Collider[] hitColliders = Physics.OverlapBox(col.bounds.center, col.bounds.extents, Quaternion.identity);

        foreach (Collider otherCol in hitColliders)
        {
            
            // Every AISoldier-tagged collider found in the box counts as one kill and triggers one
            // freeze-frame.
            if(otherCol.tag == "AISoldier")
            {
                // SendMessageUpwards calls KillEnemy on the hit object and on each of its parents
                // that defines it.
                otherCol.SendMessageUpwards("KillEnemy");

                goreImpactTr.position = otherCol.transform.position;
                goreImpactSrc.pitch = Random.Range(0.9f, 1.05f);
                goreImpactSrc.Play();
                // The blood effect spawns at a fixed point on the player, not at the enemy's
                // position.
                Instantiate(bloodSprout, bloodSproutSpawnPoint.position, bloodSproutSpawnPoint.rotation);
                gameState.numberOfSoldiersSlain += 1;
                screenImpact.DoFreezeFrame();
            }

        }
       
    }

    private void OnTriggerStay(Collider other)
    {
        if(other.CompareTag("AISoldier"))
        {
            enemyIsInTrigger = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("AISoldier"))
        {
            enemyIsInTrigger = false;
        }
    }
}

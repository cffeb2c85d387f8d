/*
 * Runs one enemy in the 2D scene. It walks through its ToGoPoint waypoints, then stands facing the
 * player and attacks on a timer; each attack plays a shot sound and lowers either the player's
 * acting value or health, depending on type. A bullet hit compares the enemy's type with the
 * bullet's. A fake bullet kills either kind, a real bullet on an actor only spawns blood, and a
 * real bullet on the other kind does nothing beyond destroying the bullet. Death swaps in a death
 * sprite, briefly freezes time and disables the component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public static float hp = 1;
    public static float actingHP = 1;

    /// <summary>
    /// Chooses the sprites, which player value attacks lower, and how each bullet type affects this
    /// enemy.
    /// </summary>
    [SerializeField][Tooltip("true is for actor. false is for Terrorism.")] private bool type = true;
    [SerializeField] private float moveSpeed = 0.05f;
    /// <summary>
    /// Attacks per second: the attack timer gains attackSpeed per second and triggers at 1.
    /// </summary>
    [SerializeField] private float attackSpeed = 1f;
    [SerializeField][Tooltip("Walk to point. It's 2d so keep z=0")] private Vector3[] ToGoPoint;
    [SerializeField] private Rigidbody2D rigi;
    [SerializeField] private GameObject upperPart;
    [SerializeField] private GameObject feets;
    [SerializeField] private Sprite enemy1Sprite;
    [SerializeField] private Sprite enemy2Sprite;
    [SerializeField] private Sprite enemy1DeathSprite;
    [SerializeField] private Sprite enemy2DeathSprite;
    [SerializeField] private SpriteRenderer renderer;
    [SerializeField] private GameObject blood;

    private AudioPlay audioPlay;
    private bool noToGoPoint = true;
    private Vector3 moveDirection;
    /// <summary>
    /// Index of the next waypoint. Reaching the array length ends walking.
    /// </summary>
    private int wentPoint = 0;
    /// <summary>
    /// Set once walking is over; it lets FixedUpdate start attacking.
    /// </summary>
    private bool finishedMoving;
    private float attackTimmer;
    /// <summary>
    /// True while this enemy's hit stop is running, so a second hit stop from it is ignored.
    /// </summary>
    private bool waiting;

    void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        if (ToGoPoint.Length != 0) noToGoPoint = false;

        // z is zeroed so the distance check and the movement direction stay in the 2D plane.
        for (int i = 0; i < ToGoPoint.Length; i++)
        {
            ToGoPoint[i].z = 0;
        }

        //sprite
        if (type)
        {
            renderer.sprite = enemy1Sprite;
        }
        else
        {
            renderer.sprite = enemy2Sprite;
        }

        audioPlay = GetComponent<AudioPlay>();

    }

    // Update is called once per frame
    void Update()
    {
        if (!noToGoPoint && wentPoint < ToGoPoint.Length)
        {
            var direction = ToGoPoint[wentPoint] - new Vector3(transform.position.x, transform.position.y, 0);
            // A waypoint counts as reached when |dx| + |dy| is at most 0.2, e.g. offsets of 0.1
            // and 0.1. The direction to the just-reached point is still used for this frame.
            if (Mathf.Abs(direction.x) + Mathf.Abs(direction.y) <= 0.2f)
            {
                wentPoint++;
            }
            moveDirection = direction.normalized;

            //rotate
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            // Same 270-degree offset as the player, so local down faces the direction of travel.
            transform.rotation = Quaternion.Euler(0, 0, angle - 180 - 90);
        }
        else
        {
            // After the last waypoint, or when there are none, the enemy stops, turns to face the
            // player every frame and is marked finished.
            var direction = Chatacter2DController.mainCharacter.transform.position - transform.position;
            direction.Normalize();
            //rotate
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(0, 0, angle - 180 - 90);
            //move
            moveDirection = new Vector3();
            finishedMoving = true;
        }
    }

    private void FixedUpdate()
    {
        // Velocity follows the direction chosen in Update and is zero once walking ends.
        rigi.velocity = moveDirection * moveSpeed;

        //Attack
        if (finishedMoving)
        {
            // With attackSpeed 2 and a 0.02 s step, the timer reaches 1 after 25 steps, giving two
            // attacks per second. Subtracting 1 instead of zeroing keeps the remainder, so the
            // rate does not drift.
            attackTimmer += Time.fixedDeltaTime * attackSpeed;
            if (attackTimmer >= 1f)
            {
                Attack();
                attackTimmer--;
            }
        }
    }

    private void Attack()
    {

        if (type)
        {
            AttackAct();
        }
        else
        {
            AttackTerrorism();
        }
    }

    private void AttackAct()
    {
        audioPlay.PlaySound("gun_shot");
        // Each actor attack lowers the shared acting value by 0.05, so 20 hits take it from 1 to
        // about 0. The menu is updated only if it exists.
        Chatacter2DController.actingHP -= 0.05f;
        MenuBase<InGameMenu>.Instance?.UpdateActingValue(Chatacter2DController.actingHP); 
    }
    private void AttackTerrorism()
    {
        audioPlay.PlaySound("gun_shot");
        // Each attack from the other type lowers player health by 0.05 instead.
        Chatacter2DController.hp -= 0.05f;
        MenuBase<InGameMenu>.Instance?.UpdateHP(Chatacter2DController.hp);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {

        // Any object with the bullet tag must carry a Bullet component, because its type is read
        // directly.
        if (collision.gameObject.tag == Util.TAG_BULLET)
        {
            var isRealBullet = collision.gameObject.GetComponent<Bullet>().type;

            if (type && !isRealBullet)
            {                
                DieAsActor();
            }

            if (type && isRealBullet)
            {
                GoodActed();
            }

            if (!type && !isRealBullet)
            {
                DieAsTerrorism();
            }

            // OnHit detaches the trail before the bullet object is destroyed on the next line.
            collision.gameObject.GetComponent<Bullet>().OnHit();
            Destroy(collision.gameObject);
        }
    }

    #region Bullet Hit 

    private void DieAsActor()
    {
        Debug.Log("DieAsActor()");

        var efx = Instantiate(blood, transform.position, transform.rotation);
        efx.GetComponent<ParticleSystem>().Play(); StartCoroutine(DestoryLater(10, efx));

        audioPlay.PlaySound("yell1");

        // Freezes the whole game for 0.1 s of real time.
        this.HitStop(0.1f);
        renderer.sprite = enemy1DeathSprite;
        rigi.velocity = Vector2.zero;
        // Disabling stops Update and FixedUpdate, so the body no longer moves or attacks.
        // Coroutines started here keep running, so time is still restored and the blood effect is
        // still removed.
        enabled = false;
    }
    private void DieAsTerrorism()
    {
        Debug.Log("DieAsTerrorism()");
        var efx = Instantiate(blood, transform.position, transform.rotation);
        efx.GetComponent<ParticleSystem>().Play();
        StartCoroutine(DestoryLater(10, efx));

        audioPlay.PlaySound("yell1");

        this.HitStop(0.1f);
        renderer.sprite = enemy2DeathSprite;
        rigi.velocity = Vector2.zero;
        enabled = false;
    }

    private void GoodActed()
    {
        Debug.Log("GoodActed()");
        var efx = Instantiate(blood, transform.position, transform.rotation);
        efx.GetComponent<ParticleSystem>().Play();
        StartCoroutine(DestoryLater(10, efx));
    }

    #endregion

    /// <summary>
    /// Sets timeScale to 0 and lets Wait restore it. Each enemy has its own waiting flag, so hit
    /// stops from different enemies can overlap.
    /// </summary>
    public void HitStop(float duration)
    {
        if (waiting)
        {
            return;
        }
        Time.timeScale = 0f;
        StartCoroutine(Wait(duration));
    }

    /// <summary>
    /// Must wait in real time, because scaled time does not advance while timeScale is 0.
    /// </summary>
    IEnumerator Wait(float duration)
    {
        waiting = true;
        yield return new WaitForSecondsRealtime(duration);
        Time.timeScale = 1f;
        waiting = false;
    }

    /// <summary>
    /// Removes the blood effect after 10 real seconds.
    /// </summary>
    IEnumerator DestoryLater(float duration, GameObject go)
    {
        yield return new WaitForSecondsRealtime(duration);
        Destroy(go);
    }

}

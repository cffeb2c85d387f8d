/*
 * Controls the 2D player. Update turns WASD and the mouse into a movement direction, an aim point
 * on z=0 and two held-fire flags. FixedUpdate applies these: it sets the Rigidbody2D velocity,
 * rotates body, feet and guns toward the aim, and runs each gun's cooldown and reload timers. Each
 * gun has its own magazine, interval, reload time and muzzle particles; the left gun spawns real
 * bullets and the right gun fake ones. Ammo changes go to the InGameMenu instance if one exists,
 * sounds go through an optional AudioPlay, and static fields expose the player's transform and two
 * health values to Enemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Chatacter2DController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake so Enemy can find the player. If several controllers exist, the last one
    /// to wake wins.
    /// </summary>
    public static Transform mainCharacter;
    /// <summary>
    /// Shared values that start at 1 and that Enemy attacks lower by 0.05 per hit. They are static,
    /// and this class never resets them.
    /// </summary>
    public static float hp = 1;
    public static float actingHP = 1;

    [SerializeField] private float moveSpeed = 0.05f;
    [SerializeField] private int leftMagazineSize = 6;
    [SerializeField] private int rightMagzineSize = 6;
    [SerializeField] private GameObject upperPart;
    [SerializeField] private GameObject feets;
    [SerializeField] private GameObject leftGun;
    [SerializeField] private GameObject rightGun;
    [SerializeField] private Transform AimingTarget;
    [SerializeField] private new Camera camera;
    [SerializeField] private Rigidbody2D rigi;
    [SerializeField] private ParticleSystem[] walkDustEffect;
    [SerializeField] private ParticleSystem[] leftGunFire;
    [SerializeField] private ParticleSystem[] rightGunFire;
    [SerializeField] private GameObject bullet;
    [SerializeField] private Animator rightArmAnimator;
    [SerializeField] private Animator leftArmAnimator;

    private Vector3 moveDirection = Vector3.zero;
    /// <summary>
    /// Minimum seconds between left shots. Half of this value is also how long the muzzle particles
    /// play.
    /// </summary>
    [SerializeField] private float leftGunFireTimeOnce = 0.5f;
    [SerializeField] private float leftGunReloadTime = 3;
    private bool input_shootLeft = false;
    [SerializeField] private float rightGunFireTimeOnce = 0.5f;
    [SerializeField] private float rightGunReloadTime = 3;
    private bool input_shootRight = false;

    /// <summary>
    /// Rounds left in each magazine. At zero the gun stops firing and its reload timer starts
    /// counting.
    /// </summary>
    private int leftBulletLeft;
    private int rightBulletLeft;

    /// <summary>
    /// Cooldown timers are clamped at the fire interval, and a gun may shoot once its timer reaches
    /// that interval.
    /// </summary>
    private float leftGunTimmer;
    private float leftGunReloadTimmer;
    private float rightGunTimmer;
    private float rightGunReloadTimmer;

    /// <summary>
    /// Next fixedTime at which the empty-click and reload sounds may play again, limiting each
    /// sound to once per second per gun.
    /// </summary>
    private float next_reload_leftGunTimmer;
    private float next_reload_rightGunTimmer;
    private float next_reload_leftGunTimmer2;
    private float next_reload_rightGunTimmer2;
    /// <summary>
    /// Next Time.time at which a footstep sound may play.
    /// </summary>
    private float next_walk;

    private AudioPlay audioPlay;

    void Awake()
    {
        // Set in Awake so the reference exists before any other script's Start or Update reads it.
        mainCharacter = transform;
        audioPlay = GetComponent<AudioPlay>();
    }

    void Start()
    {
        // Both magazines start full.
        leftBulletLeft = leftMagazineSize;
        rightBulletLeft = rightMagzineSize;

        // Stops muzzle and dust particles so none show before firing or walking. Each group is
        // guarded separately, so a failure such as a null array is logged and the other groups are
        // still stopped.
        try
        {
            foreach (var i in rightGunFire) i.Stop();
        }
        catch (System.Exception ex)
        {
            Debug.Log("Stop right gun fire effect fail!");
        }
        try
        {
            foreach (var i in leftGunFire) i.Stop();
        }
        catch (System.Exception ex)
        {
            Debug.Log("Stop left gun fire effect fail!");
        }
        try
        {
            foreach (var i in walkDustEffect) i.Stop();
        }
        catch (System.Exception ex)
        {
            Debug.Log("Stop walk dust effect fail!");
        }
    }

    void Update()
    {
        //move
        Vector3 newDir = Vector3.zero;

        if (Input.GetKey(KeyCode.W))
        {
            newDir.y += 1;
        }
        if (Input.GetKey(KeyCode.S))
        {
            newDir.y += -1;
        }
        if (Input.GetKey(KeyCode.A))
        {
            newDir.x += -1;
        }
        if (Input.GetKey(KeyCode.D))
        {
            newDir.x += 1;
        }

        // Normalized so diagonal movement is not faster: W+D gives (0.71, 0.71, 0).
        newDir.Normalize();
        moveDirection = newDir;
        moveDirection = Vector3.Lerp(moveDirection, newDir, 0.5f);

        // The cursor's world point is flattened onto z=0, the plane everything moves in, and
        // becomes the aim target.
        Vector3 point = camera.ScreenToWorldPoint(Input.mousePosition);
        point.z = 0;

        AimingTarget.position = point;

        // While any movement key is held, a footstep sound plays at most once per second.
        if (newDir != Vector3.zero && Time.time > next_walk)
        {
            audioPlay?.PlaySound("Footsteps");
            next_walk = Time.time + 1f;
        }

        // These flags are only read in FixedUpdate, which does the actual shooting, so cooldowns
        // and ammo advance in fixed steps.
        if (Input.GetKey(KeyCode.Mouse0))
        {
            input_shootLeft = true;
        }
        else
        {
            input_shootLeft = false;
        }
        if (Input.GetKey(KeyCode.Mouse1))
        {
            input_shootRight = true;
        }
        else
        {
            input_shootRight = false;
        }
    }

    void FixedUpdate()
    {
        Debug.Log(Time.fixedTime);

        #region move
        if (moveDirection != Vector3.zero)
        {
            // Velocity is assigned rather than added, so the body stops on the first physics step
            // after the keys are released.
            rigi.velocity = moveDirection * moveSpeed;
            //play sfx
            try
            {
                // Dust is played on every step while moving and stopped on every step while idle.
                foreach (var i in walkDustEffect) i.Play();
            }
            catch (System.Exception ex)
            {
                Debug.Log("Play Walk Dust Effect Fail!");
            }
        }
        else
        {
            rigi.velocity = Vector2.zero;
            //stop sfx
            try
            {
                foreach (var i in walkDustEffect) i.Stop();
            }
            catch (System.Exception ex)
            {
                Debug.Log("Stop walk dust effect fail");
            }
        }
        #endregion
        #region upperpart rotate
        Vector3 direction = AimingTarget.position - transform.position;
        direction.Normalize();
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        // Subtracting 270 degrees equals adding 90, which turns the object's local down axis
        // toward the target. For example, an aim straight right (angle 0) gives a z rotation of
        // 90, and local down then points along +x.
        transform.rotation = Quaternion.Euler(0, 0, angle - 180 - 90);
        #endregion
        #region feets rotate
        // When there is no movement, Atan2(0, 0) returns 0, so idle feet take the rotation
        // computed for a rightward direction.
        float moveAngle = Mathf.Atan2(moveDirection.y, moveDirection.x) * Mathf.Rad2Deg;
        feets.transform.rotation = Quaternion.Euler(0, 0, moveAngle - 180 - angle - 90);
        #endregion
        #region gun rotate
        // Each gun is aimed from its own position with the same 270-degree offset. Both guns
        // therefore converge on the target, and the bullets they spawn travel along local down
        // toward it.
        Vector3 leftGunDirection = AimingTarget.position - leftGun.transform.position;
        leftGunDirection.Normalize();
        float leftGunAngle = Mathf.Atan2(leftGunDirection.y, leftGunDirection.x) * Mathf.Rad2Deg;
        leftGun.transform.rotation = Quaternion.Euler(0, 0, leftGunAngle - 180 - 90);
        Vector3 rightGunDirection = AimingTarget.position - rightGun.transform.position;
        rightGunDirection.Normalize();
        float rightGunAngle = Mathf.Atan2(rightGunDirection.y, rightGunDirection.x) * Mathf.Rad2Deg;
        rightGun.transform.rotation = Quaternion.Euler(0, 0, rightGunAngle - 180 - 90);
        #endregion
        #region shoot
        // Cooldowns grow by the fixed step up to the fire interval. With 0.5 s and a 0.02 s step,
        // a gun is ready 25 steps after it fires.
        rightGunTimmer = Mathf.Clamp(rightGunTimmer + Time.fixedDeltaTime, 0, rightGunFireTimeOnce);
        leftGunTimmer = Mathf.Clamp(leftGunTimmer + Time.fixedDeltaTime, 0, leftGunFireTimeOnce);
        // Reloading is automatic. While a magazine is empty, its timer counts up to the reload
        // time, then the magazine refills, the timer resets and the UI bar is set to full.
        if (leftBulletLeft <= 0)
        {
            leftGunReloadTimmer += Time.fixedDeltaTime;
            if (leftGunReloadTimmer >= leftGunReloadTime)
            {
                leftBulletLeft = leftMagazineSize;
                leftGunReloadTimmer = 0;
                MenuBase<InGameMenu>.Instance?.UpdateLeftBullet(1);
            }
        }
        if (rightBulletLeft <= 0)
        {
            rightGunReloadTimmer += Time.fixedDeltaTime;
            if (rightGunReloadTimmer >= rightGunReloadTime)
            {
                rightBulletLeft = rightMagzineSize;
                rightGunReloadTimmer = 0;
                MenuBase<InGameMenu>.Instance?.UpdateRightBullet(1);
            }
        }
        // Shooting runs after the timers, so a gun refilled in this step can fire in the same step
        // if its cooldown is full.
        if (input_shootLeft)
        {
            ShootLeft();
        }
        if (input_shootRight)
        {
            ShootRight();
        }
        #endregion
    }

    /// <summary>
    /// When the magazine is empty, only plays the empty click, at most once per second. Otherwise
    /// it fires only when the cooldown is full, resetting the cooldown and spawning a real bullet
    /// with the gun's position and rotation.
    /// </summary>
    private void ShootLeft()
    {
        if (leftBulletLeft <= 0)
        {

            if (Time.fixedTime > next_reload_leftGunTimmer)
            {
                audioPlay?.PlaySound("gun_nobullet");
                next_reload_leftGunTimmer = Time.fixedTime + 1f;

            }
        }
        else if (leftGunTimmer >= leftGunFireTimeOnce)
        {
            leftGunTimmer = 0;
            //shoot
            var go = Instantiate(bullet, leftGun.transform.position, leftGun.transform.rotation);
            go.GetComponent<Bullet>().type = true;
            //UI update
            leftBulletLeft--;
            // The UI receives remaining ammo as a fraction: 4 of 6 rounds gives about 0.667, and
            // an empty magazine gives 0.
            MenuBase<InGameMenu>.Instance?.UpdateLeftBullet(leftBulletLeft <= 0 ? 0 : (float)leftBulletLeft / leftMagazineSize);
            //SFX & VFX
            try
            {
                foreach (var i in leftGunFire)
                {
                    i.Play();
                }
                // Particles stop after half the fire interval in real time, so a hit stop with
                // timeScale 0 does not lengthen them.
                StartCoroutine(StopParticleSysInADelay(leftGunFireTimeOnce / 2f, leftGunFire));
            }
            catch (System.Exception ex)
            {
                Debug.Log("Plays left gun fire Fail");
            }
            audioPlay?.PlaySound("gun_shot");
            //animation
            leftArmAnimator.SetTrigger("Fire");

            // The reload sound plays as the last round leaves, limited to once per second.
            if (leftBulletLeft <= 0 && Time.fixedTime > next_reload_leftGunTimmer2)
            {
                audioPlay?.PlaySound("gun_reload");
                next_reload_leftGunTimmer2 = Time.fixedTime + 1f;
            }
        }
    }
    /// <summary>
    /// Same flow as ShootLeft, but for the right gun, its own timers and fake bullets.
    /// </summary>
    private void ShootRight()
    {
        if (rightBulletLeft <= 0)
        {
            if (Time.fixedTime > next_reload_rightGunTimmer)
            {
                audioPlay?.PlaySound("gun_nobullet");
                next_reload_rightGunTimmer = Time.fixedTime + 1f;

            }
        }
        else if (rightGunTimmer >= rightGunFireTimeOnce)
        {
            rightGunTimmer = 0;
            //shoot
            var go = Instantiate(bullet, rightGun.transform.position, rightGun.transform.rotation);
            go.GetComponent<Bullet>().type = false;
            //UI update
            rightBulletLeft--;
            MenuBase<InGameMenu>.Instance?.UpdateRightBullet(rightBulletLeft <= 0 ? 0 : (float)rightBulletLeft / rightMagzineSize);
            //SFX & VFX
            try
            {
                foreach (var i in rightGunFire)
                {
                    i.Play();
                }
                StartCoroutine(StopParticleSysInADelay(rightGunFireTimeOnce / 2f, rightGunFire));
            }
            catch (System.Exception ex)
            {
                Debug.Log("Play right gun fire Fail");
            }
            audioPlay?.PlaySound("gun_shot");
            //animation
            rightArmAnimator.SetTrigger("Fire");

        }
        // This check sits outside the firing branch. It therefore runs on every call, and the
        // reload sound repeats once per second while the right button is held on an empty
        // magazine.
        if (rightBulletLeft <= 0 && Time.fixedTime > next_reload_rightGunTimmer2)
        {
            audioPlay?.PlaySound("gun_reload");
            next_reload_rightGunTimmer2 = Time.fixedTime + 1f;
        }
    }

    /// <summary>
    /// Waits in real time so the particles are stopped even while Time.timeScale is 0.
    /// </summary>
    IEnumerator StopParticleSysInADelay(float duration, ParticleSystem[] particles)
    {
        yield return new WaitForSecondsRealtime(duration);
        foreach (var i in particles) i.Stop();
    }
}

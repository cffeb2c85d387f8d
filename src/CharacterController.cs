/*
 * Drives a 3D character from keyboard and mouse. Update reads WASD into a normalized world-space
 * direction and raycasts the cursor to place the aiming target. While a mouse button is held, it
 * also spawns bullets from each AimIK solver's transform. FixedUpdate moves the character, turns
 * it toward the target and feeds the animator local-space movement values.
 */
using UnityEngine;

public class CharacterController : MonoBehaviour
{
    [SerializeField] private float moveSpeed = 1;
    [SerializeField] private RootMotion.FinalIK.AimIK rightAimIK;
    [SerializeField] private RootMotion.FinalIK.AimIK leftAimIk;
    [SerializeField] private new Camera camera;
    [SerializeField] private Transform AimingTarget;
    [SerializeField] private Animator animator;
    [SerializeField] private GameObject bullet;

    private const string ANI_FLOAT_FORWARD = "Forward";
    private const string ANI_FLOAT_RIGHT = "Right";
    private const string ANI_BOOL_MOVING = "Moving";
    private const string ANI_BOOL_BACKWARD = "Backward";

    private Vector3 moveDirection = Vector3.zero;

    private bool leftReadyToShoot = false;
    private bool rightReadyToShoot = false;


    void Update()
    {
        // The left button spawns a real bullet and the right button a fake one, once per frame
        // while held, with no cooldown.
        if (Input.GetKey(KeyCode.Mouse0))
        {
            ShootLeft();
        }
        if (Input.GetKey(KeyCode.Mouse1))
        {
            ShootRight();
        }

        if (Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
        {
            // The target sits 1.8 units above the hit point. If the ray hits nothing, the target
            // keeps its last position.
            AimingTarget.position = hit.point + Vector3.up * 1.8f;
        }

        Vector3 newDir = Vector3.zero;

        if (Input.GetKey(KeyCode.W))
        {
            newDir.z += 1;
        }
        if (Input.GetKey(KeyCode.S))
        {
            newDir.z -= 1;
        }
        if (Input.GetKey(KeyCode.A))
        {
            newDir.x += -1;
        }
        if (Input.GetKey(KeyCode.D))
        {
            newDir.x += 1;
        }

        // Normalizing keeps diagonal speed equal to straight speed: W+D gives (0.71, 0, 0.71), not
        // (1, 0, 1).
        newDir.Normalize();

        moveDirection = newDir;
        moveDirection = Vector3.Lerp(moveDirection, newDir, 0.5f);
    }

    void FixedUpdate()
    {

        // Moves moveSpeed units per physics step in world axes, so facing does not change the
        // direction of travel.
        transform.Translate(moveDirection * moveSpeed, Space.World);
        // The target is flattened to the character's own height, so the character only turns
        // around the vertical axis.
        transform.LookAt(new Vector3(AimingTarget.position.x, transform.position.y, AimingTarget.position.z), Vector3.up);



        // anim 
        Vector3 motion = transform.InverseTransformDirection(moveDirection); 
        // The animator gets movement relative to facing. Strafing right gives a positive Right
        // value, and walking away from the target gives a negative Forward value, which also sets
        // Backward.
        animator.SetFloat(ANI_FLOAT_FORWARD, motion.z);
        animator.SetFloat(ANI_FLOAT_RIGHT, motion.x);

        // moving flag
        if(moveDirection != Vector3.zero) animator.SetBool(ANI_BOOL_MOVING, true);
        else animator.SetBool(ANI_BOOL_MOVING, false);

        // backward flag
        if(motion.z < 0) animator.SetBool(ANI_BOOL_BACKWARD, true);
        else animator.SetBool(ANI_BOOL_BACKWARD, false);
    }

    private void ShootLeft()
    {
        var gun = leftAimIk.solver.transform;
        Instantiate(bullet, gun.position, gun.rotation).GetComponent<Bullet>().type = true;
    }

    private void ShootRight()
    {
        var gun = rightAimIK.solver.transform;
        Instantiate(bullet, gun.position, gun.rotation).GetComponent<Bullet>().type = false;
    }
}

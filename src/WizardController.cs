/*
 * Controls the wizard with the mouse and keyboard. A left click on ground faces the wizard toward
 * the point, spawns a click effect and a marker there, and runs it forward until it touches that
 * marker. A right click dodges with an impulse, with a 1.9 second cooldown, and blocks new clicks
 * and casting for 1.3 seconds. Q casts a projectile toward the last ground hit, with a 1.1 second
 * cooldown. The camera is placed at a fixed offset from the wizard every frame.
 */
using UnityEngine;

public class WizardController : MonoBehaviour
{
    RaycastHit hit1;
    RaycastHit hit2;
    public LayerMask ground;
    bool isRun;
    bool isAttack;
    bool isMagic;
    bool isDodge;
    public float speed;
    public float dodgePower;
    public float magicSpeed;
    public GameObject controlCheck;
    public GameObject mouseEffect;
    public GameObject magic;
    public Animator animator;
    float dodgeCooldown;
    float attackTimer;
    float magicCooldown;
    float dodgeTimer;
    Rigidbody rb;
    public Transform magicSpawn;
    Quaternion quaternion;
    void Start()
    {
        rb = this.GetComponent<Rigidbody>();
        
    }

    
    void Update()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit1, float.MaxValue, ground))
        {
            if(Input.GetMouseButtonDown(0) && !isDodge)
            {
                Destroy(Instantiate(mouseEffect, hit1.point, Quaternion.identity), 4);
                transform.LookAt(new Vector3(hit1.point.x, hit1.point.y + .08f, hit1.point.z));
                Destroy(Instantiate(controlCheck, hit1.point, Quaternion.identity), 7);
                animator.SetBool("run", true);
                isRun = true;              
            }                      
        }
        // Moves along local forward, so the direction comes from the last LookAt.
        if (isRun)
            transform.Translate(Vector3.forward * speed * Time.deltaTime);

        dodgeCooldown += Time.deltaTime;

        if (Physics.Raycast(ray, out hit2, float.MaxValue, ground) && Input.GetMouseButtonDown(1) && dodgeCooldown > 1.9f)
        {
            // The look point is the cursor mirrored through the wizard, and the impulse goes along
            // negative forward. Wizard at (0,0,0) with cursor at (3,0,4): it faces (-3,y,-4) and
            // is pushed toward (3,0,4).
            Vector3 hit2Offset = hit2.point - transform.position;
            transform.LookAt(new Vector3(transform.position.x - hit2Offset.x, hit2.point.y + .08f, transform.position.z - hit2Offset.z));
            quaternion = transform.rotation;
            isRun = false;
            animator.SetBool("run", false);
            rb.AddForce(transform.forward * -1 * dodgePower, ForceMode.Impulse);
            animator.SetTrigger("dodge");
            dodgeCooldown = 0;
            isDodge = true;
        }
        if(isDodge)
        {
            dodgeTimer += Time.deltaTime;
            if(dodgeTimer > 1.3f)
            {
                isDodge = false;
                dodgeTimer = 0;
            }
        }
        // Fixed world offset with no rotation: 17 units up and 8 back along z.
        Camera.main.transform.position = new Vector3(transform.position.x, transform.position.y + 17, transform.position.z - 8);
        if (!isMagic)
        {
            magicCooldown += Time.deltaTime;
            if (magicCooldown > 1.1f)
            {
                isMagic = true;
                magicCooldown = 0;
            }
        }


        if (Input.GetKeyDown(KeyCode.Q) && isMagic && !isDodge)
        {
            transform.LookAt(new Vector3(hit1.point.x, hit1.point.y + .08f, hit1.point.z));
            animator.SetTrigger("attack");
            // Spawning with the wizard's rotation makes the projectile's forward flight match the
            // direction it faces.
            Instantiate(magic, magicSpawn.position, transform.rotation);
            isRun = false;
            animator.SetBool("run", false);
            isAttack = true;
            isMagic = false;
            
        }

        if(isAttack)
        {
            attackTimer += Time.deltaTime;
            if (attackTimer > 1f)
            {
                // Clears the trigger after 1 second so an unused attack trigger does not fire
                // later.
                animator.ResetTrigger("attack");
                attackTimer = 0;
                isAttack = false;
            }
        }

        GameObject[] controlChecks = GameObject.FindGameObjectsWithTag("ControlCheck");
        // Keeps at most one marker and one click effect by destroying one when a new click makes
        // two.
        if (controlChecks.Length >= 2)
        {
            Destroy(controlChecks[0]);
        }

        GameObject[] mouseEffects = GameObject.FindGameObjectsWithTag("MouseEffect");
        if (mouseEffects.Length >= 2)
        {
            Destroy(mouseEffects[0]);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Reaching the marker ends the run and removes the marker.
        if (other.CompareTag("ControlCheck"))
        {
            isRun = false;
            animator.SetBool("run", false);
            Destroy(other.gameObject);
        }
    }

}

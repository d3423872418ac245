/*
 * Drives an enemy that either patrols between two points or chases and attacks the wizard. When
 * onlywalk is set, the agent walks to target1 and switches between target1 and target2 each time
 * it enters a "Target" trigger. A "Magic" hit, or touching an enemy that is already chasing, turns
 * patrolling off and chasing on. While chasing, Update re-arms an attack every 2 seconds, and
 * OnTriggerStay fires it on contact with the Player. Contact also sets isTouch, which Update reads
 * to stop the agent until OnTriggerExit clears it.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyAI : MonoBehaviour
{

    NavMeshAgent agent;
    public GameObject target1;
    public GameObject target2;
    public GameObject wizard;
    /// <summary>
    /// Holds 1 or 2 to record which patrol point is the current destination.
    /// </summary>
    float target;
    float timer;
    Animator anim;
    Rigidbody rb;

    bool isAttack;
    bool isTouch;

    public bool attackplayer;
    public bool onlywalk;
    void Start()
    {
        anim = transform.Find("Enemy1").GetComponent<Animator>();
        rb = this.GetComponent<Rigidbody>();
        agent = GetComponent<NavMeshAgent>();
        if(onlywalk)
        {
            anim.SetBool("walk", true);
            agent.SetDestination(target1.transform.position);
            target = 1;
        }
        
    }

    
    void Update()
    {

        if (attackplayer)
        {
            agent.SetDestination(wizard.transform.position);
            anim.SetBool("walk", false);
            // The timer only counts while no attack is armed, so a new attack is ready 2 seconds
            // after the last one is used.
            if(!isAttack)
            {
                timer += Time.deltaTime;
                if(timer > 2f)
                {
                    isAttack = true;
                    timer = 0;
                }
            }
            // Speed 0 halts the agent in place while its destination keeps tracking the wizard.
            if(isTouch)
            {
                agent.speed = 0;
                anim.SetBool("run", false);
            }
            else
            {
                agent.speed = 3.2f;
                anim.SetBool("run", true);
            }
        }  
    }


    private void OnTriggerEnter(Collider other)
    {
        if(onlywalk && other.CompareTag("Target"))
        {
            print("değdi");
            if(target == 1)
            {
                agent.SetDestination(target2.transform.position);
                target = 2;
            }
            else
            {
                agent.SetDestination(target1.transform.position);
                target = 1;
            }
        }
        if(other.CompareTag("Magic"))
        {
            onlywalk = false;
            attackplayer = true;
            // Turns off the Player's NavMeshObstacle so it no longer blocks agent paths to the
            // wizard's position.
            GameObject.FindGameObjectWithTag("Player").GetComponent<NavMeshObstacle>().enabled = false;
        }
        
    }
    private void OnTriggerStay(Collider other)
    {
        if(attackplayer && other.CompareTag("Player"))
        {
            if(isAttack)
            {
                anim.SetTrigger("attack");
                isAttack = false;
            }
            isTouch = true;
        }
        if(other.CompareTag("Enemy"))
        {
            // Looks up the script from the parent so colliders on child objects still count;
            // chasing enemies recruit any enemy they touch.
            if(other.GetComponentInParent<EnemyAI>().attackplayer)
            {
                attackplayer = true;
                onlywalk = false;
            }

        }

    }
    private void OnTriggerExit(Collider other)
    {
        if (attackplayer && other.CompareTag("Player"))
        {
            // Clearing this lets Update restore speed 3.2 and the run animation.
            isTouch = false;
        }
    }
}

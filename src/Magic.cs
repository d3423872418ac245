/*
 * Fires a projectile that stays hidden and without collision for its first 0.58 seconds, then
 * flies forward at speed. After 3 seconds, or on its first trigger contact, it spawns magicExp
 * where it is and destroys itself.
 */
using UnityEngine;

public class Magic : MonoBehaviour
{
    public float speed;
    float timer;
    
    public GameObject magicExp;
    void Start()
    {
        timer = 0;
        transform.GetComponent<MeshRenderer>().enabled = false;
        transform.GetComponent<Collider>().enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if(timer > .58f)
        {
            // Moves along local forward, so it flies in the rotation it was spawned with.
            transform.Translate(Vector3.forward * Time.deltaTime * speed);
            transform.GetComponent<MeshRenderer>().enabled = true;
            transform.GetComponent<Collider>().enabled = true;
        }
        if(timer > 3)
        {
            // Destroy takes effect at the end of the frame, so the next line still reads a valid
            // position.
            Destroy(this.gameObject);
            Instantiate(magicExp, transform.position, Quaternion.identity);
        }
        
    }

    private void OnTriggerEnter(Collider other)
    {
        Instantiate(magicExp, transform.position, Quaternion.identity);
        Destroy(this.gameObject);
    }
}

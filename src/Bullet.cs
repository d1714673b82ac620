/*
 * Moves a projectile straight along its facing at a fixed speed every frame and removes it on
 * trigger contact with a player, who takes one damage, or with a block.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [SerializeField]
    private float speed;

    private Rigidbody rb;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        deleted = false;
    }

    // Update is called once per frame
    void Update()
    {
        rb.velocity = transform.forward * speed;
    }

    private bool deleted = false;

    private void OnTriggerEnter(Collider coll){
        // Destroy only takes effect at the end of the frame, so this flag stops later trigger
        // calls in that frame from hitting again.
        if(deleted) return;
        Player p = coll.GetComponentInChildren<Player>();
        if(p != null){
            p.Damage(1);
            Destroy(gameObject);
            deleted = true;
        }
        if(coll.gameObject.GetComponent<BlockDetails>()){
            Destroy(gameObject);
            deleted = true;
        }
    }
}

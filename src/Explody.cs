using UnityEngine;

public class Explody : MonoBehaviour
{
    private bool deleted;
    // Start is called before the first frame update
    void Start()
    {
        deleted = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider coll){
        Player p = coll.gameObject.GetComponent<Player>();
        // The deleted flag makes the explosion fire once; the 20 damage then kills an enemy with
        // the default 10 health on its next Update.
        if(p != null && !deleted){
            p.Damage(10);
            GetComponent<Enemy>().Damage(20);
            deleted = true;
        }
    }
}

using UnityEngine;

public class Turret : MonoBehaviour
{
    [SerializeField]
    private GameObject bullet;

    [SerializeField]
    private float reload;

    private float delay = 0;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        delay += Time.deltaTime;
    }

    public void Shoot(Transform target){
        transform.LookAt(target);
        // The turret aims every call but fires only once more than reload seconds have passed
        // since its last shot.
        if(delay > reload){
            Instantiate(bullet, transform.position, transform.rotation);
            delay = 0;
        }
    }
}

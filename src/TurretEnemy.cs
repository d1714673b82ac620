using UnityEngine;

[RequireComponent(typeof(Enemy))]
public class TurretEnemy : MonoBehaviour
{
    private Turret[] turrets;
    // Start is called before the first frame update
    void Start()
    {
        turrets = GetComponentsInChildren<Turret>();
    }

    // Update is called once per frame
    void Update()
    {
        // Sight is tested from the root transform, and every child turret then aims and fires on
        // its own reload.
        if(GetComponent<Enemy>().CanSeeTarget(transform)){
            foreach(Turret t in turrets){
                t.Shoot(Enemy.target.transform);
            }
        }
    }
}

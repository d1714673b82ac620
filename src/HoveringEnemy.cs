using UnityEngine;

public class HoveringEnemy : Enemy
{
    [SerializeField]
    private float speed = 5;
    private CharacterController body;
    
    [SerializeField]
    private float floatDist;

    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        body = GetComponent<CharacterController>();
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
        //floating over ground
        float d = transform.position.y - GetHeight() + floatDist;
        if(GetHeight() > 0){
            body.Move((d - transform.position.y) * transform.up * Time.deltaTime);
        }
        
        if(CanSeeTarget(transform)){
            Vector3 dir = target.transform.position - transform.position;
            // Beyond speed units the move is held to speed units per second; within that range
            // it grows with distance.
            if(dir.magnitude > speed){
                dir = dir.normalized * speed;
            }
            body.Move(dir * Time.deltaTime);
        }
    }

    //return the distance to the ground
    private float GetHeight(){
        RaycastHit info;
        // Triggers are counted as ground, so the enemy also hovers over trigger volumes such as
        // water.
        if(Physics.Raycast(transform.position, transform.up * -1, out info, Mathf.Infinity, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Collide)){
            return info.distance;
        }
        return -1;
    }
}

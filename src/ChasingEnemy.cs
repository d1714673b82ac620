/*
 * Drives a ground enemy that walks toward the shared target while it can see it, backs away after
 * touching the player, waits attackSpeed seconds once contact ends, then chases again. Vertical
 * motion is kept in Yvelocity and applied apart from horizontal moves: water lifts it, gravity
 * pulls it down, and an obstacle ahead starts a jump with the flames shown. Trigger enter and exit
 * with the player switch the state, and Update advances the halt timer before moving.
 */
using UnityEngine;

public class ChasingEnemy : Enemy
{
    public enum State{
        chasing = 1,
        retreating = 2,
        halting = 3
    };

    
    public CharacterController body;
    public float speed;
    
    private float Yvelocity;

    [SerializeField]
    private Transform feet;

    private bool jumping;

    public bool inWater = false; //made public so water boxes can make this true

    [SerializeField]
    private int strength;

    [SerializeField]
    private float attackSpeed;

    [SerializeField]
    private GameObject jetPackFlames;

    [SerializeField]
    private Transform eyeballs;

    private float haltTimer;

    private State currentState;

    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        body = GetComponent<CharacterController>();
        currentState = State.chasing;
    }

    // Update is called once per frame
    void Update()
    {
        if(currentState == State.halting){
            haltTimer += Time.deltaTime;
        }
        // haltTimer only grows while halting and is reset on trigger exit, so chasing resumes
        // attackSpeed seconds after contact ends; with attackSpeed 1.5 at 60 frames per second
        // that is about 90 frames.
        if(haltTimer > attackSpeed){
            haltTimer = 0;
            currentState = State.chasing;
        }
        base.Update();
        //Gravity
        if(inWater && Yvelocity < 3){//float when in water
            // Water adds 10 per second until Yvelocity passes 3; on land the same rate subtracts
            // down to about -9.8, but not while jumping, so the jump speed of 5 holds until the
            // jump ends.
            Yvelocity = Yvelocity + Time.deltaTime * 10;
        }else if(!inWater && Yvelocity > -9.8F && !jumping){//gravity
            Yvelocity = Yvelocity - Time.deltaTime * 10;
        }
        body.Move(new Vector3(0, Yvelocity, 0) * Time.deltaTime);

        if(CanSeeTarget(eyeballs)){//if player visible, chase
            Move();
        }else{
            // A jump ends when the player is lost from sight, so gravity takes over again.
            jetPackFlames.SetActive(false);
            jumping = false;
        }
    }

    private void Move(){
        //y axis not considered when finding direction
        Vector3 targ = new Vector3(target.transform.position.x, transform.position.y, target.transform.position.z);
        transform.LookAt(targ);

        Vector3 dir;
        if(currentState == State.chasing){
            //Move towards
            dir = target.transform.position - transform.position;
        }else{
            // Retreating and halting both move straight away from the target, so a halting enemy
            // keeps backing off while it waits.
            dir = transform.position - target.transform.position;
        }
        // dir is not normalized, so horizontal speed grows with distance to the target; its y part
        // is dropped so height changes come only from Yvelocity.
        body.Move(new Vector3(dir.x, 0, dir.z) * speed * Time.deltaTime);
        //Jump
        if(ShouldJump(dir)){
            jumping = true;
            Yvelocity = 5;
            jetPackFlames.SetActive(true);
        }else{
            jetPackFlames.SetActive(false);
            jumping = false;
        }
    }

    private void OnTriggerEnter(Collider coll){
        Player p = coll.gameObject.GetComponent<Player>();
        if(p != null){
            p.Damage(strength);
            currentState = State.retreating;
        }
    }
    private void OnTriggerExit(Collider coll){
        Player p = coll.gameObject.GetComponent<Player>();
        if(p != null){
            haltTimer = 0;
            currentState = State.halting;
        }
    }

    private bool ShouldJump(Vector3 dir){
        RaycastHit hit;
        // A jump needs something within 1 unit ahead of the feet, nothing within 2 units above,
        // and a grounded body; a player ahead does not count as an obstacle.
        if(Physics.Raycast(feet.transform.position, new Vector3(dir.x, 0, dir.z), out hit, 1)
        && !Physics.Raycast(transform.position, transform.up, 2)
        && body.isGrounded
        ){
            if(hit.transform.gameObject.GetComponent<Player>()){
                return false;
            }else{
                return true;
            }
        }
        return false;
    }
}

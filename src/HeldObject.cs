using UnityEngine;

/// <summary>
/// Plays the held item's attack animation through the "attack" trigger.
/// </summary>
public class HeldObject : MonoBehaviour
{
    private Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Attack(){
        animator.SetTrigger("attack");
    }
}

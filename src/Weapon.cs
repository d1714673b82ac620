/*
 * Holds a weapon's damage, knockback and hit delay, returned as a Vector3's x, y, z.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public float damage = 1f;
    public float knockback = 0f;
    public float hitDelay = 0.5f;

    public Vector3 GetStats()
    {
        return new Vector3(damage, knockback, hitDelay);
    }

}

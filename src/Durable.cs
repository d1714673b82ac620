/*
 * Holds one whole-number strength bonus for the object it sits on.
 */
using UnityEngine;

public class Durable : MonoBehaviour
{
    public int bonusStrength;
}

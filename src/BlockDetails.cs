/*
 * Inspector-set data: a float value and an alternate string.
 */
using UnityEngine;

public class BlockDetails : MonoBehaviour
{
    public float value;
    public string alternate;
}

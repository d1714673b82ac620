/*
 * Exposes a UnityEvent named Action, assignable in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public class Interactable : MonoBehaviour
{
    public UnityEvent Action;
}

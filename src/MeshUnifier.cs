/*
 * Points to the GameObject that DroppedItem copies as a block's visual.
 */
using UnityEngine;

public class MeshUnifier : MonoBehaviour
{
    public GameObject meshRoot;
}

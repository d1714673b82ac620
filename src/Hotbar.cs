using UnityEngine;

public partial class Hotbar : MonoBehaviour
{
}

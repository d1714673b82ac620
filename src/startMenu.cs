using UnityEngine;

/// <summary>
/// Keeps the cursor unlocked every frame while the menu is shown.
/// </summary>
public class startMenu : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        Cursor.lockState = CursorLockMode.None;
    }
}

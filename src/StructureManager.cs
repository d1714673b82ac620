/*
 * Finds a structure by asset name among the assigned text assets and parses its JSON into a
 * BlockChange, or returns null if no name matches; needs Start to have set the instance.
 */
using UnityEngine;

public class StructureManager : MonoBehaviour
{

    [SerializeField] private TextAsset[] structures;

    private static StructureManager instance;
    
    public void Start()
    {
        instance = this;
    }

    public static BlockChange GetStructure(string name)
    {
        foreach (var textAsset in instance.structures)
        {
            if (textAsset.name == name)
            {
                return JsonUtility.FromJson<BlockChange>(textAsset.text);
            }
        }

        return null;
    }
}

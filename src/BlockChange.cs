/*
 * Serializable change log for one chunk: codes of the form "x/y/z/command/rotation" plus the saved
 * exposed flag.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BlockChange
{
    public List<string> changeCodes = new List<string>();
    public bool exposed;


    /// <summary>
    /// Returns the index of the first code containing "x/y/z", or -1.
    /// </summary>
    public int FindChangeToBlock(Vector3 position)
    {
       string matchString = position.x.ToString() + "/" +
                             position.y.ToString() + "/" +
                             position.z.ToString();

        for(int i = 0; i < changeCodes.Count; i++){
            if(changeCodes[i].Contains(matchString)){
                return i;
            }
        }
        return -1;
    }



}

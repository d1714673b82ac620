/*
 * Saves an implementer once each time the shared save count rises above the count it last saved
 * at.
 */
using UnityEngine;

public interface PeriodicSaver
{
    int saveCount {get; set;}
    void Save();
    public void TrySave(){
        if(saveCount < SaveCaptain.count){
            Save();
            saveCount = SaveCaptain.count;
        }
    }
}

/*
 * Present spawn settings editable in the Inspector. GetRandomSpawnLevel draws a level kept at
 * least minSpawnLevelDistance below currentMaxMachineLevel.
 */
using UnityEngine;

[System.Serializable]
public class PresentSetup{

    public int minHighestMachineLevel;
    public int maxHighestMachineLevel;
    public int minSpawnLevel;
    public int maxSpawnLevel;
    public int minSpawnLevelDistance;
    public float minTime;
    public float maxTime;

    [HideInInspector]
    public int currentMaxMachineLevel;

    public int GetRandomSpawnLevel(){
        int minSpawnLevel = this.minSpawnLevel;
        int maxSpawnLevel = this.maxSpawnLevel;
        // The locals shadow the fields, so this clamp is not kept after the call. For example, min
        // 1, max 5, distance 2 and current 6 lower the max to 4, so the draw is 1 to 4 and the
        // returned level is 0 to 3.
        if(currentMaxMachineLevel - maxSpawnLevel < minSpawnLevelDistance){
            maxSpawnLevel = currentMaxMachineLevel - minSpawnLevelDistance;
        }

        int spawnLevel = Random.Range(minSpawnLevel,maxSpawnLevel+1);
        spawnLevel--;
        return spawnLevel;
    }

}

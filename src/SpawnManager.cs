/*
 * Holds a level's inspector-set spawn data: groups of spawn points per waypoint, each point with
 * an object count and a delay range, plus boss waves. TotalObjectsCount sums one group's counts
 * and also stores that group's index, which GetSpawnPointInfo reads, so call TotalObjectsCount
 * first for the waypoint you want.
 */
using UnityEngine;

[System.Serializable]
public class SpawnManager
{
    public bool isBossLevel;
    public int[] zombieType;

    [SerializeField]
    ZombieBossWave[] zombiBossWave;

    [SerializeField]
    IndividualSpawnPoint[] spawnPoints;

    int waypoint;

    public int TotalObjectsCount(int point)
    {
        waypoint = point;
        int totalObjects = 0;

        for(int i=0; i<spawnPoints[point].spawnPoint.Length; i++)
        {
            totalObjects += spawnPoints[point].spawnPoint[i].numberOfObjects;
        }

        return totalObjects;
    }

    /// <summary>
    /// Sums every boss wave's count; an empty wave array gives 0.
    /// </summary>
    public int TotalBossCount()
    {
        int totalBossCount = 0;

        for (int i = 0; i < zombiBossWave.Length; i++)
        {
            totalBossCount += zombiBossWave[i].numberOfObjects;
        }

        return totalBossCount;
    }
    public ZombieBossWave[] GetZombieBossWaveInfo()
    {
        return zombiBossWave;
    }
    public SpawnPoint[] GetSpawnPointInfo()
    {
        // Copies the group into a new array, but the SpawnPoint entries are the same objects, so
        // changing one changes the configured data.
        var spawnCount = spawnPoints[waypoint].spawnPoint.Length;
        SpawnPoint[] spawnPointInfo = new SpawnPoint[spawnCount];

        for (int i=0; i<spawnCount; i++)
        {
            spawnPointInfo[i] = spawnPoints[waypoint].spawnPoint[i];
        }
        return spawnPointInfo;
    }
}

[System.Serializable]
public class IndividualSpawnPoint
{
    public SpawnPoint[] spawnPoint;
}
[System.Serializable]
public class SpawnPoint
{
    public Transform spawnTransform;

    public int numberOfObjects;

    public int maxDelayInSpawning;
    public int minDelayInSpawning;
}

[System.Serializable]
public class ZombieBossWave
{
    public int bossType;

    public int numberOfObjects;
    public Transform spawnPoint;
    public int maxDelayInSpawning;
    public int minDelayInSpawning;
}

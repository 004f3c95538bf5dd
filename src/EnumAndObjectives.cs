/*
 * Plain data carriers for per-level objective counts and a pair of integer settings, plus enums
 * for wave and level states; only constructors, no other logic.
 */
using UnityEngine;

public class LevelObjective{
    public int zombieCount;
    public int headShot;
    public int health;

    public LevelObjective(int zombieCount, int headshot, int health){
        this.headShot = headshot;
        this.health = health;
        this.zombieCount = zombieCount;
    }
}

public class RageArt{
    public int maxNumber, timeToReload;

    public RageArt(int maxNumber, int timeToReload){
        this.maxNumber = maxNumber;
        this.timeToReload = timeToReload;
    }
}

public enum WaveStatus { Spawned, Clear }

public enum LevelStatus { Start, Complete, Failed }

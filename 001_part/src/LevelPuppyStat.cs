/*
 * Pairs a combat level with its PuppyState; Account keeps a list of these.
 */
using UnityEngine;

public class LevelPuppyStat {
    public int level;
    public PuppyState state;
}

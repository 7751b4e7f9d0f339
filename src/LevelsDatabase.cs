/*
 * Stores level assets and hands them out by level number. Numbers below the start list's count
 * come straight from it. Later numbers cycle through the complexity pattern and pick a random
 * level from the per-complexity buckets that Init builds from allLevels. Init must run before
 * those lookups, and the debug flag makes both lookups return debugLevel.
 */
using System.Collections.Generic;
using DefaultUtility;
using UnityEngine;

[CreateAssetMenu(fileName = "levelsDatabase", menuName = "Game/Level/levelsDatabase")]
public class LevelsDatabase : ScriptableObject {
    [Space]
    public List<Level>                          allLevels           = new List<Level>();
    [Space]
    public List<Level>                          startLevels         = new List<Level>();
    public List<Complexity>                     pattern             = new List<Complexity>();
    [Space]
    public List<Level>                          levelsForRemoteSet  = new List<Level>();
    /// <summary>
    /// Filled only by Init. Levels whose complexity isn't one of Init's four keys go into no
    /// bucket.
    /// </summary>
    protected Dictionary<Complexity, List<Level>> complexityLevels  = new Dictionary<Complexity, List<Level>>();

    public bool debug;
    public Level debugLevel;

    public void Init() {
        Complexity[] c = new Complexity[]{Complexity.Easy, Complexity.Hard, Complexity.Medium, Complexity.Boss};
        complexityLevels.Clear();
        for (int i = 0; i < c.Length; i++) {
            complexityLevels.Add(c[i], new List<Level>());
        }

        for (int i = 0; i < allLevels.Count; i++) {
            Level d = allLevels[i];
            List<Level> l;
            if (complexityLevels.TryGetValue(d.complexity, out l)) {
                l.Add(d);
            }
        }
    }
    
    public Level GetLevel(int num) {
        if (debug) {
            return debugLevel;
        }
        if (num < startLevels.Count) {
            return startLevels[num];
        }
        else {
            // With 3 start levels and a pattern of 4, num 9 becomes 6, so pattern[2] is used.
            num -= startLevels.Count;
            return GetComplexityElement(pattern[num % pattern.Count]);
        }
    }

    public Level GetComplexityElement(Complexity c, Level except = null) {
        if (debug) {
            return debugLevel;
        }
        List<Level> l = null;
        if (complexityLevels.TryGetValue(c, out l)) {
            if (except != null) {
                // Works on a copy so removing except leaves the shared bucket intact.
                l = new List<Level>(l);
                l.Remove(except);
            }
            // The int overload excludes the upper bound. An empty list here makes the index throw.
            return l[Random.Range(0, l.Count)];
            
        }
        return null;
    }
    
    [Button]
    public void GetDataForRemoteSet() {
        // The remote config names levels by their indices in allLevels.
        Debug.Log(string.Join(",", levelsForRemoteSet.ConvertAll(l => allLevels.IndexOf(l))));
    }
}

/*
 * Static registry of combat levels and preset waves read from XML. LoadData must run before the
 * other methods: it fetches the level list and the preset waves, then builds a lookup from wave
 * name to unit lists. SetCurrentLevel picks the active level by its levelNumber, and GetWave turns
 * that level's wave name into unit lists through the lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombatConfigurations  {
    private static List<CombatInformation> combatInfos;
    private static List<PresetWave> presetWaves;
    /// <summary>
    /// Maps each preset wave's name to the three unit entries built from it.
    /// </summary>
    private static Dictionary<string, List<UnitInformation>> namedWaves;

    private static CombatInformation currentCombatInfo;
    private static bool isDataLoaded = false;

    private static int currentLevel = 0;

    // USE THIS FUNCTION BEFORE LOADING COMBAT SCENE
    public static void SetCurrentLevel(int level) {
        // The number is stored before the search, so on a failed search CurrentLevel changes while
        // CurrentCombatInfo keeps its previous value.
        currentLevel = level;

        //search for level that matches level index
        bool success = false; 
        foreach (CombatInformation combatInfo in combatInfos) {
            if(combatInfo.levelNumber == level) {
                currentCombatInfo = combatInfo;
                success = true;
                break;
            }
        }                        
        if(!success){
            Debug.LogError("Cant find combat number " + level);
        }
    }

    public static int CurrentLevel {
        get { return currentLevel; }
    }

    public static CombatInformation GetCombatInfo(int level) {
        foreach (CombatInformation combatInfo in combatInfos) {
            if (combatInfo.levelNumber == level) {
                return combatInfo;
            }
        }
        Debug.LogError("Cant find combat number " + level);
        // An unknown level yields a new CombatInformation rather than null.
        return new CombatInformation();

    }

    public static  CombatInformation  CurrentCombatInfo {
        get { return currentCombatInfo; }
    }

    public static void LoadData() {
        // Later calls do nothing, so the XML is read at most once.
        if(!isDataLoaded) {
            combatInfos = FetchXML.Fetch<List<CombatInformation>>("combatInformation");
            presetWaves = FetchXML.Fetch<List<PresetWave>>("presetWaves");
            isDataLoaded = true;
            CreateDictionary(presetWaves);
        }
    }

    static void CreateDictionary(List<PresetWave> presets) {
        namedWaves = new Dictionary<string, List<UnitInformation>>();

        foreach (PresetWave presetWave in presets) {
            List<UnitInformation> unitInfos = new List<UnitInformation>();
            // Each preset yields exactly three entries, pairing 3, 4 and 7 with its throwers,
            // grunts and shamans fields in that order.
            unitInfos.Add(new UnitInformation(3, 0, presetWave.throwers));
            unitInfos.Add(new UnitInformation(4, 0, presetWave.grunts));
            unitInfos.Add(new UnitInformation(7, 0, presetWave.shamans));

            // Dictionary.Add throws on a repeated key, so preset wave names must be unique.
            namedWaves.Add(presetWave.waveName, unitInfos);
        }
    }

     public static List<UnitInformation> GetWave(int waveIndex) {
        string waveName = currentCombatInfo.GetWaveName(waveIndex);

        List<UnitInformation> unitInfos;
        if (namedWaves.TryGetValue(waveName, out unitInfos)) {
            return unitInfos;
        }

        // A wave name with no preset gives a fresh empty list, not null.
        return  new List<UnitInformation>();
    }
}

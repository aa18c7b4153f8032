/*
 * Keeps the player's settings, progress, style choices and achievement counters in PlayerPrefs
 * behind one lazily created shared instance. Most properties read PlayerPrefs on each get and
 * write it on each set, so their private backing fields only hold the last value seen and
 * PlayerPrefs is the real store. Per-level data lives in memory in a dictionary keyed by the
 * current level. At the end of a level, ProcessMiscData folds that level's unsaved counters into
 * the stored totals and then resets them, and SaveData flushes PlayerPrefs to disk.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class PlayerData
{
    /// <summary>
    /// These are the level bounds used to clamp UnlockedLevel and the default for CurrentLevel and
    /// TheLastLevel. The level number is also the exponent in BestStep.
    /// </summary>
    public const int MinLevel = 3;
    public const int MaxLevel = 64;
    public const float FullEnergy = 9000;

    public enum DifficultyType { Normal, Hard }

    public enum StackType { StackA, StackB, StackC}

    public enum LanguageType { English,Chinese}

    public enum OptionsKey
    {
        SoundVolume,
        MusicVolume,
        CurrentLevel,
        TheLastLevel,
        Language,
        Difficulty,
        DiskInfo,
    }

    public enum AchievementKey
    {
        maxCombo,
        PrefectCompleted,
        MoveTimes,
        UnlockTimes,
        WasteStep,
        WasteTime,
    }

    public enum InfoBarKey
    {
        UnlockLevel,
        ElapsedTime,
        ElapsedStep,
        UnSavedElapsedStep,
        UnlockTimes,
        UnSavedUnlockTimes,
        CurrentEnergy,
        CompletedDisk,
        ForzenBall,
        RecoverBall,
    }

    public enum MiscKey
    {
        ContinueGame,
        LockedStack,
        UnlockStack,
        DiskLocked,

        StyleColor,
        StyleDisk,
        StyleMountain,
        StyleDiskValue,
        StyleMountainValue,
        StyleColorA,
        StyleColorB,
        StyleColorC
    }

    static PlayerData instance = null;

    /// <summary>
    /// Entries are keyed by level number, and the dictionary itself is not saved to PlayerPrefs, so
    /// it lasts only as long as this instance.
    /// </summary>
    private Dictionary<int,LevelData> levelData = new Dictionary<int, LevelData>();

    /// <summary>
    /// Creates the single instance on the first read, and later reads return that same object.
    /// </summary>
    public static PlayerData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PlayerData();
            }
            return instance;
        }
    }

    /// <summary>
    /// Looks up CurrentLevel, which is read from PlayerPrefs each time, and adds an empty LevelData
    /// the first time a level is asked for, so this never returns null. Changing CurrentLevel
    /// switches which entry later calls see: after CurrentLevel = 5, the first read creates the
    /// entry for key 5.
    /// </summary>
    public LevelData CurrentLevelData
    {
        get
        {
            if (levelData.ContainsKey(CurrentLevel) == false)
            {
                levelData.Add(CurrentLevel, new LevelData());
            }
            return levelData[CurrentLevel];
        }
    }

    /// <summary>
    /// Plain flags kept only for the running session; unlike the properties below, they are not
    /// stored in PlayerPrefs, and neither is Combo.
    /// </summary>
    public bool EnergyForzen;
    public bool EnergyRecovering;

    private int unlockLevel;
    /// <summary>
    /// The getter returns whatever is stored, or MinLevel when the key is absent. The setter clamps
    /// to MinLevel..MaxLevel before storing, so setting 70 stores 64 and setting 1 stores 3.
    /// </summary>
    public int UnlockedLevel
    {
        get
        {
            unlockLevel = PlayerPrefs.GetInt(InfoBarKey.UnlockLevel.ToString(),MinLevel);
            return unlockLevel;
        }
        set
        {
            unlockLevel = value;
            if (unlockLevel < MinLevel)
            {
                unlockLevel = MinLevel;
            }
            if (unlockLevel > MaxLevel)
            {
                unlockLevel = MaxLevel;
            }
            PlayerPrefs.SetInt(InfoBarKey.UnlockLevel.ToString(),unlockLevel);
        }
    }

    public int Combo { set; get; }

    public int GetStyleCount(MiscKey type)
    {
        return PlayerPrefs.GetInt(type.ToString(), 0);
    }

    /// <summary>
    /// Values are clamped to 0..99 before storing, so 150 is saved as 99 and -2 as 0. GetStyleCount
    /// returns 0 for a key never set.
    /// </summary>
    public void SetStyleCount(MiscKey type,int value)
    {
        PlayerPrefs.SetInt(type.ToString(),RestraintRange(value,0,99));
    }

    /// <summary>
    /// Clamps value into min..max, checking the lower bound first, so when min is above max the
    /// result is always max. For example (5, 0, 99) gives 5 and (120, 0, 99) gives 99.
    /// </summary>
    public int RestraintRange(int value,int min,int max)
    {
        if (value < min)
        {
            value = min;
        }
        if (value > max)
        {
            value = max;
        }
        return value;
    }

    /// <summary>
    /// Only the three zone names are matched. Any other name, including null, returns the default
    /// Color with all four components at zero. Each match reads the stored color fresh through
    /// ColorA, ColorB or ColorC.
    /// </summary>
    public Color GetZoneColor(string zoneName)
    {
        Color color = new Color();
        switch (zoneName)
        {
            case "AZone":
                color = ColorA;
                break;
            case "BZone":
                color = ColorB;
                break;
            case "CZone":
                color = ColorC;
                break;
        }
        return color;
    }

    /// <summary>
    /// Formats r,g,b,a with the invariant culture so the decimal point is always '.'. A
    /// culture-specific decimal comma would collide with the separators and break the four-way
    /// split in the color getters. Grey (0.5,0.5,0.5,1) becomes "0.5,0.5,0.5,1".
    /// </summary>
    private string GetColorString(Color color)
    {
        return color.r.ToString(CultureInfo.InvariantCulture) + "," + color.g.ToString(CultureInfo.InvariantCulture)
            + "," + color.b.ToString(CultureInfo.InvariantCulture) + "," + color.a.ToString(CultureInfo.InvariantCulture);
    }

    private Color colorA;
    /// <summary>
    /// The getter re-parses the stored string on every read and falls back to the default grey
    /// string when the key is absent. A stored string with fewer than four parts, or a part that is
    /// not a number, makes the getter throw. ColorB and ColorC follow the same pattern with their
    /// own keys and defaults.
    /// </summary>
    public Color ColorA
    {
        set
        {
            colorA = value;
            PlayerPrefs.SetString(MiscKey.StyleColorA.ToString(),GetColorString(colorA));
        }
        get{
            string colorStr = PlayerPrefs.GetString(MiscKey.StyleColorA.ToString(),"0.372549,0.372549,0.372549,1");
            string[] array = colorStr.Split(',');
            colorA = new Color(float.Parse(array[0], CultureInfo.InvariantCulture), float.Parse(array[1], CultureInfo.InvariantCulture), float.Parse(array[2], CultureInfo.InvariantCulture), float.Parse(array[3], CultureInfo.InvariantCulture));
            return colorA;
        }
    }

    private Color colorB;
    public Color ColorB
    {
        set
        {
            colorB = value;
            PlayerPrefs.SetString(MiscKey.StyleColorB.ToString(), GetColorString(colorB));
        }
        get
        {
            string colorStr = PlayerPrefs.GetString(MiscKey.StyleColorB.ToString(), "0.6102941,0.4477553,0.157061,1");
            string[] array = colorStr.Split(',');
            colorB = new Color(float.Parse(array[0], CultureInfo.InvariantCulture), float.Parse(array[1], CultureInfo.InvariantCulture), float.Parse(array[2], CultureInfo.InvariantCulture), float.Parse(array[3], CultureInfo.InvariantCulture));
            return colorB;
        }
    }

    private Color colorC;
    public Color ColorC
    {
        set
        {
            colorC = value;
            PlayerPrefs.SetString(MiscKey.StyleColorC.ToString(), GetColorString(colorC));
        }
        get
        {
            string colorStr = PlayerPrefs.GetString(MiscKey.StyleColorC.ToString(), "0.7411765,0.5019608,0.8078431,1");
            string[] array = colorStr.Split(',');
            colorC = new Color(float.Parse(array[0], CultureInfo.InvariantCulture), float.Parse(array[1], CultureInfo.InvariantCulture), float.Parse(array[2], CultureInfo.InvariantCulture), float.Parse(array[3], CultureInfo.InvariantCulture));
            return colorC;
        }
    }

    private int styleDiskValue;
    public int StyleDiskValue
    {
        set
        {
            styleDiskValue = value;
            PlayerPrefs.SetInt(MiscKey.StyleDiskValue.ToString(), styleDiskValue);
        }
        get
        {
            styleDiskValue = PlayerPrefs.GetInt(MiscKey.StyleDiskValue.ToString(), 0);
            return styleDiskValue;
        }
    }

    private int styleMountainValue;
    public int StyleMountainValue
    {
        set
        {
            styleMountainValue = value;
            PlayerPrefs.SetInt(MiscKey.StyleMountainValue.ToString(), styleMountainValue);
        }
        get
        {
            styleMountainValue = PlayerPrefs.GetInt(MiscKey.StyleMountainValue.ToString(), 0);
            return styleMountainValue;
        }
    }

    private float soundVolume;
    /// <summary>
    /// Defaults to 0.8 when never set, and the setter stores the value as given, without clamping;
    /// MusicVolume works the same way.
    /// </summary>
    public float SoundVolume
    {
        set
        {
            soundVolume = value;
            PlayerPrefs.SetFloat(OptionsKey.SoundVolume.ToString(), soundVolume);
        }
        get
        {
            soundVolume = PlayerPrefs.GetFloat(OptionsKey.SoundVolume.ToString(),0.8f);
            return soundVolume;
        }
    }

    private float musicVolume;
    public float MusicVolume
    {
        set
        {
            musicVolume = value;
            PlayerPrefs.SetFloat(OptionsKey.MusicVolume.ToString(), musicVolume);
        }
        get
        {
            musicVolume = PlayerPrefs.GetFloat(OptionsKey.MusicVolume.ToString(), 0.8f);
            return musicVolume;
        }
    }

    private int currentLevel;
    /// <summary>
    /// Defaults to MinLevel when absent, and the setter stores any value without clamping. This
    /// value is the prefix of every key built by GetDataKey and the key into levelData.
    /// </summary>
    public int CurrentLevel
    {
        set
        {
            currentLevel = value;
            PlayerPrefs.SetInt(OptionsKey.CurrentLevel.ToString(), currentLevel);
        }
        get
        {
            currentLevel = PlayerPrefs.GetInt(OptionsKey.CurrentLevel.ToString(), MinLevel);
            return currentLevel;
        }
    }

    private int theLastLevel;
    public int TheLastLevel
    {
        set
        {
            theLastLevel = value;
            PlayerPrefs.SetInt(OptionsKey.TheLastLevel.ToString(), theLastLevel);
        }
        get
        {
            theLastLevel = PlayerPrefs.GetInt(OptionsKey.TheLastLevel.ToString(), MinLevel);
            return theLastLevel;
        }
    }

    private int language;
    public int Language
    {
        set
        {
            language = value;
            PlayerPrefs.SetInt(OptionsKey.Language.ToString(), language);
        }
        get
        {
            language = PlayerPrefs.GetInt(OptionsKey.Language.ToString(), 0);
            return language;
        }
    }

    private int difficulty;
    public int Difficulty
    {
        set
        {
            difficulty = value;
            PlayerPrefs.SetInt(OptionsKey.Difficulty.ToString(), difficulty);
        }
        get
        {
            difficulty = PlayerPrefs.GetInt(OptionsKey.Difficulty.ToString(), 0);
            return difficulty;
        }
    }

    private int diskInfo;
    public int DiskInfo
    {
        set
        {
            diskInfo = value;
            PlayerPrefs.SetInt(OptionsKey.DiskInfo.ToString(), diskInfo);
        }
        get
        {
            diskInfo = PlayerPrefs.GetInt(OptionsKey.DiskInfo.ToString(), 0);
            return diskInfo;
        }
    }

    public enum DiskInfoType
    {
        SerialCount,
        Serial,
        Count,
        Close
    }

    private int maxCombo;
    /// <summary>
    /// Thresholds must stay ascending and non-empty, as GetAchievementTarget requires. The last
    /// entry is the cap the target settles on.
    /// </summary>
    private int[] maxComboTargetStack = new int[] { 5, 10, 20, 30, 50, 60, 1000};
    public int MaxCombo
    {
        set
        {
            maxCombo = value;
            PlayerPrefs.SetInt(AchievementKey.maxCombo.ToString(),value);
        }
        get
        {
            maxCombo = PlayerPrefs.GetInt(AchievementKey.maxCombo.ToString(),0);
            return maxCombo;
        }
    }
    /// <summary>
    /// Gives the next milestone above the stored MaxCombo: a stored 25 gives 30, and 1000 or more
    /// gives 1000.
    /// </summary>
    public int MaxComboTarget
    {
        get
        {
            return GetAchievementTarget(MaxCombo,maxComboTargetStack);
        }
    }

    private int prefectCompleted;
    private int[] prefectCompletedTargetStack = new int[] { 5, 10, 15, 20, 30, 50};
    public int PrefectCompleted
    {
        set
        {
            prefectCompleted = value;
            PlayerPrefs.SetInt(AchievementKey.PrefectCompleted.ToString(), value);
        }
        get
        {
            prefectCompleted = PlayerPrefs.GetInt(AchievementKey.PrefectCompleted.ToString(),0);
            return prefectCompleted;
        }
    }
    public int PrefectCompletedTarget
    {
        get{
            return GetAchievementTarget(PrefectCompleted, prefectCompletedTargetStack);
        }
    }
    private int moveTimes ;
    private int[] moveTimesTargetStack = new int[] { 100, 200, 500, 1000, 5000, 10000, 50000, 100000 };
    public int MoveTimes
    {
        set
        {
            moveTimes = value;
            PlayerPrefs.SetInt(AchievementKey.MoveTimes.ToString(), value);
        }
        get
        {
            moveTimes = PlayerPrefs.GetInt(AchievementKey.MoveTimes.ToString(),0);
            return moveTimes;
        }
    }
    public int MoveTimesTarget
    {
        get
        {
            return GetAchievementTarget(MoveTimes, moveTimesTargetStack);
        }
    }

    private int unlockTimes;
    private int[] unlockTimesTargetStack = new int[] { 100, 200, 500, 1000, 5000, 10000, 50000, 100000 };
    public int UnlockTimes
    {
        set
        {
            unlockTimes = value;
            PlayerPrefs.SetInt(AchievementKey.UnlockTimes.ToString(), value);
        }
        get
        {
            unlockTimes = PlayerPrefs.GetInt(AchievementKey.UnlockTimes.ToString(),0);
            return unlockTimes;
        }
    }

    public int UnlockTimesTarget
    {
        get
        {
            return GetAchievementTarget(UnlockTimes, unlockTimesTargetStack);
        }
    }

    private int wasteStep;
    private int[] wasteStepTargetStack = new int[] { 50,100, 200, 500, 1000, 5000, 10000, 50000, 100000, 500000 };
    public int WasteStep
    {
        set
        {
            wasteStep = value;
            PlayerPrefs.SetInt(AchievementKey.WasteStep.ToString(), value);
        }
        get
        {
            wasteStep = PlayerPrefs.GetInt(AchievementKey.WasteStep.ToString(),0);
            return wasteStep;
        }
    }
    /// <summary>
    /// A stored WasteStep of 120 gives 200, and 30 gives 50.
    /// </summary>
    public int WasteStepTarget
    {
        get
        {
            return GetAchievementTarget(WasteStep, wasteStepTargetStack);
        }
    }

    private HanoiTime wasteTime;
    private int[] wasteTimeTargetStack = new int[] { 30, 100, 200, 500, 1000, 5000, 10000, 50000, 100000 };
    /// <summary>
    /// The getter keeps one HanoiTime in the field and overwrites it from the stored string on each
    /// read, defaulting to "0,0,0". Every caller therefore gets the same object back. A change made
    /// to that object lasts only until the next read, unless it is assigned back through the
    /// setter, which stores its TimeToString text.
    /// </summary>
    public HanoiTime WasteTime
    {
        set
        {
            wasteTime = value;
            PlayerPrefs.SetString(AchievementKey.WasteTime.ToString(), wasteTime.TimeToString());
        }
        get
        {
            if (wasteTime == null)
            {
                wasteTime = new HanoiTime();
            }
            wasteTime.StringToTime(PlayerPrefs.GetString(AchievementKey.WasteTime.ToString(),"0,0,0"));
            return wasteTime;
        }
    }
    /// <summary>
    /// Compares only the Days value of WasteTime against the thresholds, so a WasteTime whose Days
    /// is 40 gives a target of 100.
    /// </summary>
    public int WasteTimeTarget
    {
        get
        {
            return GetAchievementTarget(WasteTime.Days, wasteTimeTargetStack);
        }
    }
    /// <summary>
    /// Returns the first threshold strictly above the current value. For example, a combo of 12
    /// against {5,10,20,...} gives 20, and a combo of 0 gives 5. A value at or above the last
    /// threshold returns the last threshold. Stacks must be non-empty and ascending.
    /// </summary>
    private int GetAchievementTarget(int achievementValue, int[] stack)
    {
        int target = stack[0];
        for (int i = 0; i < stack.Length; ++i)
        {
            if (achievementValue < stack[i])
            {
                target = stack[i];
                break;
            }
        }
        if (achievementValue >= stack[stack.Length - 1])
        {
            target = stack[stack.Length - 1];
        }
        return target;
    }

    /// <summary>
    /// Minimum move count for a tower of CurrentLevel disks, 2^n - 1. For example, level 3 gives 7
    /// and level 10 gives 1023; from level 31 on it is held at int.MaxValue.
    /// </summary>
    public int BestStep
    {
        get
        {
            // Math.Pow works in double, so 2^64 at MaxLevel is still representable. Min caps it
            // before the cast, so levels 32 to 64 return int.MaxValue instead of casting an
            // out-of-range double.
            return (int)System.Math.Min(System.Math.Pow(2, CurrentLevel) - 1, int.MaxValue);
        }
    }

    private int forzenBall;
    public int ForzenBall
    {
        get
        {
            forzenBall = PlayerPrefs.GetInt(InfoBarKey.ForzenBall.ToString(), 0);
            return forzenBall;
        }
        set
        {
            forzenBall = value;
            PlayerPrefs.SetInt(InfoBarKey.ForzenBall.ToString(), forzenBall);
        }
    }

    private int recoverBall;
    public int RecoverBall
    {
        get
        {
            recoverBall = PlayerPrefs.GetInt(InfoBarKey.RecoverBall.ToString(), 0);
            return recoverBall;
        }
        set
        {
            recoverBall = value;
            PlayerPrefs.SetInt(InfoBarKey.RecoverBall.ToString(), recoverBall);
        }
    }

    private bool continueGame;
    /// <summary>
    /// Stored as 1 for true and 0 for false. Any other stored number, or an absent key, reads as
    /// false.
    /// </summary>
    public bool ContinueGame
    {
        get
        {
            continueGame = PlayerPrefs.GetInt(MiscKey.ContinueGame.ToString(),0) == 1;
            return continueGame;
        }
        set
        {
            continueGame = value;
            PlayerPrefs.SetInt(MiscKey.ContinueGame.ToString(), continueGame ? 1 : 0);
        }
    }

    /// <summary>
    /// The setters in this class change PlayerPrefs in memory; this writes them to disk, which
    /// Unity otherwise also does when the application quits.
    /// </summary>
    public void SaveData()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Deletes every PlayerPrefs key, including options, colors and achievements. The in-memory
    /// levelData is left as it is.
    /// </summary>
    public void ClearData()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Builds a per-level key from CurrentLevel and the enum member's name: level 5 with
    /// InfoBarKey.ElapsedTime gives "5_ElapsedTime". The result depends on CurrentLevel at call
    /// time, so the level must be set before reading or writing per-level keys.
    /// </summary>
    public string GetDataKey(System.Enum key)
    {
        return Instance.CurrentLevel.ToString() + "_" + key.ToString();
    }

    /// <summary>
    /// Removes the three per-level stack keys for the current level only; keys saved for other
    /// levels remain.
    /// </summary>
    public void ClearStackData()
    {
        PlayerPrefs.DeleteKey(GetDataKey(HanoiType.A));
        PlayerPrefs.DeleteKey(GetDataKey(HanoiType.B));
        PlayerPrefs.DeleteKey(GetDataKey(HanoiType.C));
    }

    public void SaveElapsedTime()
    {
        PlayerPrefs.SetString(GetDataKey(InfoBarKey.ElapsedTime), Instance.CurrentLevelData.ElapsedTime.TimeToString());
    }

    /// <summary>
    /// Folds the current level's unsaved counters into the stored totals, then resets them. Passing
    /// true also adds the steps taken beyond the minimum to WasteStep. The elapsed time is saved in
    /// either case.
    /// </summary>
    public void ProcessMiscData(bool counterWasteStep)
    {
        SaveElapsedTime();
        if (counterWasteStep)
        {
            //the number of waste steps must not be negative
            int remainder = Instance.CurrentLevelData.ElapsedStep - Instance.BestStep;
            // For example, 10 steps at level 3, where BestStep is 7, adds 3, while a step count
            // below 7 adds 0 instead of a negative number.
            if (remainder < 0)
            {
                remainder = 0;
            }
            Instance.WasteStep += remainder;
        }

        // Each += reads the stored total, adds the unsaved count and writes the sum back to
        // PlayerPrefs.
        Instance.MoveTimes += Instance.CurrentLevelData.UnSavedElapsedStep;
        Instance.UnlockTimes += Instance.CurrentLevelData.UnSavedUnlockTimes;
        // Adds the unsaved time to the saved WasteTime and stores the sum.
        Instance.WasteTime = Instance.WasteTime.SumTime(Instance.WasteTime, Instance.CurrentLevelData.UnSavedElapsedTime);

        // The reset must come after the additions above; without it, the next call would add the
        // same unsaved counts again.
        Instance.CurrentLevelData.UnSavedReset();
    }
}

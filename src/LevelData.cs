/*
 * Per-level progress record whose counters are backed by PlayerPrefs. Each getter reloads its
 * value under a key from PlayerData.GetDataKey, and each setter writes it straight back, so the
 * private fields only mirror the last read or write. Saved and unsaved pairs keep steps, unlock
 * counts and time apart, and UnSavedReset zeroes the unsaved ones. Elapsed time is read once in
 * the constructor; the stacks and lock references live only in memory.
 */
using UnityEngine;
using SuperLibrary;
using SuperLibrary.ToolKit.Unity;

public class LevelData
{
	#region Fields
	private int completedDisk;
	private float currentEnergy;
	private int unlockTimes;
	private int unSavedUnlockTimes;
	private int elapsedStep;
	private int unSavedElapsedStep;
	private bool diskLocked;
	#endregion Fields

	#region Properties
	public LevelData()
	{
		ElapsedTime = new HanoiTime();
		// When no time has been saved, "0,0,0" is read, which is zero time; the constructor itself
		// reads PlayerData.Instance.
		ElapsedTime.StringToTime(PlayerPrefs.GetString(PlayerData.Instance.GetDataKey(PlayerData.InfoBarKey.ElapsedTime), "0,0,0"));
		UnSavedElapsedTime = new HanoiTime();
	}
	
	public HanoiTime ElapsedTime { get; set; }

	public HanoiTime UnSavedElapsedTime { get; set; }
	
	public int CompletedDisk
	{
		get
		{
			// Every read costs a PlayerPrefs lookup, and an increment such as CompletedDisk++
			// reads the stored value and then writes it back.
			completedDisk = PlayerPrefs.GetInt(PlayerData.Instance.GetDataKey(PlayerData.InfoBarKey.CompletedDisk), 0);
			return completedDisk;
		}
		set
		{
			completedDisk = value;
			PlayerPrefs.SetInt(PlayerData.Instance.GetDataKey(PlayerData.InfoBarKey.CompletedDisk), completedDisk);
		}
	}
	
	public float CurrentEnergy
	{
		get
		{
			// Energy defaults to FullEnergy when no value has been saved.
			currentEnergy = PlayerPrefs.GetFloat(PlayerData.Instance.GetDataKey(PlayerData.InfoBarKey.CurrentEnergy), PlayerData.FullEnergy);
			return currentEnergy;
		}
		set
		{
			currentEnergy = value;
			PlayerPrefs.SetFloat(PlayerData.Instance.GetDataKey(PlayerData.InfoBarKey.CurrentEnergy), currentEnergy);
		}
	}

	public int UnlockTimes
	{
		get
		{
			unlockTimes = PlayerPrefs.GetInt(PlayerData.Instance.GetDataKey(PlayerData.InfoBarKey.UnlockTimes), 0);
			return unlockTimes;
		}
		set
		{
			unlockTimes = value;
			PlayerPrefs.SetInt(PlayerData.Instance.GetDataKey(PlayerData.InfoBarKey.UnlockTimes), unlockTimes);
		}
	}
	
	public int UnSavedUnlockTimes
	{
		get
		{
			unSavedUnlockTimes = PlayerPrefs.GetInt(PlayerData.Instance.GetDataKey(PlayerData.InfoBarKey.UnSavedUnlockTimes), 0);
			return unSavedUnlockTimes;
		}
		set
		{
			unSavedUnlockTimes = value;
			PlayerPrefs.SetInt(PlayerData.Instance.GetDataKey(PlayerData.InfoBarKey.UnSavedUnlockTimes), unSavedUnlockTimes);
		}
	}	

	public int ElapsedStep
	{
		get
		{
			elapsedStep = PlayerPrefs.GetInt(PlayerData.Instance.GetDataKey(PlayerData.InfoBarKey.ElapsedStep), 0);
			return elapsedStep;
		}
		set
		{
			elapsedStep = value;
			PlayerPrefs.SetInt(PlayerData.Instance.GetDataKey(PlayerData.InfoBarKey.ElapsedStep), elapsedStep);
		}
	}
	
	public int UnSavedElapsedStep
	{
		get
		{
			unSavedElapsedStep = PlayerPrefs.GetInt(PlayerData.Instance.GetDataKey(PlayerData.InfoBarKey.UnSavedElapsedStep), 0);
			return unSavedElapsedStep;
		}
		set
		{
			unSavedElapsedStep = value;
			PlayerPrefs.SetInt(PlayerData.Instance.GetDataKey(PlayerData.InfoBarKey.UnSavedElapsedStep), unSavedElapsedStep);
		}
	}
	
	public bool DiskLocked
	{
		get
		{
			// Stored as an int: any nonzero value reads as true, and true is written as 1.
			diskLocked = PlayerPrefs.GetInt(PlayerData.Instance.GetDataKey(PlayerData.MiscKey.DiskLocked), 0) != 0;
			return diskLocked;
		}
		set
		{
			diskLocked = value;
			PlayerPrefs.SetInt(PlayerData.Instance.GetDataKey(PlayerData.MiscKey.DiskLocked), diskLocked ? 1 : 0);
		}
	}
	
	/// <summary>
	/// These references are not saved by this class; SaveLockStackData saves only the names of the
	/// lock and unlock stacks.
	/// </summary>
	public HanoiStack LockedStack { get; set; }

	public HanoiStack UnlockStack { get; set; }

	public GameObject LockedDisk { get; set; }

	public HanoiStack StackA { get; set; }

	public HanoiStack StackB { get; set; }
	
	public HanoiStack StackC { get; set; }
	
	#endregion Properties
	
	#region Custom function
	public void SaveLockStackData()
	{
		// Unlike the counters, these keys are the enum names themselves, not passed through
		// GetDataKey; a missing stack is saved as the text "null".
		PlayerPrefs.SetString(PlayerData.MiscKey.LockedStack.ToString(), LockedStack == null ? "null" : LockedStack.name);
		PlayerPrefs.SetString(PlayerData.MiscKey.UnlockStack.ToString(), UnlockStack == null ? "null" : UnlockStack.name);
	}
	
	public void UnSavedReset()
	{
		UnSavedElapsedStep = 0;
		// The counters zeroed here are written to PlayerPrefs, but UnSavedElapsedTime exists only
		// in memory, so its reset is not persisted.
		UnSavedElapsedTime.Reset();
		UnSavedUnlockTimes = 0;
	}
	#endregion Custom function
}

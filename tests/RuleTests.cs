/*
 * xUnit tests for the disk stack's push and pop rules, the clamping and thresholds in PlayerData,
 * its per-level PlayerPrefs keys, and HanoiTime arithmetic. Most tests call NewStack first so that
 * Engine and PlayerPrefs start empty, even when they ignore the stack it returns.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on: the stack, the player's data and the time.
/// </summary>
public class RuleTests
{
	/// <summary>
	/// Builds a collector object under a zone parent and sets its ZoneCollider to type C before
	/// wrapping it in the stack.
	/// </summary>
	static HanoiStack NewStack()
	{
		Engine.Reset();
		PlayerPrefs.path = null;
		PlayerPrefs.DeleteAll();
		var collect = new GameObject("DiskCollect", typeof(ZoneCollider));
		collect.transform.parent = new GameObject("CZone").transform;
		collect.GetComponent<ZoneCollider>().type = HanoiType.C;
		return new HanoiStack(collect, HanoiType.C, "StackC");
	}

	static GameObject NewDisk(int index)
	{
		var disk = new GameObject("Hanoi_" + index, typeof(MeshFilter), typeof(MeshRenderer), typeof(Disk), typeof(ZoneCollider));
		disk.GetComponent<Disk>().Index = index;
		return disk;
	}

	[Fact]
	public void OnlyASmallerDiskGoesOnTopAndATestMoveChangesNothing()
	{
		var stack = NewStack();
		var material = new Material("Disk");
		Assert.True(stack.HanoiPush(NewDisk(3), material));
		// With false as the third argument the push still returns true, but the count stays at
		// one.
		Assert.True(stack.HanoiPush(NewDisk(2), material, false));
		Assert.Single(stack);
		// A larger disk (4) and an equal disk (3) are both refused on top of 3.
		Assert.False(stack.HanoiPush(NewDisk(4), material));
		Assert.False(stack.HanoiPush(NewDisk(3), material));
		var top = NewDisk(1);
		Assert.True(stack.HanoiPush(top, material));
		Assert.Equal(HanoiType.C, top.GetComponent<ZoneCollider>().type);
		Assert.Equal(stack, top.GetComponent<Disk>().CurrentStack);
		Assert.Equal("Disk (Instance)", top.GetComponent<MeshRenderer>().material.name);
		// The string lists disks from the top down and separates them with commas.
		Assert.Equal("1,3", stack.GetStackString());
		Assert.Equal(top, stack.HanoiPop());
		Assert.Equal("3", stack.GetStackString());
	}

	[Fact]
	public void UnlockedLevelIsHeldWithinTheLevelBounds()
	{
		NewStack();
		var data = new PlayerData();
		data.UnlockedLevel = 2;
		// Setting 2 reads back as MinLevel and setting 70 reads back as MaxLevel.
		Assert.Equal(PlayerData.MinLevel, data.UnlockedLevel);
		data.UnlockedLevel = 70;
		Assert.Equal(PlayerData.MaxLevel, data.UnlockedLevel);
	}

	[Fact]
	public void AchievementTargetIsTheNextThresholdAndTheLastOnePastTheEnd()
	{
		NewStack();
		var data = new PlayerData();
		// With no combo the target is 5. A combo of 10 moves it to 20, and 5000 stays at the last
		// threshold of 1000.
		Assert.Equal(5, data.MaxComboTarget);
		data.MaxCombo = 10;
		Assert.Equal(20, data.MaxComboTarget);
		data.MaxCombo = 5000;
		Assert.Equal(1000, data.MaxComboTarget);
	}

	[Fact]
	public void DataKeysArePerLevel()
	{
		NewStack();
		PlayerData.Instance.CurrentLevel = 5;
		Assert.Equal("5_ElapsedTime", PlayerData.Instance.GetDataKey(PlayerData.InfoBarKey.ElapsedTime));
		PlayerPrefs.SetString("5_A", "1,2");
		PlayerPrefs.SetString("4_A", "1,2");
		// Only the keys for the current level 5 are cleared, so "4_A" keeps its value.
		PlayerData.Instance.ClearStackData();
		Assert.Equal("", PlayerPrefs.GetString("5_A"));
		Assert.Equal("1,2", PlayerPrefs.GetString("4_A"));
	}

	[Fact]
	public void TimeKeepsItsDaysAndCarriesSecondsPastADay()
	{
		var time = new HanoiTime();
		time.StringToTime("0,2,100");
		Assert.Equal(2, time.Days);
		// The 100 seconds plus 86300 make 86400 seconds, which carry into one day: 2 + 1 + 1 gives
		// 4 days and 0 seconds.
		time.AddTime(new HanoiTime { Days = 1, Seconds = 86300 });
		Assert.Equal("0,4,0", time.TimeToString());
	}

	[Fact]
	public void TimeFoldedInByTheMiscDataIsStillThereOnTheNextRead()
	{
		NewStack();
		PlayerData.Instance.WasteTime = new HanoiTime { Days = 2 };
		PlayerData.Instance.CurrentLevelData.UnSavedElapsedTime.Seconds = 30;
		// The 30 unsaved seconds are added into WasteTime, and the unsaved counter is reset to
		// zero.
		PlayerData.Instance.ProcessMiscData(false);
		Assert.Equal("0,2,30", PlayerData.Instance.WasteTime.TimeToString());
		Assert.Equal(0, PlayerData.Instance.CurrentLevelData.UnSavedElapsedTime.Seconds);
	}
}

/*
 * Mutable span of puzzle time in years, days and seconds, with a comma-separated "Y,D,S" text form
 * for saving. Any assignment to Seconds moves whole days into Days and recomputes Years from Days,
 * overwriting whatever Years held.
 */
using UnityEngine;
using System;
using SuperLibrary;
using SuperLibrary.ToolKit.Unity;

public class HanoiTime
{
	private int years;
	private int days;
	private int seconds;

	public HanoiTime()
	{
		
	}

	public int Years
	{
		get => years;
		set => years = value;
	}

	public int Days
	{
		get => days;
		set => days = value;
	}

	public int Seconds
	{
		get => seconds;
		set
		{
			// Setting Seconds carries its whole days into Days and recomputes Years; for example
			// 90000 gives seconds 3600 and one more day.
			seconds = value % 86400;
			days += Mathf.FloorToInt(value / 86400);
			years = Mathf.FloorToInt(days / 365);
		}
	}
	
	
	#region Custom function
	public void Reset()
	{
		Years = 0;
		Days = 0;
		Seconds = 0;
	}
	
	public HanoiTime SumTime(HanoiTime A, HanoiTime B)
	{
		return new HanoiTime{
			Years = A.Years + B.Years,
			Days = A.Days + B.Days,
			Seconds = A.Seconds + B.Seconds
		};
	}

	public void AddTime(HanoiTime addTime)
	{
		// The years added here are overwritten when Seconds is set below, leaving Years equal to
		// Days / 365; for example, 400 days gives 1 year.
		Years += addTime.Years;
		Days += addTime.Days;
		Seconds += addTime.Seconds;
	}
	
	public void StringToTime(string strTime)
	{
		// Needs at least three comma-separated integers; fewer parts or non-numeric text throws.
		var strList = strTime.Split(',');
		
		Years = Convert.ToInt32(strList[0]);
		Days = Convert.ToInt32(strList[1]);
		Seconds = Convert.ToInt32(strList[2]);
	}
	
	public string TimeToString()
	{
		return Years.ToString() + "," + Days.ToString() + "," + Seconds.ToString();
	}
	#endregion Custom function
}

/*
 * Wraps a non-generic Stack of disk GameObjects for one peg, bound to the object that holds its
 * disks, whose parent is the peg's zone. HanoiPush accepts a disk only onto an empty stack or
 * above a disk with a larger Index. It then reparents the disk, raises it into its slot, sets its
 * collider type and material, and records itself as its CurrentStack. HanoiPop lifts the removed
 * disk by 0.2. SaveStackData stores the Index order in PlayerPrefs under a key for the stack's
 * type.
 */
using UnityEngine;
using System.Collections;
using System;
using SuperLibrary;

/// <summary>
/// Hanoi stack.
/// </summary>
public class HanoiStack : Stack
{
	private GameObject diskCollect;
	private HanoiType stackType;

	private string stackName;
	/// <summary>
	/// -1 marks the thickness as unmeasured; the first pushed disk's renderer height is then used
	/// for all later disks.
	/// </summary>
	private float diskThickness = -1.0f;
	
	public HanoiType StackType
	{
		get => stackType;
	}
	
	public string name
	{
		get => stackName;
	}
	
	public Transform stackZone
	{
		get => diskCollect.transform.parent;
	}
	
	public Transform pillarTop
	{
		get => diskCollect.transform.parent.Find("Pillar/Head");
	}
	
	public HanoiStack(GameObject collect, HanoiType type, string name)
	{
		diskCollect = collect;
		stackName = name;
		stackType = type;
	}
	
	public GameObject HanoiPop()
	{
		GameObject poper = null;
		// Returns null on an empty stack instead of throwing.
		if(Count > 0)
		{
			poper = Pop() as GameObject;
			poper.transform.localPosition = poper.transform.localPosition + (Vector3.up * 0.2f);
		}

		return poper;
	}

	public GameObject HanoiPeek()
	{
		// Unlike HanoiPop, this throws on an empty stack, as Stack.Peek does.
		return Peek() as GameObject;
	}
	
	/// <summary>
	/// With processDisk false it only tests whether the move is legal and changes nothing.
	/// </summary>
	public bool HanoiPush(GameObject disk, Material material, bool processDisk = true)
	{
		GameObject diskPushed = null;

		if(Count > 0)	
			diskPushed = Peek() as GameObject;

		if(Count <= 0 || diskPushed.GetComponent<Disk>().Index > disk.GetComponent<Disk>().Index)
		{
			if(processDisk)
			{
				Push(disk);
	
				disk.transform.parent = diskCollect.transform;
				disk.transform.localPosition = disk.transform.localPosition - (Vector3.up * 0.2f);
				// Puts the disk at the collector's local origin before it is raised into its slot.
				disk.transform.localPosition = default(Vector3);
				
				if(diskThickness < 0)
					diskThickness = disk.GetComponent<MeshRenderer>().bounds.size.y;
					
				// Count already includes this disk, so with thickness 0.1 the third disk rises 0.2
				// above the bottom one.
				disk.transform.position += (Vector3.up * diskThickness * (Count - 1));
				
				disk.GetComponent<ZoneCollider>().type = diskCollect.GetComponent<ZoneCollider>().type;
				
				disk.GetComponent<MeshRenderer>().material = material;
				disk.GetComponent<Renderer>().material.SetColor("_EmissionColor", PlayerData.Instance.ColorC);
				
				disk.GetComponent<Disk>().CurrentStack = this;
			}
			
			return true;
		}
		else
			return false;
	}
	
	public bool SameColliderHanoiType(GameObject disk)
	{
		if(disk == null)
			return false;
		else	
			return disk.GetComponent<ZoneCollider>().type == diskCollect.GetComponent<ZoneCollider>().type;
	}
	
	public bool SameDiskHanoiType(GameObject disk)
	{
		if(disk == null)
			return false;
		else	
			return disk.GetComponent<Disk>().Type == diskCollect.GetComponent<ZoneCollider>().type;
	}
	
	public void HanoiClear()
	{
		// Destroys every child of the collector; Unity defers Destroy to the end of the frame, so
		// childCount does not shrink during this loop and no child is skipped.
		for(int i = 0; i < diskCollect.transform.childCount; i++)
		{
			UnityEngine.Object.Destroy(diskCollect.transform.GetChild(i).gameObject);
		}
			
		Clear();
	}
	
	public string GetStackString()
	{
		// Stack.ToArray lists the top first, so 1 on top of 2 on top of 3 gives "1,2,3".
		var stackArray = ToArray();
		string strStack = string.Empty;

		for(int i = 0; i < stackArray.Length; i++)
		{	
			var toStrDisk = stackArray[i] as GameObject;		
			var toStrDiskIndex = toStrDisk.GetComponent<Disk>().Index;
			
			if(i < stackArray.Length - 1)
				strStack += toStrDiskIndex + ",";
			else
				strStack += toStrDiskIndex;
		}
		
		return strStack;
	}
	
	public void SaveStackData(string debugStr = "")
	{
		// A non-empty debugStr is saved in place of the real contents.
		PlayerPrefs.SetString(PlayerData.Instance.GetDataKey(stackType), debugStr == string.Empty ? GetStackString() : debugStr);
	}
}

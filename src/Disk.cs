using UnityEngine;
using SuperLibrary.ToolKit;

/// <summary>
/// Index ranks size; a larger Index must lie below a smaller one.
/// </summary>
public class Disk : MonoBehaviour
{
	public HanoiType Type;
	public HanoiStack CurrentStack;
	public HanoiStack PreviousStack;
	public int Index = -1;

	#region Unity event function
	// Use this for initialization
	private void Start ()
	{
	}

	// Update is called once per frame
	private void Update () 
	{
	}
	#endregion Unity event function
}

/*
 * Unity component with two scene object slots, SighLeft and SighRight, and two public
 * parameterless methods named after them; none of its methods change any state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using SuperLibrary;
using SuperLibrary.ToolKit.Unity;
using SuperLibrary.ToolKit.Unity.Tween;

public class AnimationEvent : MonoBehaviour 
{
	public GameObject SighLeft;
	public GameObject SighRight;
	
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
    
    #region Custom function
    /// <summary>
    /// Public and parameterless, so it can be called from an animation event or a UnityEvent;
    /// calling it runs no code.
    /// </summary>
    public void PlaySighLeft()
    {
    }
    
    public void PlaySighRight()
    {
    }
    
    #endregion Custom function
}

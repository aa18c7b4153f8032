/*
 * UI component that turns pointer events into five UnityEvents and repeats OnPress while the
 * pointer is held. Down sets a held flag that Up and Exit clear, and Update fires OnPress whenever
 * the accumulated frame time reaches OnPressInterval.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ButtonExtend : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
{	
	public float OnPressInterval;

	public UnityEvent OnDown = new UnityEvent();
	public UnityEvent OnPress = new UnityEvent();
	public UnityEvent OnUp = new UnityEvent();
	public UnityEvent OnEnter = new UnityEvent();
	public UnityEvent OnExit = new UnityEvent();

	private float elapsedTime;
	private bool isPointerDown;

	#region Unity event function
	// Use this for initialization
	private void Start ()
	{
	}
	
	// Update is called once per frame
	private void Update () 
	{
		if(isPointerDown)
		{
			// With the default interval 0, OnPress fires every frame while held. The timer keeps
			// its leftover time after release, so with interval 0.5 and 0.3 left over, the next
			// hold's first OnPress comes after about 0.2 seconds.
			if(elapsedTime >= OnPressInterval)
			{
				elapsedTime = 0.0f;
				OnPress.Invoke();
			}
				
			// Counts the frame time, so the repeat rate does not depend on frame rate.
			elapsedTime += Time.deltaTime;
		}
	}
	#endregion Unity event function

	#region Custom funciton
	public void OnPointerDown(PointerEventData eventData)
	{			
		isPointerDown = true;
		
		OnDown.Invoke();
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		isPointerDown = false;
		
		OnUp.Invoke();
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		// Leaving the element also ends the hold, so repeats stop even while the button stays
		// down.
		isPointerDown = false;
		
		OnExit.Invoke();
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		OnEnter.Invoke();
	}
	#endregion Custom funciton
}

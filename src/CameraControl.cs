/*
 * Per-frame camera and board control for the puzzle scene. Update does nothing while Main reports
 * a visible panel. Otherwise InputAnalysis reads input, unless a prepare countdown is running or
 * Main.RollLocked is set: two touches or the mouse wheel zoom the camera along world z, and a
 * left-button drag spins Plates about its up axis and moves the camera up or down between
 * TargetPoint.y and MaxY. The camera then looks at TargetPoint, and UIEvent is asked to show its
 * countdown panel. inPress is static and shared by all instances.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using SuperLibrary.ToolKit.Unity;
using SuperLibrary.ToolKit.Unity.Tween;

public class CameraControl : MonoBehaviour
{
	public static bool inPress = false;

	private GameObject Plates;

	public Vector3 TargetPoint;

	public float MaxY;
	
	public float InchingCheck;
	
	private UIEvent UIEventScrpit;
	
	private Vector3 prevMousePos;

	#region Unity event function
	// Use this for initialization
	private void Start ()
	{
		// Expects objects named Canvas and Hanoi/Plates when this starts; Update uses both.
		UIEventScrpit = GameObject.Find("Canvas").GetComponent<UIEvent>();
		Plates = GameObject.Find("Hanoi/Plates").gameObject;
	}

	// Update is called once per frame
	private void Update ()
	{
		if(Main.PanelIsVisible)
			return;

		// While the countdown is above zero no input is read, but the camera still aims and the
		// countdown panel is still updated.
		if(UIEventScrpit.PrepareCountDownNumber > 0)
		{
			
		}
		else if(!Main.RollLocked)
		{
			InputAnalysis();	
		}
		
		Camera.main.transform.LookAt(TargetPoint);
		
		UIEventScrpit.ShowCountDownPanel();
	}
	#endregion Unity event function

	#region Custom funciton
	private void InputAnalysis()
	{	
		// Pinch: zoom follows the change in distance from the previous frame's touch points to the
		// current ones, scaled by 0.001.
		if(Input.touchCount > 1)
		{
			inPress = false;

			SuperDebug.Log4GUI(SuperDebug.Info("Position[0]", Input.touches[0].position), SuperDebug.Info("Position[1]", Input.touches[1].position));
			SuperDebug.Log4GUI(SuperDebug.Info("RawPosition[0]", Input.touches[0].rawPosition), SuperDebug.Info("RawPosition[1]", Input.touches[1].rawPosition));
			SuperDebug.Log4GUI(SuperDebug.Info("deltaPosition[0]", Input.touches[0].deltaPosition), SuperDebug.Info("deltaPosition[1]", Input.touches[1].deltaPosition));

			// Subtracting deltaPosition gives each touch's position on the previous frame;
			// spreading the fingers 200 pixels further apart moves the camera 0.2 units along +z.
			float prevTouchesDistance = Vector2.Distance(Input.touches[0].position - Input.touches[0].deltaPosition, Input.touches[1].position - Input.touches[1].deltaPosition);
			float touchesDistance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);

			Camera.main.transform.position += Vector3.forward * (touchesDistance - prevTouchesDistance) * 0.001f;
		}
		else
		{
			// Mouse input over UI is ignored so UI drags don't orbit the view; a release there still
			// ends the press.
			if(EventSystem.current.IsPointerOverGameObject())
			{
				if(Input.GetMouseButtonUp(0))
					inPress = false;
				return;
			}
		
			if(Input.mouseScrollDelta.y != 0)
				Camera.main.transform.position += Vector3.forward * Input.mouseScrollDelta.y;

			if(Input.GetMouseButtonDown(0))
			{
				inPress = true;
				prevMousePos = Input.mousePosition;
			}
		
			if(inPress)
			{
				// Example: a 10 pixel drag to the right turns Plates by -5 degrees; a 10 pixel
				// drag upward lowers the camera by 0.25 units (10 × 0.05 × 0.5).
				float horInchingDegree = Input.mousePosition.x - prevMousePos.x;
				Plates.transform.localEulerAngles -= Vector3.up * horInchingDegree * 0.5f;
				
				float verInchingDegree = Input.mousePosition.y - prevMousePos.y;
				Vector3 InchingPosition = Vector3.up * verInchingDegree * 0.05f;
				Camera.main.transform.localPosition -= InchingPosition * 0.5f;
				
				// Keeps local height between TargetPoint.y and MaxY; if MaxY were below
				// TargetPoint.y, MaxY would win because it is applied last.
				if(Camera.main.transform.localPosition.y <= TargetPoint.y)
					Camera.main.transform.localPosition = new Vector3(Camera.main.transform.localPosition.x, TargetPoint.y, Camera.main.transform.localPosition.z);
			
				if(Camera.main.transform.localPosition.y >= MaxY)
					Camera.main.transform.localPosition = new Vector3(Camera.main.transform.localPosition.x, MaxY, Camera.main.transform.localPosition.z);

				// Updated on every held frame, so each frame applies only that frame's movement.
				prevMousePos = Input.mousePosition;
			}
			
			if(Input.GetMouseButtonUp(0))
			{
				inPress = false;
			}
		}
		
		// The zoom limits apply after both input paths: z stays at or below -3.
		if(Camera.main.transform.position.z > -3)
		{
			Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -3);
		}

		// The far limit grows with the level but is never nearer than -15: level 16 gives -12.5,
		// raised to -15; level 32 gives -25; level 64 gives -50.
		float minZ = -25.0f * (PlayerData.Instance.CurrentLevel / 32.0f);
		if(minZ > -15.0f)
			minZ = -15.0f;
		
		if(Camera.main.transform.position.z < minZ)
		{
			Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, minZ);
		}
	}
	#endregion Custom funciton
}

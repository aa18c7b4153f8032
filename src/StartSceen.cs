/*
 * Sets up the start screen from the saved continue flag and turns the mountain slowly around its Y
 * axis each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartSceen : MonoBehaviour {

    public GameObject Mountain;
    public Button ContinueBtn;
    public Button RankingBtn;
    public UIEvent UIEventScript;
	// Use this for initialization
	void Start () {
        if (!PlayerData.Instance.ContinueGame)
        {
            UIEventScript.Event_OnClick_ShowCnmb();
        }

        ContinueBtn.interactable = PlayerData.Instance.ContinueGame;
	}
	
	// Update is called once per frame
	void Update () {
        // Adds deltaTime degrees each frame, which is one degree per second.
        Mountain.transform.localEulerAngles = new Vector3(Mountain.transform.localEulerAngles.x, Mountain.transform.localEulerAngles.y + Time.deltaTime, Mountain.transform.localEulerAngles.z);
	}
}

using UnityEngine;
using UnityEngine.SceneManagement;

public class Preload : MonoBehaviour {
    // Use this for initialization
    void Start () {
        // Loading only starts from the scene named "Preload", so this component does nothing if
        // placed in another scene.
        if (SceneManager.GetActiveScene().name == "Preload")
        {
            StartCoroutine(new Loader().LoadScene("Start",transform));
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

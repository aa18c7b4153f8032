/*
 * Coroutine helpers for asynchronous loading. LoadScene starts a scene load held back from
 * activation, shows its progress on a loading bar and percent text under the given transform, and
 * lets the scene activate once progress reaches 0.9. LoadResources starts a Resources load after
 * the end of the frame and exposes the request in resAsync for callers to poll, as BGMControl
 * does.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Loader.
/// </summary>
public class Loader
{	
	private AsyncOperation sceneAsync;
	
	public ResourceRequest	resAsync;

	#region Fields
	#endregion Fields

	#region Properties
	#endregion Properties
	
	#region Constructor
	#endregion Constructor

	#region Unity event function
	#endregion Unity event function
	
	#region Custom function
	public IEnumerator LoadScene(string sceneName, Transform loaderContent)
	{	
		sceneAsync = SceneManager.LoadSceneAsync(sceneName);
	
		sceneAsync.allowSceneActivation = false;
		
		while(!sceneAsync.isDone)
		{
			SyncSceneLoaderInfo(loaderContent, sceneAsync.progress);
				
			// Unity holds scene progress at 0.9 while activation is off, so reaching it means
			// loading is done; the bar is then shown full.
			if(sceneAsync.progress >= 0.9f)
			{
				SyncSceneLoaderInfo(loaderContent, 1);
				sceneAsync.allowSceneActivation = true;
			}
						
			yield return null;
		}		
	}
	
	public IEnumerator LoadResources(string resPath, Transform loaderContent)
	{	
		// Until this yield completes, resAsync still holds the previous request, or null.
		yield return new WaitForEndOfFrame();

		resAsync = Resources.LoadAsync(resPath);
	
		resAsync.allowSceneActivation = false;
		
		while(!resAsync.isDone)
		{
			if(resAsync.progress >= 0.9f)
			{
				resAsync.allowSceneActivation = true;
			}
						
			yield return null;
		}		
	}
	
	private void SyncSceneLoaderInfo(Transform loaderContent, float percent)
	{
		(loaderContent.transform.Find("PanelContainer/SceneLoader/LoadingBar")).GetComponent<Image>().fillAmount = percent;
		(loaderContent.transform.Find("PanelContainer/SceneLoader/Text")).GetComponent<Text>().text = Mathf.CeilToInt(percent * 100.0f) + "%";
	}
	
	private void SyncResourcesLoaderInfo(Transform loaderContent, float percent)
	{
	}
	#endregion Custom function
}

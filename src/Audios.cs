/*
 * Lazily created singleton that turns clip names in the Resources "Audios" folder into AudioSource
 * objects. Instance creates a shared container GameObject when none exists, and GetAudio reads
 * that container, so Instance must be read before GetAudio is called.
 */
using UnityEngine;
using SuperLibrary;
using SuperLibrary.ToolKit.Unity;

public class Audios
{	
	private static Audios instance = null;
	
	public const string AudioPath = "Audios";
	
	private static GameObject audiosContainer;

	public enum Name
    {
        ButtonOver,
        ButtonClick,
        Counter,
        CounterDown,
        CounterDownOver,
        DiskDropdown,
        DiskPopup,
        ShowPanel,
        StackPushError,
        Recover,
        Forzen,
        Warning,
        BGM_,
    }

    public static Audios Instance
    {
		get
		{
			if(audiosContainer == null)
				audiosContainer = new GameObject("AudiosContainer");

			if(instance == null)
				instance = new Audios();

			return instance;
		}
	}
	
	/// <summary>
	/// The lookup searches the container by resourceName, while a new object is named loadedName
	/// and may sit outside the container. Such a source is not found again, and a new one is built
	/// on each call. When async is true no clip is loaded, and the returned source's clip stays
	/// null for the caller to fill.
	/// </summary>
	public AudioSource GetAudio(string resourceName, bool inContainer = true, bool loop = false, string loadedName = "", bool async = false)
	{
		var audio = audiosContainer.transform.Find(resourceName);

		if(audio != null)
			return audio.GetComponent<AudioSource>();

		AudioClip audioClip = null;

		if(!async) 
			audioClip =	Resources.Load(string.Format("{0}/{1}", AudioPath, resourceName), typeof(AudioClip)) as AudioClip;

		// An empty loadedName means the new object takes the resource name.
		if(loadedName == string.Empty)
			loadedName = resourceName;

		var audioOb = new GameObject(loadedName);

		if(inContainer)
			audioOb.transform.parent = audiosContainer.transform;

		var audioSource = audioOb.AddComponent<AudioSource>();

		audioSource.clip = audioClip;
		audioSource.playOnAwake = false;
		audioSource.loop = loop;

		return	audioSource;
	}
	
	public AudioClip GetClip(string resourceName)
	{
		var audioClip = Resources.Load(string.Format("{0}/{1}", AudioPath, resourceName), typeof(AudioClip)) as AudioClip;
		return	audioClip;
	}
}

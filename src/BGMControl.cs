/*
 * Keeps one looping background AudioSource alive across scene loads and switches between clips
 * BGM_0 to BGM_2. The first read of Instance picks random current and next indices, creates the
 * source through Audios without a clip and attaches this component. Start then loads the current
 * clip asynchronously, and every Update runs ContinuePlay, which assigns the loaded clip, counts
 * played time and loads another track when a clip's length has passed.
 */
using UnityEngine;
using System;
using SuperLibrary;
using SuperLibrary.ToolKit.Unity;

public class BGMControl : MonoBehaviour
{	
	private static BGMControl instance;
	
	private static int currentBgm = -1;
	
	private static int nextBgm = -1;
	
	private static AudioSource		bgm;

	private Loader					bgmLoder = new Loader();
	
	private float					playedLength;

	
	public static BGMControl Instance
	{
		get
		{
			if(bgm == null)
			{
				if(currentBgm < 0)
					currentBgm = UnityEngine.Random.Range(0, 3);
					
				if(nextBgm < 0)
					nextBgm = UnityEngine.Random.Range(0, 3);
				
				bgm = Audios.Instance.GetAudio(Audios.Name.BGM_.ToString() + currentBgm, false, true, "BGMPlaying", true);
				instance = bgm.gameObject.AddComponent<BGMControl>();
				
				DontDestroyOnLoad(bgm);
			}
			
			return instance;
		}
	}
	
	public static AudioSource BGM
	{
		get
		{	
			return bgm;
		}
	}
	
	public void ContinuePlay()
	{
		// Once volume is zero nothing below runs: no clip is assigned, no time is counted and no
		// track changes.
		if(bgm.volume <= 0)
			return;
		
		if(bgmLoder.resAsync != null && bgmLoder.resAsync.isDone)
		{	
			bgm.clip = bgmLoder.resAsync.asset as AudioClip;
			bgm.volume = PlayerData.Instance.MusicVolume;
			
			if(!bgm.isPlaying)
				bgm.Play();
		}
			
		if(bgm.clip == null)
			return;
		
		// Counts the frame time, so the counted time follows real playback.
		playedLength += Time.deltaTime;
		
		// Example: current 1 and next 1 leave the count unreset, so this passes again on every
		// frame and draws a new next index until it differs.
		if(playedLength >= bgm.clip.length)
		{
			if(currentBgm != nextBgm)
			{		
				currentBgm = nextBgm;
				
				StartCoroutine(bgmLoder.LoadResources(string.Concat(Audios.AudioPath, "/", Audios.Name.BGM_.ToString(), currentBgm), transform));
				bgm.Stop();
				
				playedLength = 0.0f;
			}

			nextBgm = UnityEngine.Random.Range(0, 3);
		}
	}
	
	#region Unity event function
	// Use this for initialization
	private void Start () 
	{
		StartCoroutine(bgmLoder.LoadResources(string.Concat(Audios.AudioPath, "/", Audios.Name.BGM_.ToString(), currentBgm), transform));
	}
	
	// Update is called once per frame
	private void Update () 
	{
		ContinuePlay();
	}
	#endregion Unity event function
}

/*
 * Keeps one music player alive across scene loads. It is a singleton that is found or created on
 * first use, and after it starts and after each level load it picks a looping clip for the current
 * menu scene. Init runs before the clip is chosen and creates the UI and SFX child sources if they
 * were not assigned. UpdateMuting goes over every AudioSource in the scene and applies the SFX
 * setting to most of them, with separate settings for the music and SFX sources.
 */
using UnityEngine;

/// <summary>
/// audio is the music source. The UI and SFX sources are separate child objects.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class BGMPlayer : MonoBehaviour
{
	[SerializeField]
	private AudioClip title;

	[SerializeField]
	private AudioClip mainMenu;

	[SerializeField]
	private AudioClip garage;

	[SerializeField]
	private AudioSource uiAudio;

	[SerializeField]
	private AudioSource sfxAudio;

	private static BGMPlayer _instance;

	/// <summary>
	/// The getter tries three sources in order: the cached field, any BGMPlayer already in the
	/// scene, then a new "BGM" GameObject. Whichever path supplies it is marked persistent.
	/// </summary>
	public static BGMPlayer instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<BGMPlayer>();
				if (_instance == null)
				{
					_instance = new GameObject("BGM").AddComponent<BGMPlayer>();
				}
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	private void Awake()
	{
		// The first instance to wake claims the singleton. A later copy, such as one placed in a
		// scene that is loaded again, destroys its whole GameObject instead of adding a second
		// player.
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
		else if (this != _instance)
		{
			Destroy(gameObject);
		}
	}

	private void Start()
	{
		UpdateSong();
		instance.UpdateMuting();
	}

	private void OnLevelWasLoaded()
	{
		UpdateSong();
		instance.UpdateMuting();
	}

	private void Init()
	{
		if (!uiAudio)
		{
			GameObject uiAudioObject = new GameObject("uiAudio");
			uiAudioObject.transform.parent = transform;
			uiAudio = uiAudioObject.AddComponent<AudioSource>();
			DontDestroyOnLoad(uiAudio.gameObject);
		}
		if (!sfxAudio)
		{
			GameObject sfxAudioObject = new GameObject("sfxAudio");
			sfxAudioObject.transform.parent = transform;
			sfxAudio = sfxAudioObject.AddComponent<AudioSource>();
			DontDestroyOnLoad(sfxAudio.gameObject);
		}
		instance.UpdateMuting();
	}

	private void UpdateSong()
	{
		Init();
		audio.loop = true;
		audio.playOnAwake = true;
		audio.volume = 0.5f;
		// Scenes other than these three leave the current clip and playback unchanged.
		switch (Mirage.MenuManager.instance.GetScene())
		{
		case Mirage.EnumCurrentScene.MAINMENU:
			ChangeClip(mainMenu);
			break;
		case Mirage.EnumCurrentScene.GARAGE:
			ChangeClip(garage);
			break;
		case Mirage.EnumCurrentScene.START:
			ChangeClip(title);
			break;
		}
	}

	public void ChangeClip(AudioClip clip)
	{
		// Playback restarts only when the clip changes, so moving between scenes that share a clip
		// keeps the music going. clip must not be null, because Equals is called on it once the
		// source has a clip.
		if (audio.clip == null || !clip.Equals(audio.clip))
		{
			audio.clip = clip;
			audio.Play();
		}
	}

	public void PlayOneShot(AudioClip sfx)
	{
		if (!uiAudio)
		{
			GameObject uiAudioObject = (GameObject)Instantiate(new GameObject());
			uiAudioObject.transform.parent = transform;
			uiAudio = uiAudioObject.AddComponent<AudioSource>();
			DontDestroyOnLoad(uiAudio.gameObject);
		}
		uiAudio.PlayOneShot(sfx);
	}

	public void PlayOneShotSFX(AudioClip sfx)
	{
		if (!sfxAudio)
		{
			GameObject sfxAudioObject = (GameObject)Instantiate(new GameObject());
			sfxAudioObject.transform.parent = transform;
			sfxAudio = sfxAudioObject.AddComponent<AudioSource>();
			DontDestroyOnLoad(sfxAudio.gameObject);
		}
		sfxAudio.PlayOneShot(sfx);
	}

	public void UpdateMuting()
	{
		AudioSource[] sources = FindObjectsOfType<AudioSource>();
		for (int i = 0; i < sources.Length; i++)
		{
			// Sources on MoveCar objects, the music source and sfxAudio are skipped here. uiAudio
			// is not excluded, so it follows the SFX mute setting through this loop.
			if (!sources[i].GetComponent<MoveCar>() && !sources[i].Equals(audio) && !sources[i].Equals(sfxAudio))
			{
				sources[i].mute = Mirage.GameSettingsManager.instance.GetSFXMuted();
			}
		}
		if (sfxAudio)
		{
			// SFX also stays muted whenever Time.timeScale is 0, whatever the setting says.
			sfxAudio.mute = (Mirage.GameSettingsManager.instance.GetSFXMuted() || Time.timeScale == 0f);
		}
		if (audio)
		{
			audio.mute = Mirage.GameSettingsManager.instance.GetBGMMuted();
		}
	}
}

using UnityEngine;

/// <summary>
/// base.audio is the music source. The UI and SFX sources are separate child objects.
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
	/// DontDestroyOnLoad is applied only when the instance is first resolved here.
	/// </summary>
	public static BGMPlayer instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = UnityEngine.Object.FindObjectOfType<BGMPlayer>();
				if (_instance == null)
				{
					_instance = new GameObject("BGM").AddComponent<BGMPlayer>();
				}
				UnityEngine.Object.DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			UnityEngine.Object.DontDestroyOnLoad(this);
		}
		else if (this != _instance)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void Start()
	{
		UpdateSong();
		instance.UpdateMuting();
	}

	/// <summary>
	/// Scenes not listed in UpdateSong keep the current clip, and muting is reapplied for the new
	/// scene's sources.
	/// </summary>
	private void OnLevelWasLoaded()
	{
		UpdateSong();
		instance.UpdateMuting();
	}

	/// <summary>
	/// Runs on every song update but creates each child source only once.
	/// </summary>
	private void Init()
	{
		if (!uiAudio)
		{
			GameObject gameObject = new GameObject("uiAudio");
			gameObject.transform.parent = base.transform;
			uiAudio = gameObject.AddComponent<AudioSource>();
			UnityEngine.Object.DontDestroyOnLoad(uiAudio.gameObject);
		}
		if (!sfxAudio)
		{
			GameObject gameObject2 = new GameObject("sfxAudio");
			gameObject2.transform.parent = base.transform;
			sfxAudio = gameObject2.AddComponent<AudioSource>();
			UnityEngine.Object.DontDestroyOnLoad(sfxAudio.gameObject);
		}
		instance.UpdateMuting();
	}

	private void UpdateSong()
	{
		Init();
		base.audio.loop = true;
		base.audio.playOnAwake = true;
		base.audio.volume = 0.5f;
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

	/// <summary>
	/// The same clip is not restarted, so music continues across scenes that share a track.
	/// </summary>
	public void ChangeClip(AudioClip clip)
	{
		if (base.audio.clip == null || !clip.Equals(base.audio.clip))
		{
			base.audio.clip = clip;
			base.audio.Play();
		}
	}

	public void PlayOneShot(AudioClip sfx)
	{
		if (!uiAudio)
		{
			GameObject gameObject = (GameObject)Object.Instantiate(new GameObject());
			gameObject.transform.parent = base.transform;
			uiAudio = gameObject.AddComponent<AudioSource>();
			UnityEngine.Object.DontDestroyOnLoad(uiAudio.gameObject);
		}
		uiAudio.PlayOneShot(sfx);
	}

	public void PlayOneShotSFX(AudioClip sfx)
	{
		if (!sfxAudio)
		{
			GameObject gameObject = (GameObject)Object.Instantiate(new GameObject());
			gameObject.transform.parent = base.transform;
			sfxAudio = gameObject.AddComponent<AudioSource>();
			UnityEngine.Object.DontDestroyOnLoad(sfxAudio.gameObject);
		}
		sfxAudio.PlayOneShot(sfx);
	}

	/// <summary>
	/// This covers only sources present now. Sources created later keep their own mute until the
	/// next call.
	/// </summary>
	public void UpdateMuting()
	{
		AudioSource[] array = UnityEngine.Object.FindObjectsOfType<AudioSource>();
		for (int i = 0; i < array.Length; i++)
		{
			// Car sources, the music and sfxAudio are excluded here. uiAudio and every other
			// source follow the SFX setting.
			if (!array[i].GetComponent<MoveCar>() && !array[i].Equals(base.audio) && !array[i].Equals(sfxAudio))
			{
				array[i].mute = Mirage.GameSettingsManager.instance.GetSFXMuted();
			}
		}
		if ((bool)sfxAudio)
		{
			// sfxAudio is also silenced while time is paused.
			sfxAudio.mute = (Mirage.GameSettingsManager.instance.GetSFXMuted() || Time.timeScale == 0f);
		}
		if ((bool)base.audio)
		{
			base.audio.mute = Mirage.GameSettingsManager.instance.GetBGMMuted();
		}
	}
}

// Stand-in for ClockStone Audio Toolkit's AudioController, AudioCategory, AudioItem and AudioObject. Nothing
// is played: the controller knows the items added to its categories, and Play/PlayMusic hand back an
// AudioObject that counts as playing for its clip's length (music until stopped).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AudioCategory
{
	internal readonly List<AudioItem> Items = new List<AudioItem>();
}

public class AudioItem
{
	public enum LoopMode
	{
		DoNotLoop,
		LoopSubitem
	}

	public string Name { get; private set; }
	public AudioClip Clip { get; private set; }
	public LoopMode Loop = LoopMode.DoNotLoop;
	public bool DestroyOnLoad = true;

	internal AudioItem(string name, AudioClip clip)
	{
		Name = name;
		Clip = clip;
	}
}

public class AudioObject
{
	private readonly float endTime;
	private bool stopped;

	public string audioID { get; private set; }
	public float clipLength { get; private set; }
	internal bool IsMusic { get; private set; }

	internal AudioObject(AudioItem item, bool isMusic)
	{
		audioID = item.Name;
		clipLength = item.Clip != null ? item.Clip.length : 0f;
		IsMusic = isMusic;
		endTime = Time.time + clipLength;
	}

	public bool IsPlaying()
	{
		return !stopped && (IsMusic || Time.time < endTime);
	}

	public void Stop()
	{
		stopped = true;
	}
}

public class AudioController : SingletonMonoBehaviour<AudioController>
{
	private readonly Dictionary<string, AudioCategory> categories = new Dictionary<string, AudioCategory>();
	private readonly List<AudioObject> playing = new List<AudioObject>();
	private AudioObject music;

	private AudioItem FindItem(string audioID)
	{
		return categories.Values.SelectMany(c => c.Items).LastOrDefault(i => i.Name == audioID);
	}

	private AudioObject Begin(string audioID, bool isMusic)
	{
		AudioItem item = FindItem(audioID);
		if (item == null)
		{
			return null;
		}
		AudioObject audioObject = new AudioObject(item, isMusic);
		playing.RemoveAll(o => !o.IsPlaying());
		playing.Add(audioObject);
		return audioObject;
	}

	/// <summary>Gives null when no category holds an item with this ID.</summary>
	public static AudioObject Play(string audioID)
	{
		return DoesInstanceExist() ? Instance.Begin(audioID, false) : null;
	}

	public static AudioObject PlayMusic(string audioID)
	{
		if (!DoesInstanceExist())
		{
			return null;
		}
		AudioObject started = Instance.Begin(audioID, true);
		if (started != null)
		{
			StopMusic();
			Instance.music = started;
		}
		return started;
	}

	public static void StopMusic()
	{
		StopMusic(0f);
	}

	/// <summary>
	/// The fadeOut argument is ignored in this stub, so the music stops at once; Audio Toolkit
	/// fades it out over that many seconds.
	/// </summary>
	public static void StopMusic(float fadeOut)
	{
		if (DoesInstanceExist() && Instance.music != null)
		{
			Instance.music.Stop();
			Instance.music = null;
		}
	}

	public static AudioObject GetCurrentMusic()
	{
		return DoesInstanceExist() && Instance.music != null && Instance.music.IsPlaying() ? Instance.music : null;
	}

	public static bool IsPlaying(string audioID)
	{
		return DoesInstanceExist() && Instance.playing.Any(o => o.audioID == audioID && o.IsPlaying());
	}

	/// <summary>The category with this name; made empty on first use (no categories are set up beforehand).</summary>
	public static AudioCategory GetCategory(string name)
	{
		AudioCategory category;
		if (!Instance.categories.TryGetValue(name, out category))
		{
			category = new AudioCategory();
			Instance.categories[name] = category;
		}
		return category;
	}

	/// <summary>
	/// This stub ignores the volume, unlike Audio Toolkit, which sets the named category's volume.
	/// </summary>
	public static void SetCategoryVolume(string name, float volume)
	{
	}

	public static AudioItem AddToCategory(AudioCategory category, AudioClip audioClip, string audioID)
	{
		AudioItem item = new AudioItem(audioID, audioClip);
		category.Items.Add(item);
		return item;
	}
}

/*
 * Scene-wide sound player. At Start it maps each category to the child AudioSources tagged with
 * it, from single tagged sources first and then from tagged collections. The static PlayGlobal and
 * PlayAtPosition forward to the last started instance and log an error when there is none. Playing
 * draws a random source from the category, preferring idle ones, moves it to the requested
 * position and plays its own clip as a one-shot.
 */
using System.Collections.Generic;
using UnityEngine;

public class SFX : MonoBehaviour
{
	[Header("'Global' SFX are played here:")]
	[Tooltip("uses the AudioListener transform if not set in inspector")]
	[SerializeField] private Transform globalTarget;
	
	/// <summary>
	/// A category can list many sources, and a source can sit under many categories.
	/// </summary>
	private Dictionary<SFXCategory, List<AudioSource>> sfxDict = new Dictionary<SFXCategory, List<AudioSource>>();
	
	
	/// <summary>
	/// Set only in Start, so static calls made before then log an error instead of playing.
	/// </summary>
	private static SFX _instance;
	public static SFX Instance => _instance;

	public static void PlayGlobal(SFXCategory category)
	{
		if (_instance)
		{
			_instance.PlayGlobal_obj(category);
			return;
		}
		Debug.LogError("Missing SFX instance. Is there one in the scene?");
	}

	public static void PlayAtPosition(SFXCategory category, Vector3 worldPosition)
	{
		if (_instance)
		{
			_instance.PlayAtPosition_obj(category, worldPosition);
			return;
		}
		Debug.LogError("Missing SFX instance. Is there one in the scene?");
	}
	
	[Header("Debugstuff: Play SFX with P")]
	public bool enableDebugStuff = false;
	public SFXCategory group;
	[Range(0,10)]
	public int index;
	public bool random = true;
	
	
	private void Start()
	{
		_instance = this;

		//try loading global sfx target, if not set in the inspector
		if (globalTarget == null)
			globalTarget = FindObjectOfType<AudioListener>().transform;
		
		//call sub methods
		//I do it this way so we can later try alternative ways of referencing sfx audiosources etc.
		if (!registerSingleAudioSources() & !registerCollections())
		{
			Debug.LogError("SFX object did not find any attached tagged AudioSources. Use TaggedAudioSource or TaggedSFXCollection.");
		}
	}

	private bool registerSingleAudioSources()
	{
		var singleSources = GetComponentsInChildren<TaggedAudioSource>();
		if (singleSources == null || singleSources.Length == 0)
		{
			return false;
		}

		bool added = false;
		foreach (var taggedSource in singleSources)
		{
			var source = taggedSource.GetComponent<AudioSource>();
			if (source == null)
			{
				Debug.LogError("Could not find AudioSource of TaggedAudioSource '" + taggedSource.name + "'");
				continue;
			}
			if (!source.enabled)
			{
				continue;
			}
			
			//add to dictionary
			foreach (var tag in taggedSource.CategoryTags)
			{
				if (!sfxDict.ContainsKey(tag))
				{
					sfxDict.Add(tag, new List<AudioSource>(1));
				}
				else
				{
					// Only preallocation; a source tagged twice with one category is added twice
					// and is drawn twice as often.
					sfxDict[tag].Capacity += 1;
				}
				sfxDict[tag].Add(source);
				added = true;
			}
		}
		return added;
	}
	
	private bool registerCollections()
	{
		var taggedCollections = GetComponentsInChildren<TaggedSFXCollection>();
		if (taggedCollections == null || taggedCollections.Length == 0)
		{
			return false;
		}

		var added = false;
		foreach (var taggedCollection in taggedCollections)
		{
			var sources = new List<AudioSource>();
			foreach (var source in taggedCollection.GetComponent<AudioSourceCollection>().Sources)
			{
				if (!source.enabled)
				{
					continue;
				}
				sources.Add(source);
			}
			if (sources.Count == 0)
			{
				continue;
			}

			foreach (var tag in taggedCollection.CategoryTags)
			{
				if (!sfxDict.ContainsKey(tag))
				{
					sfxDict.Add(tag, new List<AudioSource>(sources));
				}
				else
				{
					sfxDict[tag].Capacity += sources.Capacity;
					sfxDict[tag].AddRange(sources);
				}
				added = true;
			}
		}
		return added;
	}


	private void Update()
	{
		if (enableDebugStuff)
		{
			if (Input.GetKeyDown(KeyCode.P))
			{
				// Inspector testing: P plays a random source of the chosen group, or the source at
				// index when random is off.
				if (random)
					PlayGlobal_obj(group);
				else
					playByID(group, index);
			}
		}
	}

	protected AudioSource drawRandomFromCategory(SFXCategory category)
	{
		// The Dictionary indexer throws for an unknown category, so callers check isRegistered
		// first.
		var source = sfxDict[category];
		var result = source[Random.Range(0, source.Count)];
		//check occupation
		if (result.isPlaying)
		{
			// The first pick is busy, so choose at random among idle sources; for example, 3
			// sources with one busy leave 2 candidates.
			source = source.FindAll((AudioSource s) => !s.isPlaying);
			//check if no more readily available
			if (source.Count > 0)
			{
				result = source[Random.Range(0, source.Count)];
			}
			else
			{
				// All sources are busy: cut off the first pick and reuse it.
				result.Stop();
			}
		}

		return result;
	}
	
	
	public void PlayGlobal_obj(SFXCategory category) //default: plays 'global' position
	{
		if (!isRegistered(category))
		{
			return;
		}
		var worldPosition = globalTarget.position; 
		PlayAtPosition_obj(category, worldPosition);
	}
	
	/// <summary>
	/// Plays a previously registered One-shot sfx from any of the asosciated sources. It will use a free(if available) AudioSource from the category to play the shot at a position in worldspace.
	/// </summary>
	/// <param name="category"></param>
	/// <param name="worldPosition"></param>
	public void PlayAtPosition_obj(SFXCategory category, Vector3 worldPosition)
	{
		if (!isRegistered(category))
		{
			return;
		}

		var selectedSource = drawRandomFromCategory(category);
		// Moving the source's transform places the sound in the world for 3D spatial blending.
		selectedSource.transform.position = worldPosition;
		selectedSource.PlayOneShot(selectedSource.clip);
	}

	public void PlaySpecificSFX(SFXCategory category, string name, Vector3 worldPosition)
	{
		var sources = sfxDict[category];
		// Matches by clip name first, then by GameObject name; the category must be registered or
		// the indexer throws.
		var source = sources.Find((AudioSource s) => s.clip.name == name);
		if (source == null)
		{
			source = sources.Find((AudioSource s) => s.name == name);        
		}
		if(source == null)
		{
			return;
		}
		//else
        source.transform.position = worldPosition;
		source.PlayOneShot(source.clip);  
	}

	public void StopSFXCategory(SFXCategory category)
	{
		var sources = sfxDict[category];
		foreach (var s in sources)
		{
			if (s.isPlaying)
				s.Stop();
		}
	}
	public void StopSpecificSFX(SFXCategory category, string name)
	{
		var sources = sfxDict[category];
		var source = sources.Find((AudioSource s) => s.clip.name == name);
		if (source == null)
		{
			source = sources.Find((AudioSource s) => s.name == name);        
		}
		if(source == null)
		{
			return;
		}
		//else
		if(source.isPlaying)
		    source.Stop();  
	}
	
	
	
	private bool isRegistered(SFXCategory category)
	{
		if (!sfxDict.ContainsKey(category))
		{
			return false;
		}

		return true;
	}

	private void playByID(SFXCategory category, int index)
	{
		// index must be below the category's source count.
		var selectedSource = sfxDict[category][index];
		selectedSource.PlayOneShot(selectedSource.clip);
	}
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays clips as AudioSource components on one emitter object. Sources are found again only by
/// clip name, so one name maps to the first matching source.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
	  private AudioContainer[] _containers;

	  [SerializeField]
	  private AudioContainer _container;
  	
	  [SerializeField] 
	  private GameObject _emitter;

	  [SerializeField] 
	  private Dictionary<string, List<string> /* Dictionary<string id, List<[Sources names]>*/> _playingList;


	  ///Список на разрешения проигравания звуков
	  [SerializeField]
	  private List<string> _blockedIdList;

	  [SerializeField]
	  private bool _isSound = true;

	  [SerializeField]
	  private bool _isMusic = true;

	  private void SetContainers ()
	  {
	    if (_containers.Length == 0) {
				_containers = gameObject.GetComponentsInChildren<AudioContainer> ();
	    }
	  }

	  private void SetEmitter ()
	  {
	    // Keeps a serialized emitter if one is assigned. Otherwise creates a child in Awake so
	    // later Play calls have somewhere to add sources.
	    if (Emitter == null) {
				Emitter = new GameObject ("SoundEmitter");
				Emitter.transform.parent = gameObject.transform;
	    }
	  }

	  public bool IsMusic {
			get {
		  	return _isMusic;
			}
			set {
		  	_isMusic = value;
			}
	  }

	  public bool IsSound {
			get {
		  	return _isSound;
			}
			set {
		  	_isSound = value;
			}
	  }
  	
	  private Dictionary<string, List<string>> PlayingList {
			get {
		  	// Unity does not serialize Dictionary fields, so this is created on first use.
		  	return _playingList ?? (_playingList = new Dictionary<string, List<string>> ());
			}
			set {
		  	_playingList = value;
			}
	  }
  	
	  public GameObject Emitter {
			get {
		  	return _emitter;
			}
			set {
		  	_emitter = value;
			}
	  }
  	
	  public List<string> BlockedIdList {
			get {
		  	return _blockedIdList ?? (_blockedIdList = new List<string> ());
			}
			set {
		  	_blockedIdList = value;
			}
	  }
  	
	  public AudioContainer Container {
			get{
				return _container;
			}
	  }
  	
	  private void Awake ()
	  {
	    SetEmitter ();
	  }

		/// <summary>
		/// ButtonSound checks IsSound and PlayMusicTrack checks IsMusic. The base Play(name,
		/// volume, loop) checks neither, so each caller decides which flag applies.
		/// </summary>
		public AudioSource ButtonSound () {
			if (!IsSound) return null;
			return Play ("clickTuk", 1f, false);
		}

	  public AudioSource PlayMusicTrack (string clipName, float volume, bool isLoop) {
			if (!IsMusic) return null;
			return Play (clipName, volume, isLoop);
	  }

	  /////////////////////////////////////
	  /// Без id.
	  ///	Можно съиграть одниаковые семплы подряд.
	  /// Можно остановить любой играющий семпл в любой момент.
	  /////////////////////////////////////
	  
	  public AudioSource Pause (string clipName) {
			AudioSource source = GetSourceByName (clipName);
			if (source == null)
		  	return null;
			source.Pause ();
			return source;
	  }

	  public AudioSource Play (string clipName, float volume, bool isLoop)
	  {
			AudioSource source = null;
			/// Если семпл проигрывается прерываем его перед тем как заного заиграть
			source = GetSourceByName (clipName);
			if (source != null) {
		  	source.Stop ();
		  	// Immediate removal means the next lookup for this clip finds the new source, not the
		  	// stopped one.
		  	DestroyImmediate (source);
			}
			///   и создаем новый источник: отложенное удаление прерванного не оборвет новый
			source = Emitter.AddComponent<AudioSource> ();

			source.clip = Container.ClipByName (clipName);
			source.volume = volume;
			source.loop = isLoop;
			source.Play ();
			if (!isLoop) {
		  	// A 2.5 s clip's source removes itself 2.5 s after starting. Looping sources stay
		  	// until Stop.
		  	Destroy (source, source.clip.length);
			}
			return source;
	  }

	  /// <summary>
	  /// Play specified clip for UI purposees. Doen't check allowance
	  /// </summary>
	  /// <returns>The async.</returns>
	  /// <param name="clipName">Clip name.</param>
	  public AudioSource PlayAsync(string clipName){
			if (!IsSound) return null;
			float volume = 1f;
			bool isLoop = false;
			AudioSource source = null;
			source = GetSourceByName (clipName);
			// Unlike Play, an earlier source of this clip is not stopped, so copies can overlap.
			// Each copy removes itself after the clip length.
			source = Emitter.AddComponent<AudioSource> ();
		  	source.clip = Container.ClipByName (clipName);
			source.volume = volume;
			source.loop = isLoop;
			source.Play ();
			if (!isLoop) {
		  	Destroy (source, source.clip.length);
			}
			return source;
	  }


	  public AudioSource Play (string clipName)
	  {
			if (!IsSound) return null;
			return Play (clipName, 1f, false);
	  }
  	
	  public AudioSource Play (string clipName, bool loop)
	  {
			if (!IsSound) return null;
			return Play (clipName, 1f, loop);
	  }

	  /////////////////////////////////////
	  /// С id.
	  ///	Нельзя съиграть одниаковые семплы подряд。(Не в одинаковое время из разных мест)
	  /// Можно  остановить любой играющий семпл в любой момент связанный с ID.	  
	  /// Остльное записано в коментариях к функциям.
	  /////////////////////////////////////

	  public AudioSource Play (string id, string clipName, float volume, bool isLoop)
	  {
			AudioSource source = null;
			// Ids blocked by StopId return null here until AllowId is called.
			if (!IsAllowedId (id))
		  	return source;
					
			/// Если семпл проигрывается прерываем его перед тем как заного заиграть
			source = GetSourceByName (clipName);
			if (source != null) {
		  	source.Stop ();
			} else {
		  ///   иначе, создаем новый источник
		  	source = NewSource ();
		  	source.clip = Container.ClipByName (clipName);
		  ///   если не создали новый семпл, то и не добавлять его
		  	AddToPlayList (id, clipName);
			}
			source.volume = volume;
			source.loop = isLoop;
			source.Play ();
			if (!isLoop) {
		  	// Each non-looping start schedules a removal. The coroutine skips it if the clip is
		  	// playing again by then.
		  	StartCoroutine (DeleteFromPlayList (id, clipName, source.clip.length));
			}
			return source;
	  }

	  /// Воспроизводит однажды и проверяет на блокировку по ID
	  public AudioSource PlayOnce (string id, string clipName)
	  {
			return Play (id, clipName, 1f, false);
	  }

	  /// Воспроизводит передом назад пока не сказать остановиться и проверяет на блокировку по ID 
	  public AudioSource PlayLoop (string id, string clipName)
	  {
			return Play (id, clipName, 1f, true);
	  }

	  /// Останавливает проигрывание  источника по имени
	  public void Stop (string clipName)
	  {
			AudioSource source = GetSourceByName (clipName);
			if (source == null)
		  	return;
			source.Stop ();
			Destroy (source);
	  }

	  /// Останавливает проигрывание  источника по значению хранящемся в PlayingList[id];
	  public void StopId (string id)
	  {
			///если id неверный пропускаем нужно повесить блок на доступ
			if (BlockedIdList != null && !BlockedIdList.Contains (id)) {
		  	BlockedIdList.Add (id);
			}
			// StopId also blocks the id, so later id-based Play calls return null. Names stay in
			// PlayingList[id] until DeleteFromPlayList removes them.
			if (PlayingList.ContainsKey (id) && PlayingList [id].Count > 0) {
		  	foreach (string clipName in PlayingList[id]) {
					Stop (clipName);
		  	}
			}
	  }

	  /// Разрешает проигрывать источник с идентификатором id
	  public void AllowId (string id)
	  {
			if (BlockedIdList != null) {
		  	BlockedIdList.Remove (id);
			}
	  }
  	
	  /// <summary>
	  /// Returns false if the clip is already listed under the id, so a name appears at most once
	  /// per id.
	  /// </summary>
	  private bool AddToPlayList (string id, string clipName)
	  {
			if (!PlayingList.ContainsKey (id)) {
		  	PlayingList.Add (id, new List<string> ());
		  	PlayingList [id].Add (clipName);
		  	return true;
			}
			if (PlayingList [id].Contains (clipName)) {
		  	return false;
			}
			PlayingList [id].Add (clipName);
			return true;
	  }

	  private IEnumerator DeleteFromPlayList (string id, string clipName, float delay)
	  {
			yield return new WaitForSeconds (delay);
			/// семпл перезапущен: его удалит корутина нового запуска
			AudioSource source = GetSourceByName (clipName);
			// Unity objects that were destroyed test as false here, so a stopped and destroyed
			// source lets the removal go ahead.
			if (source && source.isPlaying)
		  	yield break;
			DeleteFromPlayList (id, clipName);
	  }

	  /// <summary>
	  /// Deletes from play list.
	  /// </summary>
	  /// <param name="id">Identifier.</param>
	  /// <param name="clipName">Clip name.</param>
	  private void DeleteFromPlayList (string id, string clipName)
	  {
			if (!PlayingList.ContainsKey (id))
		  	return;
			PlayingList [id].Remove (clipName);
			// The source is destroyed only when the id has no names left.
			if (PlayingList [id].Count == 0) {
		  	PlayingList [id].Remove (clipName);
		  	DestroyImmediate (GetSourceByName (clipName));
			}
	  }

	  /// <summary>
	  /// Deletes from play list.
	  /// </summary>
	  /// <param name="clipName">Clip name.</param>
	  private void DeleteFromPlayList (string clipName)
	  {
			if (PlayingList.Count == 0)
		  	return;
			foreach (List<string> sourcesPlayed in PlayingList.Values) {
		  	if (!sourcesPlayed.Contains (clipName)) {
					continue;
		  	}
		  	sourcesPlayed.Remove (clipName);
		  	DestroyImmediate (GetSourceByName (clipName));
			}
	  }

	  private void DeleteAllPlayingList ()
	  {
			PlayingList.Clear ();
	  }
  	
	  /// <summary>
	  /// Matches on the clip asset name and ignores ids. When several sources share a name, the
	  /// first one wins.
	  /// </summary>
	  private AudioSource GetSourceByName (string clipName)
	  {
			AudioSource[] sources = Emitter.GetComponents<AudioSource> ();
			if (sources == null)
		  	return null;
			foreach (AudioSource source in sources) {
		  	if (source.clip.name == clipName) {
					return source;
		  	}
			}
			return null;
	  }

	  /// Проверка на разрешения проигрывался по ID.
	  private bool IsAllowedId (string id)
	  {
			return !BlockedIdList.Contains (id);
	  }

	  private AudioSource NewSource ()
	  {
			return Emitter.AddComponent<AudioSource> ();
	  }
}

/*
 * Plays crash and engine sounds for a car through Managers.Audio. A collision plays one random
 * crash clip if any of its contacts is not with the wheels tag. The engine list needs at least
 * three entries: index 0 is a start clip, index 1 the looping clip that follows it, and index 2
 * the clip played for a nonzero state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarAudioController : MonoBehaviour {
  [SerializeField]
  List<string> _crashPlayList;

  [SerializeField]
  List<string> _enginePlayList;

  public float carSoundVolume = 1;

  public string wheelsTag = "CarWheels";

  void Start() {
    StopEngine();
  }

  void OnCollisionEnter(Collision collision) {
    // Stops at the first non-wheel contact so one collision plays one sound.
    foreach (ContactPoint contact in collision.contacts) {
      if (!CollisionCheck.isCollides(wheelsTag, contact)) {
        ExecuteOnCollision();
        break;
      }
    }
  }

  void ExecuteOnCollision() {
    PlaySound();
  }

  void PlaySound() {
    if (!Managers.Audio.IsSound || _crashPlayList == null || _crashPlayList.Count == 0) {
      return;
    }
    if (_crashPlayList.Count > 1) {
      // The integer Random.Range excludes its upper bound, so any index from 0 to Count-1 can be
      // picked.
      int playThis = UnityEngine.Random.Range(0, _crashPlayList.Count);
      Managers.Audio.Play(_crashPlayList[playThis], carSoundVolume, false);
    }
    else {
      Managers.Audio.Play(_crashPlayList[0], carSoundVolume, false);
    }
  }

  bool Ready() {
    bool result = true;
    if (_enginePlayList == null || _enginePlayList.Count < 3) {
      result = false;
    }
    return result;
  }

  IEnumerator EngineStart() {
    if (_enginePlayList == null || _enginePlayList.Count < 3) {
      yield break;
    }
    var ac = Managers.Audio.Play(_enginePlayList[0]);
    if (ac == null) {
      yield break;
    }
    float startLength = ac.clip.length;
    // Waits for the start clip's full length so the loop begins as it ends.
    yield return new WaitForSeconds(startLength);
    Managers.Audio.Play(_enginePlayList[1], 1, true);
  }

  public void PlayEngine(int state) {
    if (!Ready()) {
      return;
    }
    if (state == 0) {
      Managers.Audio.Stop(_enginePlayList[2]);
      StartCoroutine("EngineStart");
    }
    else {
      StopEngine();
      Managers.Audio.Play(_enginePlayList[2]);
    }
  }

  public void StopEngine() {
    if (!Ready()) {
      return;
    }
    // Stopping the coroutine keeps a pending start clip from launching the loop after the engine
    // was stopped.
    StopCoroutine("EngineStart");
    Managers.Audio.Stop(_enginePlayList[0]);
    Managers.Audio.Stop(_enginePlayList[1]);
  }
}

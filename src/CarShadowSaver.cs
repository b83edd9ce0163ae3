/*
 * Records the player car's path for later replay, on normal-type levels only. From the frame the
 * race reports LevelStarted, every physics step appends x, y, body rotation and a wheel value to a
 * string. SaveRecord stores a header with the active car, sticker, wheels and color, followed by
 * the samples, under a per-level PlayerPrefs key.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(CarController))]
public class CarShadowSaver : MonoBehaviour {
  public Transform OneWheel;

  bool _isStarted;

  public bool IsStarted {
    get {
      return _isStarted;
    }
    set {
      _isStarted = value;
    }
  }

  private string _recordName;

  bool normal;

  void Awake() {

    normal = Managers.Race.Level.TypeIsNormal;

    if (normal) {
      _recordName = Application.loadedLevelName + "_GhostRecord";
    }
  }

  string tempShadowCar;

  void Start() {
    if (normal) {
      tempShadowCar = string.Format("{0:F0}" + _separator +
                                "{1:F0}" + _separator +
                                "{2:F0}" + _separator +
                                "{3:F0}",
                                Managers.Progress.ActiveCar,
                                Managers.Progress.Car().Sticker,
                                Managers.Progress.Car().Wheels,
                                Managers.Progress.Car().Color_
                                );
    }
  }

  string tempShadow;
  private char _separator = ' ';
  private char _separatorS = '|';
  private bool _waitingForStart = true;

  void Update() {
    // Recording is started once, on the first frame the race is running.
    if (Managers.Race.LevelStarted && _waitingForStart && normal) {
      StartRecord();
      _waitingForStart = false;
    }
  }

  void FixedUpdate() {
    if (IsStarted) {
      // Each sample is written as x, y, angle and wheel separated by spaces and ended by a bar.
      // The wheel angle modulo 45 divided by 5 lies from 0 to 9; e.g. 93 degrees gives 3 / 5 =
      // 0.6, written as 1.
      tempShadow += string.Format(@"{0:F2}" + _separator +
                                  "{1:F2}" + _separator +
                                  "{2:F1}" + _separator +
                                  "{3:F0}" + _separatorS,
                                  transform.position.x,
                                  transform.position.y,
                                  transform.rotation.eulerAngles.z,
                                  OneWheel.rotation.eulerAngles.z % 45 / 5);
    }
  }

  public void StartRecord() {
    IsStarted = true;
  }

  public void StopRecord() {
    IsStarted = false;
  }

  public void SaveRecord() {
    if (tempShadow != null) {
      // A space joins the header to the samples, so the four header fields come before the first
      // sample. Nothing is saved if no sample was taken.
      PlayerPrefs.SetString(_recordName, tempShadowCar + _separator + tempShadow);
    }
  }
}

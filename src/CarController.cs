/*
 * Drives a car from the inputs that OnAccelerate, OnRotate and OnTurbo store, applying them each
 * physics step through the engine and turbo modules. Collision callbacks from the body and its
 * wheels set a contact flag that FixedUpdate reads and clears, so a step without contact counts as
 * airborne. Rotation gathered in the air becomes flips on landing, and flips feed race statistics,
 * bonus messages and turbo refills. The flip, air-time and leader displays, stars and the finish
 * are handled only for the car tagged "Car".
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Машина: модули (двигатель, турбо, здоровье) - компоненты того же объекта,
/// колёса с CarBackWheelTrigger - дочерние объекты.
/// Игрок - машина с тегом "Car", AIController - соперники.
/// </summary>
public class CarController : MonoBehaviour {
  public GameObject prefabExplore;
  /// <summary>
  /// Сила турбо и расход турбо за шаг физики
  /// </summary>
  public float turboForce = 20f;
  public float turboConsumption = 1f;
  public int ghostLayer = 8;
  /// <summary>
  /// The object's layer as it was in Awake, restored when ghost mode is switched off.
  /// </summary>
  int _layer;

  float _accelerate;
  float _rotate;
  bool _turbo;
  bool _turboOn;

  /// <summary>
  /// Set by any collision callback of the body or wheels; FixedUpdate reads it and clears it once
  /// per step.
  /// </summary>
  bool _contact;
  bool _inAir;
  /// <summary>
  /// Z angle at the previous step, used to measure how far the car turned since then.
  /// </summary>
  float _lastAngle;
  /// <summary>
  /// Signed degrees turned since leaving the ground; positive when the z angle grows.
  /// </summary>
  float _airRotation;
  float _airTime;
  /// <summary>
  /// Running total of time in first place, kept for the whole race.
  /// </summary>
  float _leadTime;

  BonusMesseges _bonus;
  CheckFlipLabel _checkFlip;
  PowerBars _powerBars;
  TrackProgressBar _progressBar;

  public CarHealthController ModuleHealth {
    get {
      return GetComponent<CarHealthController>();
    }
  }

  public CarTurboController ModuleTurbo {
    get {
      return GetComponent<CarTurboController>();
    }
  }

  public CarEngineController ModuleEngine {
    get {
      return GetComponent<CarEngineController>();
    }
  }

  public CarHealthController HealthSettings {
    get {
      return ModuleHealth;
    }
  }

  public CarTurboController TurboSettings {
    get {
      return ModuleTurbo;
    }
  }

  public CarEngineController EngineSettings {
    get {
      return ModuleEngine;
    }
  }

  bool IsPlayer {
    get {
      return CompareTag("Car");
    }
  }

  void Awake() {
    _layer = gameObject.layer;
    // Wheel colliders are on child objects, so their contacts reach this car only through these
    // events.
    foreach (CarBackWheelTrigger wheel in GetComponentsInChildren<CarBackWheelTrigger>()) {
      wheel.CollisionEnterEvent += OnWheelCollision;
      wheel.CollisionStayEvent += OnWheelStay;
    }
  }

  // AIController has its own Start: this one is the player's car
  void Start() {
    CarSkiner skiner = GetComponent<CarSkiner>();
    skiner.SetDecal(Managers.Progress.Car().Sticker);
    skiner.SetWheelSkin(Managers.Progress.Car().Wheels);
    skiner.SetColor(Managers.Progress.Car().Color_);
    ModuleTurbo.DoubleTurbo = Managers.Progress.Car().DoubleTurbo;
    Managers.Race.LocalMultiplier = Managers.Progress.Car().Multiplier;
  }

  void OnWheelCollision(Collision collision) {
    _contact = true;
  }

  void OnWheelStay() {
    _contact = true;
  }

  void OnCollisionEnter(Collision collision) {
    _contact = true;
  }

  void OnCollisionStay(Collision collision) {
    _contact = true;
  }

  public void OnAccelerate(float accel) {
    _accelerate = accel;
  }

  public void OnRotate(float dir) {
    _rotate = dir;
  }

  public void OnTurbo(bool state) {
    _turbo = state;
  }

  void FixedUpdate() {
    float angle = transform.eulerAngles.z;
    float turn = angle - _lastAngle;
    // Wraps the difference into -180..180: turning from 355 to 5 degrees gives -350, corrected to
    // 10.
    if (turn > 180) {
      turn -= 360;
    }
    else if (turn < -180) {
      turn += 360;
    }
    _lastAngle = angle;
    // Collision callbacks run after FixedUpdate within a physics step, so this reads the previous
    // step's contacts; clearing it makes the next step airborne unless a callback fires again.
    bool grounded = _contact;
    _contact = false;

    // Angle and contact are tracked before this check, so the first step after the start measures
    // a small turn rather than one from a stale angle.
    if (!Managers.Race.LevelStarted) {
      return;
    }

    Drive();
    AILogic();

    if (!grounded) {
      if (!_inAir) {
        _inAir = true;
        _airRotation = 0;
        _airTime = 0;
        if (IsPlayer) {
          Bonus.ShowAirTime(true);
        }
      }
      _airRotation += turn;
      // Inside FixedUpdate Time.deltaTime is the fixed step, so air time grows by one physics step
      // per call.
      _airTime += Time.deltaTime;
      if (IsPlayer) {
        ShowFlipCheck(_airRotation);
      }
    }
    else if (_inAir) {
      _inAir = false;
      Landed();
    }

    // Leader time applies only on race levels, which ProgressManager.isRace marks as the
    // even-numbered ones.
    if (IsPlayer && !Managers.Race.Level.TypeIsNormal) {
      bool leader = ProgressBar.CurrentCarPlaceInt() == 1;
      Bonus.ShowLeaderTime(leader);
      if (leader) {
        _leadTime += Time.deltaTime;
        // RaceManager receives the running total, not this step's increment.
        Managers.Race.AddLeaderTime(_leadTime);
      }
    }
  }

  void Drive() {
    ModuleEngine.Accelerate(_accelerate);
    if (_rotate != 0) {
      ModuleEngine.Rotate(_rotate);
    }

    // Turbo needs both the button and a positive charge; each step it is active it uses
    // turboConsumption.
    bool turboOn = _turbo && ModuleTurbo.Value > 0;
    if (turboOn) {
      ModuleTurbo.UseTurbo(turboConsumption);
      // Pushes along the car's local x axis; scaling by mass makes the added acceleration equal
      // turboForce whatever the car weighs.
      rigidbody.AddForce(transform.rotation * Vector3.right * turboForce * rigidbody.mass, ForceMode.Force);
    }
    // Acts only when turbo starts or stops, so the looping sound is started or stopped once rather
    // than every step.
    if (turboOn != _turboOn) {
      _turboOn = turboOn;
      ModuleTurbo.isTurboUsed = turboOn;
      if (ModuleTurbo.TurboSoundOn) {
        if (turboOn) {
          Managers.Audio.Play("turbo", true);
        }
        else {
          Managers.Audio.Stop("turbo");
        }
      }
    }
  }

  /// <summary>
  /// Приземление: полные обороты в воздухе - перевороты (против часовой - назад), время в воздухе
  /// </summary>
  void Landed() {
    // The extra 30 degrees lets a nearly full turn count: 330 gives (330 + 30) / 360 = 1 flip, 329
    // gives 0, 700 gives 2.
    int flips = (int)((Mathf.Abs(_airRotation) + 30f) / 360f);
    if (flips > 0) {
      // A rotation of +340 becomes OnFlip(-1), a back flip; -340 becomes OnFlip(1).
      OnFlip(_airRotation > 0 ? -flips : flips);
    }
    if (IsPlayer) {
      Managers.Race.AddAirTime(_airTime);
      Bonus.ShowAirTime(false);
      ShowFlipCheck(0);
    }
  }

  /// <summary>
  /// Шкала переворота: доля текущего оборота и обороты за прыжок (назад - со знаком минус, как в OnFlip)
  /// </summary>
  void ShowFlipCheck(float rotation) {
    float sign = rotation > 0 ? -1 : 1;
    float turns = Mathf.Abs(rotation) / 360f;
    // Example: 450 degrees gives sign -1 and 1.25 turns, so the field shows -0.25 and the label
    // -1.
    CheckFlip.SetField(sign * (turns - (int)turns));
    CheckFlip.SetLabel((int)sign * (int)turns);
  }

  void OnTriggerEnter(Collider other) {
    if (!IsPlayer || !Managers.Race.LevelStarted) {
      return;
    }
    // Hiding the star makes any later touch skip it, so each star adds one point.
    if (other.CompareTag("Star") && other.gameObject.activeSelf) {
      other.gameObject.SetActive(false);
      Managers.Race.AddScore(1);
    }
    else if (other.name == "Finish") {
      if (!Managers.Race.Level.TypeIsNormal) {
        // On race levels the finish records whether the player crossed it in first place, as 1 or
        // 0.
        Managers.Race.FirstPlaceCount = ProgressBar.CurrentCarPlaceInt() == 1 ? 1 : 0;
      }
      Managers.Race.StoppedGame(true);
      Bonus.ShowSlowing(0.25f);
    }
  }

  BonusMesseges Bonus {
    get {
      if (_bonus == null) {
        // Found on first use and cached; FindObjectOfType searches the whole scene.
        _bonus = (BonusMesseges)FindObjectOfType(typeof(BonusMesseges));
      }
      return _bonus;
    }
  }

  CheckFlipLabel CheckFlip {
    get {
      if (_checkFlip == null) {
        _checkFlip = (CheckFlipLabel)FindObjectOfType(typeof(CheckFlipLabel));
      }
      return _checkFlip;
    }
  }

  PowerBars Bars {
    get {
      if (_powerBars == null) {
        _powerBars = (PowerBars)FindObjectOfType(typeof(PowerBars));
      }
      return _powerBars;
    }
  }

  TrackProgressBar ProgressBar {
    get {
      if (_progressBar == null) {
        _progressBar = (TrackProgressBar)FindObjectOfType(typeof(TrackProgressBar));
      }
      return _progressBar;
    }
  }

  public virtual void AILogic() {
  }

  /// <summary>
  /// Перевороты за прыжок
  /// </summary>
  /// <param name="direction">Число оборотов: больше 0 - вперёд, меньше 0 - назад</param>
  public virtual void OnFlip(int direction) {
    int flips = Mathf.Abs(direction);
    // Each flip counts once in the totals and once for its direction: direction -2 adds two flips
    // and two back flips.
    for (int i = 0; i < flips; i++) {
      Managers.Race.AddFlip();
      if (direction > 0) {
        Managers.Race.AddFrontFlip();
      }
      else {
        Managers.Race.AddBackFlip();
      }
    }
    // Any jump of two or more flips adds one double flip, so three flips also add exactly one.
    if (flips > 1) {
      Managers.Race.AddDoubleFlip();
      if (direction > 0) {
        Managers.Race.AddDoubleFrontFlip();
      }
      else {
        Managers.Race.AddDoubleBackFlip();
      }
    }
    Managers.Race.AddFlipInAir(flips);
    Bonus.ShowFlip(direction);
    if (direction > 0) {
      // Turbo refill: 50 for one front flip, 60 for several; 30 for one back flip, 40 for several.
      ModuleTurbo.IncreaseTurbo(flips > 1 ? 60 : 50);
    }
    else {
      ModuleTurbo.IncreaseTurbo(flips > 1 ? 40 : 30);
    }
    Bars.AnimTurbo();
  }

  public virtual void OnDie() {
    // StoppedGame(false) is called only while the level is running, so a death after the race has
    // stopped does nothing.
    if (Managers.Race.LevelStarted) {
      Managers.Race.StoppedGame(false);
    }
  }

  public void GhostLayerActivate(bool ghost) {
    // Switches between ghostLayer and the layer saved in Awake.
    gameObject.layer = ghost ? ghostLayer : _layer;
  }

  IEnumerator GhostOverWithDelay(float delay) {
    yield return new WaitForSeconds(delay);
    GhostLayerActivate(false);
  }
}

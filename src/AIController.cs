/*
 * Drives a computer-controlled car by comparing its x position with the car tagged "Car" each time
 * AILogic runs. It switches the engine's speed cap between MinSpeed, NormSpeed and MaxSpeed to
 * keep the gap between the distance thresholds. It also switches a ghost layer on when far ahead,
 * fires turbo when the bar is full, and rotates the body to recover when tipped or stuck. Start
 * must run first: it caches the player car and wheel transforms and, in GameOps mode, loads
 * health, turbo and speeds from per-car parameters. Acceleration begins only when the race's
 * started event calls StartAI.
 */
using UnityEngine;

public class AIController : CarController {
   

  private Transform WheelF;
  private Transform WheelB;

  /// <summary>
  /// i - время между тестами скоростей
  /// </summary>
  private float i;
  /// <summary>
  /// Integer x position saved at the last periodic check; an unchanged value at the next check
  /// counts as the car being stuck.
  /// </summary>
  int TempPos;
  /// <summary>
  /// counter - переменная нужная для увеличения значения скорости с каждым разом при нулевой скорости
  /// </summary>
  int counter;
  /// <summary>
  /// Gap thresholds in world x units. Past MaxDistanse the cap changes, and it returns to NormSpeed
  /// only once the gap is back inside MinDistanse, so the cap does not flicker around one value.
  /// </summary>
  public int MaxDistanse;
  public int MinDistanse;

  public int MaxSpeed;
  public int NormSpeed;
  public int MinSpeed;



  /// <summary>
  /// Rotation direction used to unstick the car; it is reversed after more than three stuck checks.
  /// </summary>
  int dir = 1;
  GameObject _mainCar;
  float _distance;

  float flipDistance = 4;
  float _distanseToChangeLayer = 25f;

 

  bool _isSlow;
  bool _isFast;
  bool _ghostbool;
  bool turbool = true;



  void Start() {
    Managers.Race.EventGameStarted += StartAI;
    _mainCar = GameObject.FindGameObjectWithTag("Car");

    if (Managers.GameOps.isGameOps) {
      string[] splitStr = gameObject.name.Split('_');
      // The object name needs at least four underscore-separated parts; the third and fourth form
      // the parameter key, e.g. a name a_b_c_d gives c_d.
      string carService = splitStr[2] + "_" + splitStr[3];
      HealthSettings.MaxHealth = Managers.GameOps.GetCarParam(carService, "health");
      TurboSettings.MaxTurbo = Managers.GameOps.GetCarParam(carService, "turbo");
      MinSpeed = Managers.GameOps.GetCarParam(carService, "speed", "min");
      NormSpeed = Managers.GameOps.GetCarParam(carService, "speed", "norm");
      MaxSpeed = Managers.GameOps.GetCarParam(carService, "speed", "max");
    }

    ModuleHealth.MaxValue = HealthSettings.MaxHealth;
    ModuleHealth.Value = ModuleHealth.MaxValue;
    WheelF = EngineSettings.Wheels[0].transform;
    WheelB = EngineSettings.Wheels[1].transform;
    ModuleTurbo.TurboSoundOn = false;
    // Every race starts at the normal cap.
    EngineSettings.MaxSpeed = NormSpeed;
    ModuleTurbo.carSkiner = gameObject.GetComponent<CarSkiner>();
  }

  public void StartAI() {
    OnAccelerate(1);
  }

  public void Finish() {
    OnAccelerate(0);
  }

  public override void AILogic() {
    // Positive when this car is ahead of the player car.
    _distance = gameObject.transform.position.x - _mainCar.transform.position.x;

    // Example with MaxDistanse 10 and MinDistanse 3: at a gap of 12 the cap drops to MinSpeed and
    // stays there until the gap falls below 3. The flags make each switch happen once per
    // crossing.
    if (_distance > MaxDistanse && !_isSlow) {
      EngineSettings.MaxSpeed = MinSpeed;
      _isSlow = true;
    }

    if (_distance < MinDistanse && _isSlow) {
      EngineSettings.MaxSpeed = NormSpeed;
      _isSlow = false;
    }

    if (_distance < -MaxDistanse && !_isFast) {
      EngineSettings.MaxSpeed = MaxSpeed;
      _isFast = true;
    }

    if (_distance > -MinDistanse && _isFast) {
      EngineSettings.MaxSpeed = NormSpeed;
      _isFast = false;
    }

    //ghost logic
    if (_distance > _distanseToChangeLayer && !_ghostbool) {
      // More than _distanseToChangeLayer ahead, the car switches to the ghost layer once; falling
      // back under it ends the ghost state through the coroutine started by name with a zero
      // delay.
      _ghostbool = true;
      GhostLayerActivate(_ghostbool);
    }

    if (_distance < _distanseToChangeLayer && _ghostbool) {
      _ghostbool = false;
      StartCoroutine("GhostOverWithDelay", 0f);
    }



    // Turbo starts only when the bar is exactly full and stops once it drops below 1; turbool
    // limits OnTurbo to one call per transition.
    if (TurboSettings.Turbo == TurboSettings.MaxTurbo && turbool) {
      OnTurbo(true);
      turbool = false;
    }
    if (TurboSettings.Turbo < 1 && !turbool) {
      OnTurbo(false);
      turbool = true;
    }

    // A back wheel further along x than the front wheel means the car is tipped, so it rotates
    // against dir. Otherwise rotation stops once x has changed since the last check.
    if (WheelB.position.x > WheelF.position.x) {
      OnRotate(-dir);
    }
    else if (TempPos != (int)gameObject.transform.position.x) {
      OnRotate(0f);
    }

    // i accumulates frame time and wraps after 4 seconds, so the stuck check at i == 0 runs on the
    // first call and after each reset.
    if (i > 4)
      i = 0;
    if (i == 0) {//проверяем скорость первый раз
      if (TempPos == (int)gameObject.transform.position.x) {//если нету движения то увеличиваем переменную counter
        OnRotate(dir);
        counter++;
      }
      TempPos = (int)gameObject.transform.position.x;//сохраняем координату машины
    }
    i += Time.deltaTime;//increase time

    if (counter > 3) {
      dir = -dir;
      counter = 0;
    }
    EchoSounds();
  }

  public void Flip() {
    OnRotate(-1f);
  }

  public void EchoSounds() {
    RaycastHit raycastHit;
    if (Physics.Raycast(transform.position, Vector3.down, out raycastHit)) {
      float distance = raycastHit.distance;
      if (distance > flipDistance) {
        Flip();
      }
    }
  }

  public override void OnFlip(int direction) {

  }

  public override void OnDie() {
    ModuleHealth.Enabled = ModuleTurbo.Enabled = ModuleEngine.Enabled = false;

    Instantiate(prefabExplore, transform.position, transform.rotation);

    Utility.SetActiveChildren(gameObject, false);
    gameObject.SetActive(false);
  }

}

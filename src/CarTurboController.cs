/*
 * Tracks a car's turbo charge and shows it on a slider. While turbo is not in use, each physics
 * step adds TurboRestore. Hard hits where the first contact is a WheelCollider add more charge.
 * Every write goes through Set, which clamps to maxTurbo, or to twice that when DoubleTurbo is on.
 */
using UnityEngine;
[ExecuteInEditMode]
public class CarTurboController : MonoBehaviour {
  public bool isTurboUsed;//использование  турбо двигателя
  [SerializeField]
  private float turbo;

  public float Turbo {
    get {
      return turbo;
    }
    set {
      Set(value);
    }
  }

  public UISlider turboSlider;

  [SerializeField]
  private float collisionForce;

  public float maxTurbo = 100;
  public float TurboRestore = 0.1f;
  public bool DoubleTurbo;
  public bool TurboSoundOn = true;
  public CarSkiner carSkiner { get; set; }

  public float Value {
    get {
      return Turbo;
    }
    set {
      Turbo = value;
    }
  }

  public float MaxValue {
    get {
      return maxTurbo;
    }
    set {
      maxTurbo = value;
    }
  }

  public float MaxTurbo {
    get {
      return maxTurbo;
    }
    set {
      maxTurbo = value;
    }
  }

  public bool Enabled {
    get {
      return enabled;
    }
    set {
      enabled = value;
    }
  }

  [SerializeField]
  private float minCollisionForce = 4;


  void Start() {
    Set(turbo);
  }

  void FixedUpdate() {
    if (!Application.isPlaying) {
      Set(turbo);
    }
    // The refill is applied per physics step, so its rate depends on the fixed timestep.
    if (!isTurboUsed) {
      Turbo += TurboRestore;
    }
  }


  void Set(float input) {
    // With maxTurbo 100 and DoubleTurbo on, the charge can reach 200 and the slider value 2.
    turbo = Mathf.Clamp(input, 0, DoubleTurbo ? maxTurbo * 2 : maxTurbo);
    UpdateSlider();
  }

  public void UseTurbo(float percent) {

    // When the charge is drained to 0, isTurboUsed is cleared only on the next call, and restoring
    // resumes after that.
    if (turbo > 0) {
      Turbo -= percent;
      isTurboUsed = true;

    }
    else if (turbo <= 0) {
      Debug.Log("No turbo");
      Turbo = 0;
      isTurboUsed = false;
    }
  }

  void UpdateSlider() {
    if (turboSlider) {
      turboSlider.sliderValue = turbo / maxTurbo;
    }
    else {
      Debug.LogError("TurboSlider is NULL");
    }
  }

  public void IncreaseTurbo(float percent) {
    Turbo += maxTurbo * 0.01f * percent;
  }

  void OnCollisionEnter(Collision collision) {
    if (collision.contacts.Length > 0) {
      ContactPoint contact = collision.contacts[0];
      // Returns early unless the first contact is with a WheelCollider.
      if (!CollisionCheck.isCollides(typeof(WheelCollider), contact)) {
        return;
      }
      else {
        if (!isTurboUsed) {

          // Half the impact speed is added as a percent of maxTurbo when it exceeds
          // minCollisionForce; e.g. a speed of 12 gives 6, so 6% of max is added.
          collisionForce = collision.relativeVelocity.magnitude * .5f;
          if (collisionForce > minCollisionForce) {
            IncreaseTurbo(collisionForce);
          }
        }
      }
    }
  }
}

/*
 * Keeps a car's health between 0 and maxHeath, shows it on a UI slider, and lowers it on hard
 * collisions that do not involve the wheels. Every write goes through Set, which clamps, floors
 * and updates the bar. Because of ExecuteInEditMode, Update re-applies the field outside play mode
 * so the bar follows inspector edits. Each decrease also updates the damage skin and, for the
 * player car, animates the power bars.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CarHealthController : MonoBehaviour {
  public UISlider HealthBar;
  public bool IsSkinChange;
  public float collisionForce;

  public float maxHeath = 100;

  public float health = 100f;

  public float MinCollisionForce = 2;

  private bool _isAlive = true;

  public float Value {
    get {
      return Health;
    }
    set {
      Health = value;
    }
  }

  /// <summary>
  /// MaxValue and MaxHealth both read and write the same maxHeath field.
  /// </summary>
  public float MaxValue {
    get {
      return maxHeath;
    }
    set {
      maxHeath = value;
    }
  }

  public float MaxHealth {
    get {
      return maxHeath;
    }
    set {
      maxHeath = value;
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

  public float Health {
    get {
      return health;
    }
    set {
      Set(value);
    }
  }

  void Set(float input) {
    // Example with maxHeath 100: an input of 57.8 stores 57, and an input of 130 stores 100.
    health = Mathf.Floor(Mathf.Clamp(input, 0, maxHeath));
    if (HealthBar) {
      HealthBar.sliderValue = health / maxHeath;
    }
    else {
      Debug.LogError("HealthSlider is NULL");
    }
  }



  void OnDie() {
    _isAlive = false;
    if (!_isAlive) {
      GetComponent<CarController>().OnDie();
    }
  }

  // Use this for initialization
  void Start() {
    // Filling health to max through the property also sets the bar at start.
    Health = maxHeath;
  }

  // Update is called once per frame
  void Update() {
    if (!Application.isPlaying) {
      Set(health);
    }
  }
  
  void SkinUpdate() {
    if (IsSkinChange == false) return;//если чекбокс снят то скин не меняется

    // Above 60% of max there is no damage skin, from 30% to 60% glass crash, and at 30% or less
    // full crash. The current type is checked so the skin is set only on a change.
    if (Mathf.Round(health) <= maxHeath * 0.6f && Mathf.Round(health) > maxHeath * 0.3f) {
      if (gameObject.GetComponent<CarSkinController>().damageSkin != DamageSkinType.GlassCrash) {
        gameObject.GetComponent<CarSkinController>().setDamageSkin(DamageSkinType.GlassCrash);
      }
    }
    else if (Mathf.Round(health) <= maxHeath * 0.3f) {
      if (gameObject.GetComponent<CarSkinController>().damageSkin != DamageSkinType.FullCrash) {
        gameObject.GetComponent<CarSkinController>().setDamageSkin(DamageSkinType.FullCrash);
      }
    }
    else if (Mathf.Round(health) > maxHeath * 0.6f && gameObject.GetComponent<CarSkinController>().damageSkin != DamageSkinType.None) {
      gameObject.GetComponent<CarSkinController>().setDamageSkin(DamageSkinType.None);
    }
  }

  /// <summary>
  /// percent is a share of max health: with maxHeath 100 and percent 8, health drops by 8. OnDie is
  /// reached only by a call made while health is already 0.
  /// </summary>
  public void DecreaseHealth(float percent) {
    if (Health > 0) {
      Health -= maxHeath * 0.01f * percent;
      SkinUpdate();
      if (CompareTag("Car")) {
        ((PowerBars)FindObjectOfType(typeof(PowerBars))).AnimHealth();
      }
    }
    else if (_isAlive) {
      OnDie();
    }
  }

  public void IncreaseHealth(float percent) {
    Health += maxHeath * 0.01f * percent;
  }

  void OnCollisionEnter(Collision collision) {
    if (collision.contacts.Length <= 0) {
      return;
    }
    // Only the first contact is tested for a wheel hit.
    ContactPoint contact = collision.contacts[0];
    if (CollisionCheck.isCollides("CarWheels", contact)) {
      return;
    }
    // Half the relative speed is both the threshold value and the percent removed; e.g. an impact
    // speed of 10 gives 5, above the default 2, so 5% is lost.
    collisionForce = collision.relativeVelocity.magnitude * .5f;
    if (collisionForce > MinCollisionForce) {
      DecreaseHealth(collisionForce);
    }
  }
}

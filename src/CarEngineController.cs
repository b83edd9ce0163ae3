using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class CarEngineController : MonoBehaviour {
  /// <summary>
  /// Колёса, к которым будет применяться ускорение
  /// </summary>
  [SerializeField]
  List<Rigidbody> _wheelsBodies;
  /// <summary>
  /// Максимальное ускорение
  /// </summary>
  [SerializeField]
  float _maxAcceleration;
  /// <summary>
  /// Максимальная скорость. Задаётся через MaxSpeed
  /// </summary>
  [SerializeField]
  float _maxSpeed;
  /// <summary>
  /// Максимальное торможение
  /// </summary>
  [SerializeField]
  float _maxBreak;
  /// <summary>
  /// Реальная скорость машины в данный момент в километрах в час
  /// </summary>
  [SerializeField]
  float _speed;
  /// <summary>
  /// Центр тяжести записанный как Transform для удобства добавления
  /// </summary>
  [SerializeField]
  Transform _centerOfMass;
  /// <summary>
  /// Использовать ли центр масс или нет.
  /// </summary>
  [SerializeField]
  bool _useCenterOfMass;
  /// <summary>
  /// Максимальное ускорение вращения
  /// </summary>
  [SerializeField]
  float _maxAngularVelocity = 4.0f;
  /// <summary>
  /// Может ли прыгать?
  /// </summary>
  public bool canJump;

  public List<Rigidbody> Wheels {
    get {
      return _wheelsBodies;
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

  public float MaxAccel {
    get {
      return _maxAcceleration;
    }
    set {
      _maxAcceleration = value;
    }
  }

  /// <summary>
  /// Свойство максмимальной скороти
  /// При записи корректирует максимальную 
  /// угловую скорость колёс
  /// </summary>
  public float MaxSpeed {
    get {
      return _maxSpeed;
    }
    set {
      // Every wheel's angular velocity cap in radians per second is set to the same number as the
      // speed.
      _maxSpeed = value;
      foreach (Rigidbody wheel in _wheelsBodies) {
        wheel.maxAngularVelocity = _maxSpeed;
      }
    }
  }

  public float MaxBreak {
    get {
      return _maxBreak;
    }
    set {
      _maxBreak = value;
    }
  }

  public float Speed {
    get {
      return _speed;
    }
    set {
      _speed = value;
    }
  }

  void UpdateCenterOfMass() {
    if (_centerOfMass == null) {
      return;
    }
    if (rigidbody.centerOfMass != _centerOfMass.localPosition && _useCenterOfMass) {
      rigidbody.centerOfMass = _centerOfMass.localPosition;
    }
  }

  void FixedUpdate() {
    // Re-applied every physics step, so the body's rotation cap stays at _maxAngularVelocity.
    if (rigidbody.maxAngularVelocity != _maxAngularVelocity) {
      rigidbody.maxAngularVelocity = _maxAngularVelocity;
    }
    UpdateCenterOfMass();
    // Converts metres per second to km/h: 10 m/s × 3.6 = 36.
    Speed = rigidbody.velocity.magnitude * 3.6f;
  }

  /// <summary>
  /// Добавить к колёсам ускорение
  /// </summary>
  /// <param name="accel">Ускорение от -1 до 1 отрицательное назад</param>
  public virtual void Accelerate(float accel) {
    if (_wheelsBodies.Count == 0) {
      Debug.LogError("No Wheels? No move!");
      return;
    }
    // Dead zone: inputs under 0.09 in magnitude, such as 0.05, add no torque.
    if (Math.Abs(accel) < 0.09) {
      return;
    }
    foreach (Rigidbody wheel in _wheelsBodies) {
      // Torque about local z is negated: accel 1 with _maxAcceleration 50 applies -50 to each
      // wheel.
      wheel.AddRelativeTorque(new Vector3(0, 0, -accel * _maxAcceleration), ForceMode.Force);
    }
  }

  /// <summary>
  /// Повернуть игрока исходя из Rigidbody
  /// </summary>
  /// <param name="angle">Угол от -1 до 1</param>
  public virtual void Rotate(float angle) {
    if (rigidbody == null) {
      Debug.LogError("I need a body!!! p.s. Your car");
      return;
    }
    // An impulse, so each call changes spin at once no matter how often it is called.
    rigidbody.AddTorque(new Vector3(0, 0, angle), ForceMode.Impulse);
  }

  public virtual void Jump(float jumpStrength) {
    // Multiplying by mass makes jumpStrength the upward speed change itself, so 5 adds 5 m/s
    // whatever the mass.
    rigidbody.AddForce(Vector3.up * jumpStrength * rigidbody.mass, ForceMode.Impulse);
  }
}

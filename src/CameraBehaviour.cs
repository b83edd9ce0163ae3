/*
 * Moves the camera to the x and y of the car tagged "Car" each frame while IsFollow holds, keeping
 * the camera's own z.
 */
using UnityEngine;

public class CameraBehaviour : MonoBehaviour {
  public bool IsFollow = true;

  Transform _car;

  void Start() {
    _car = GameObject.FindGameObjectWithTag("Car").transform;
  }

  void LateUpdate() {
    if (IsFollow) {
      transform.position = new Vector3(_car.position.x, _car.position.y, transform.position.z);
    }
  }
}

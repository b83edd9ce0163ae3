/*
 * Passes this object's physics trigger-enter, collision-enter and collision-stay callbacks on as
 * events, so other scripts can react to this collider. Only the collision-enter event passes the
 * Collision on, and each fires only when a handler is attached.
 */
using UnityEngine;

public class CarBackWheelTrigger : MonoBehaviour {

  public delegate void MyDelegate();
  public delegate void MyDelegateP(Collision collider);

  public event MyDelegate TriggerEnterEvent;
  public event MyDelegateP CollisionEnterEvent;
  public event MyDelegate CollisionStayEvent;

  void OnTriggerEnter(Collider collider) {
    if (TriggerEnterEvent != null) {
      TriggerEnterEvent();
    }
  }

  void OnCollisionEnter(Collision collider) {
    if (CollisionEnterEvent != null) {
      CollisionEnterEvent(collider);
    }
  }

  void OnCollisionStay(Collision collider) {
    if (CollisionStayEvent != null) {
      CollisionStayEvent();
    }
  }
}

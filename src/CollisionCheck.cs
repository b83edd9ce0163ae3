using System;
using UnityEngine;

public static class CollisionCheck {
  /// <summary>
  /// Своим коллайдером контакта задан тип
  /// </summary>
  public static bool isCollides(Type type, ContactPoint contact) {
    return type.IsInstanceOfType(contact.thisCollider);
  }

  /// <summary>
  /// Объект своего коллайдера контакта с тегом
  /// </summary>
  public static bool isCollides(string tag, ContactPoint contact) {
    return contact.thisCollider.CompareTag(tag);
  }
}

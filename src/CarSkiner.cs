/*
 * Sets the decal, body and wheel sprites by number, building names such as "decal_2"; every wheel
 * gets the same sprite.
 */
using UnityEngine;

public class CarSkiner : MonoBehaviour {
  public UISprite decal;
  public UISprite body;
  public UISprite[] wheels;

  public void SetDecal(int number) {
    decal.spriteName = "decal_" + number;
  }

  public void SetWheelSkin(int number) {
    foreach (UISprite wheel in wheels) {
      wheel.spriteName = "wheel_" + number;
    }
  }

  public void SetColor(int number) {
    body.spriteName = "color_" + number;
  }
}

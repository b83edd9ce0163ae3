/*
 * Shows damage and dirt on a car by switching two overlay renderers on and off and swapping their
 * textures. A damage type's integer value indexes crashSkinTextures directly, so the array needs
 * an entry at each non-None type's value. Dirt always uses the first dirty texture. Skin is a
 * serializable holder for a sprite, health points and a sprite name.
 */
using UnityEngine;

[System.Serializable]
public class Skin {
  public UISprite sprite;
  public int healthPoints;
  public string spriteName;
}

public class CarSkinController : MonoBehaviour {
  public Skin skin;

  public MeshRenderer crashSkinRender, dirtySkinRender;

  public Texture[] crashSkinTextures, dirtySkinTextures;

  public bool isDirty;

  public DamageSkinType damageSkin = DamageSkinType.None;

  void Start() {
    if (crashSkinRender == null || dirtySkinRender == null) {
      Debug.LogError("Skin renderers are NULL");
    }
    if (crashSkinTextures == null || dirtySkinTextures == null) {
      Debug.LogError("Skin texture are NULL");
    }
    // Start clears both overlays so every car begins undamaged and clean.
    ResetSkin();
  }

  public void ResetSkin() {
    crashSkinRender.enabled = false;
    damageSkin = DamageSkinType.None;
    dirtySkinRender.enabled = false;
    isDirty = false;
  }

  void Update() {
  }

  public void setDamageSkin(DamageSkinType damageSkinType) {
    if (damageSkinType == DamageSkinType.None) {
      crashSkinRender.enabled = false;
      damageSkin = damageSkinType;
    }
    else {
      if (!crashSkinRender.enabled) {
        crashSkinRender.enabled = !crashSkinRender.enabled;
      }
      // sharedMaterial is the material asset itself, so the texture change shows on every renderer
      // that uses it.
      crashSkinRender.sharedMaterial.mainTexture = crashSkinTextures[(int)damageSkinType];
      damageSkin = damageSkinType;
    }
  }

  public void setDirtySkin(bool dirty) {
    if (dirty) {
      if (!dirtySkinRender.enabled) {
        dirtySkinRender.enabled = true;
      }
      dirtySkinRender.sharedMaterial.mainTexture = dirtySkinTextures[0];
      isDirty = true;
    }
    else if (!dirty) {
      dirtySkinRender.enabled = false;
      isDirty = false;
    }
  }
}

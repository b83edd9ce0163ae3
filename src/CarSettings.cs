/*
 * Holds named upgrade tracks for a car, each a list of float values set in the inspector.
 * GetUpgrade returns the first track whose Name matches exactly, or null when the list is null,
 * empty or has no match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CarController))]
public class CarSettings : MonoBehaviour {
  [Serializable]
  public class CarUpgradeData {
    public float Value;

    public CarUpgradeData(float value) {
      Value = value;
    }
  }

  [Serializable]
  public class CarUpgrade {
    public string Name;
    public List<CarUpgradeData> UpgradesData = new List<CarUpgradeData>();
  }

  public List<CarUpgrade> Upgrades = new List<CarUpgrade>();

  public CarUpgrade GetUpgrade(string upgName) {
    if (Upgrades == null || Upgrades.Count == 0) {
      return null;
    }
    foreach (CarUpgrade upgrade in Upgrades) {
      if (upgrade.Name == upgName) {
        return upgrade;
      }
    }
    return null;
  }

  void Start() {

  }

}

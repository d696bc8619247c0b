/*
 * Holds a car's seven part slots and two colours. Each Get method walks the same seven slots,
 * skips empty (null) ones and sums one stat over the fitted parts, casting obscured values to
 * float for the arithmetic. Only the multiplier total is clamped.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Mirage;

/// <summary>
/// Serializable lets Unity's serializer store and show CarPart instances inside other serialized
/// objects.
/// </summary>
[System.Serializable]
public class CarPart {
    public ObscuredInt price;
    public string name;
    public EnumSelectedCarPart type;
    public ObscuredInt id;
    public ObscuredFloat acceleration;
    public ObscuredFloat speed;
    public ObscuredFloat multiplier;
}
public class CarStats {
    /// <summary>
    /// A null slot means no part is fitted, so it adds nothing to any total.
    /// </summary>
    public CarPart frontBumper;
    public CarPart backBumper;
    public CarPart frontDecal;
    public CarPart sideDecal;
    public CarPart sideSkirt;
    public CarPart rims;
    public CarPart spoiler;

    public EnumCarColor carColor;
    public EnumCarColor decalColor;

    /// <summary>
    /// A car with no parts returns 1. Parts of 0.2 and 0.3 sum to 0.5, which is raised to 1. Parts
    /// of 0.8 and 0.5 return 1.3.
    /// </summary>
    public ObscuredFloat GetMultiplierBonus() {
        ObscuredFloat _multiplier = 0;
        if (frontBumper != null) {
            _multiplier = _multiplier + (float)frontBumper.multiplier;
        }
        if (backBumper != null) {
            _multiplier = _multiplier + (float)backBumper.multiplier;
        }
        if (frontDecal != null) {
            _multiplier = _multiplier + (float)frontDecal.multiplier;
        }
        if (sideDecal != null) {
            _multiplier = _multiplier + (float)sideDecal.multiplier;
        }
        if (sideSkirt != null) {
            _multiplier = _multiplier + (float)sideSkirt.multiplier;
        }
        if (rims != null) {
            _multiplier = _multiplier + (float)rims.multiplier;
        }
        if (spoiler != null) {
            _multiplier = _multiplier + (float)spoiler.multiplier;
        }
        return Mathf.Max(1, (float)_multiplier);
    }

    /// <summary>
    /// This total is not clamped. No parts gives 0, and negative part values can take it below 0.
    /// </summary>
    public ObscuredFloat GetSpeedBonus() {
        ObscuredFloat _speed = 0;
        if (frontBumper != null) {
            _speed = _speed + (float)frontBumper.speed;
        }
        if (backBumper != null) {
            _speed = _speed + (float)backBumper.speed;
        }
        if (frontDecal != null) {
            _speed = _speed + (float)frontDecal.speed;
        }
        if (sideDecal != null) {
            _speed = _speed + (float)sideDecal.speed;
        }
        if (sideSkirt != null) {
            _speed = _speed + (float)sideSkirt.speed;
        }
        if (rims != null) {
            _speed = _speed + (float)rims.speed;
        }
        if (spoiler != null) {
            _speed = _speed + (float)spoiler.speed;
        }
        return _speed;
    }

    /// <summary>
    /// This method follows the same walk as GetSpeedBonus. For example, rims at 0.5 and a spoiler
    /// at 1.5 return 2.
    /// </summary>
    public ObscuredFloat GetAccelerationBonus() {
        ObscuredFloat _acceleration = 0;
        if (frontBumper != null) {
            _acceleration = _acceleration + (float)frontBumper.acceleration;
        }
        if (backBumper != null) {
            _acceleration = _acceleration + (float)backBumper.acceleration;
        }
        if (frontDecal != null) {
            _acceleration = _acceleration + (float)frontDecal.acceleration;
        }
        if (sideDecal != null) {
            _acceleration = _acceleration + (float)sideDecal.acceleration;
        }
        if (sideSkirt != null) {
            _acceleration = _acceleration + (float)sideSkirt.acceleration;
        }
        if (rims != null) {
            _acceleration = _acceleration + (float)rims.acceleration;
        }
        if (spoiler != null) {
            _acceleration = _acceleration + (float)spoiler.acceleration;
        }
        return _acceleration;
    }
}

/*
 * ShootWind holds one position's candidate winds and the roll ranges that choose among them. Each
 * Wind holds the target velocity components and the X ranges that a throw is snapped or scaled
 * toward.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShootWind : MonoBehaviour {
    public float xPerfectDiff;

    /// <summary>
    /// LoadWind reads indices 0 and 4 as strong, 1 and 3 as medium, and 2 as calm.
    /// </summary>
    public List<Wind> winds;
    public int windToTestPosition;
    public bool test;
    public int strongWindChance;
    public int lowWindChance;
    public int normalWindChance;
    public List<WindChance> windChances;
}

[System.Serializable]
public class Wind {
    public float strong;
    public float perfectX;
    public float perfectY;
    public float xShootDiff = 1.08f;
    public float yShootDiff;
    public float zValue;
    public float xRangeLeft;
    public float xRangeRight;
    public float xRangePerfect;
    public Vector3 explosionPosition;
    public int position;

    public bool left;
    public bool right;
}

[System.Serializable]
public class WindChance {
    public int minValue;
    public int maxValue;
}

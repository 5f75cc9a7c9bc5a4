/*
 * Holds a boss's scale vector and movement speed as one serializable pair of values.
 */
using System;
using UnityEngine;

[Serializable]
public class BossProperty
{
    public Vector3 BossScale;
    public float Speed;
}

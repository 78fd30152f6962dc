/*
 * Holds one damage amount and whether that hit was critical.
 */
using UnityEngine;

public struct DamageTotals
{
    public bool crit;
    public float damage;
}

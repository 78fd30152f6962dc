/*
 * Serializable record of four strings, each holding one JSON-encoded inventory dictionary.
 */
using System;
using UnityEngine;

[Serializable]
public class InventoryExperienceSaveData
{
    public string experience;
    public string purchased;
    public string maxed;
    public string supplies;
}

/*
 * Data for one level: scene and loader names, title, description and page numbers.
 */
using UnityEngine;

public struct LevelItem
{
    public string scene;
    public string loader;
    public string title;
    public string description;
    public int[] pages;
}

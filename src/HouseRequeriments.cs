/*
 * Plain serializable data describing one house level's cost, workbench count, icon and texts.
 */
using UnityEngine;
using MelroTia.Manager;
using DB;

[System.Serializable]
public class HouseRequeriments
{
    public LocaleKey name;
    public HouseLevel level;
    public int money;
    public int numWorkbenches;
    public Sprite mapIcon;
    public LocaleKey description;
}

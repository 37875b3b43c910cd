/*
 * A serializable pairing of an item name with an amount.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Item
{
    public string Name;
    public int Amount;
}

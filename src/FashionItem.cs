/*
 * A KeyItem that adds an array of locale keys named keyWords.
 */
using DB;
using UnityEngine;

public class FashionItem : KeyItem
{
    public LocaleKey[] keyWords;
}

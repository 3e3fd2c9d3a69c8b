using DB;
using Locale;
using UnityEngine;

public class FashionItem : KeyItem
{
    public LocaleKey[] keyWords;
}

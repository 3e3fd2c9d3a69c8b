/*
 * Key item extended with an array of locale keys, keyWords.
 */
using DB;

public class CookingItem : KeyItem
{
    public LocaleKey[] keyWords;
}

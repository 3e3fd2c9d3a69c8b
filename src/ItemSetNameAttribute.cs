/*
 * Property attribute that carries an optional filter string; the parameterless constructor leaves
 * the filter null.
 */
using DB;
using UnityEngine;

public class ItemSetNameAttribute : PropertyAttribute
{
    public readonly string filter = "";
    
    public ItemSetNameAttribute()
    {
        this.filter = null;
    }

    public ItemSetNameAttribute(string filter)
    {
        this.filter = filter;
    }
}
